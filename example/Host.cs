using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: frames, the pointer, clicks and the contacts the physics engine would report.
/// </summary>
public static class Host
{
    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    public static void Seconds(float seconds) => Frames((int)System.Math.Round(seconds / Time.deltaTime));

    // Moves the pointer to a world point, held or not, for one frame.
    public static void Pointer(Vector2 world, bool held)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        Input.held = held;
        Engine.Frame();
    }

    // Lets go of the pointer; the object under it gets the click before the frame's scripts run, as the
    // event system does.
    public static void Release(GameObject over = null)
    {
        Input.held = false;
        over?.GetComponent<EventTrigger>()?.OnPointerClick(new BaseEventData());
        Engine.Frame();
    }

    public static void Click(GameObject button)
    {
        Pointer(button.transform.position, true);
        Release(button);
    }

    // A part of a body touches another collider: both must be on and the body simulated.
    public static void Collide(GameObject part, GameObject other, Vector2 normal, Vector2 point)
    {
        if (Touching(part, other)) Tell(part, "OnCollisionEnter2D", new Collision2D(other, normal, point));
    }

    // A part enters a trigger: the part, its body and the trigger each hear of it.
    public static void Trigger(GameObject part, GameObject other)
    {
        if (!Touching(part, other)) return;
        Tell(part, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
        other.SendMessage("OnTriggerEnter2D", part.GetComponent<Collider2D>());
    }

    static void Tell(GameObject part, string message, object value)
    {
        part.SendMessage(message, value);
        part.transform.parent?.gameObject.SendMessage(message, value);
    }

    static bool Touching(GameObject part, GameObject other) =>
        part.activeInHierarchy && other.activeInHierarchy && part.GetComponent<Collider2D>().enabled && other.GetComponent<Collider2D>().enabled
        && (part.transform.parent?.gameObject.GetComponent<Rigidbody2D>()?.simulated ?? true);
}
