using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as a new install: no objects, saved values, sign-in or ad settings.
/// </summary>
public abstract class Fresh
{
    protected Fresh()
    {
        Engine.Reset();
        typeof(Menu_UI).GetField("tapAds", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Scenes.Register();
    }

    protected static GameObject Obj(string name) => GameObject.Find(name);
    protected static T Find<T>(string name) => Obj(name).GetComponent<T>();
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static StickmanController stickman => StickmanController.Instance;
    protected static UI_Manager ui => UI_Manager.Instance;

    protected static Menu_UI Menu()
    {
        Host.Load("Menu");
        return Find<Menu_UI>("Menu");
    }

    // A level as the player reaches it: through the menu, which seeds the saved values.
    protected static void Level(int n = 1)
    {
        Menu();
        Host.Load("Level_" + n);
    }

    protected static bool State(string name) => stickman.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(name);

    // Presses on the stickman, drags by the offset and lets go.
    protected static void Jump(float x = 1.2f, float y = 1.6f)
    {
        Vector2 at = stickman.transform.position;
        Host.Pointer(at, true);
        Host.Pointer(at + new Vector2(x, y), true);
        Host.Release();
    }

    // After the given time in the air, the legs touch the platform from above.
    protected static void Land(string platform = "Platform_1", float after = 0.9f)
    {
        Host.Seconds(after);
        Host.Collide(Obj("Legs"), Obj(platform), new Vector2(0, 1), Obj(platform).transform.position);
    }

    protected static void Landings(int count)
    {
        for (int i = 0; i < count; i++) {
            Jump();
            Land();
        }
    }
}
