// Stand-in for the Unity engine's UI, event system and scene manager (UnityEngine.UI, .EventSystems,
// .SceneManagement), with only the members the game's scripts call and the few the host uses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public enum CanvasUpdate
    {
        LatePreRender = 3
    }

    public class Toggle : Behaviour
    {
        public bool isOn;

        // Nothing is drawn, so there is no graphic to refresh.
        public void Rebuild(CanvasUpdate executing)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerClick = 4
    }

    public class BaseEventData
    {
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent
        {
            readonly List<Action<BaseEventData>> calls = new List<Action<BaseEventData>>();
            public void AddListener(Action<BaseEventData> call) => calls.Add(call);
            public void RemoveAllListeners() => calls.Clear();
            internal void Invoke(BaseEventData eventData) => calls.ToList().ForEach(c => c(eventData));
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        // The host calls this when the pointer is pressed and released on the object.
        public void OnPointerClick(BaseEventData eventData)
        {
            foreach (var e in triggers.Where(e => e.eventID == EventTriggerType.PointerClick).ToList()) e.callback.Invoke(eventData);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Filled by the host: what builds each scene's objects.
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene active;

        public static Scene GetActiveScene() => active;

        // Destroys what is not kept across loads, then builds the scene; its scripts wake on the next frame.
        public static void LoadScene(string sceneName)
        {
            foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList()) Engine.Remove(g);
            active.name = sceneName;
            builders[sceneName]();
        }
    }
}
