/*
 * Builds each scene's objects in code when SceneManager.LoadScene calls the builder registered
 * under that scene's name. Make creates and places plain objects. Add attaches a game script, runs
 * a callback to set the values the scene chooses, and fills the script's remaining empty public
 * references with new objects. No script has woken at this point, because Awake waits for the next
 * Engine.Frame. That is why values set here are already in place when the scripts first run.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code the way the engine would load them; art is blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Register makes builders for Level_0 to Level_40, which is 41 scenes. The levels list shows
    /// buttons Level_1 to Level_40.
    /// </summary>
    public const int levelsCount = 40;

    // The colours the menu sells, in the order the levels read them.
    public static readonly Color[] palette = {
        new Color(0.2f, 0.6f, 1f), new Color(1f, 0.4f, 0.3f), new Color(0.3f, 0.8f, 0.4f), new Color(0.9f, 0.8f, 0.2f), new Color(0.6f, 0.3f, 0.9f)
    };

    public static void Register()
    {
        SceneManager.builders["Menu"] = Menu;
        SceneManager.builders["Levels"] = Levels;
        for (int i = 0; i <= levelsCount; i++) {
            // A for loop shares one variable across all iterations. Without this copy, every
            // lambda would build level 41.
            int n = i;
            SceneManager.builders["Level_" + n] = () => Level(n);
        }
    }

    static void Menu()
    {
        // Find only sees active objects. The music object survives menu reloads, so this check
        // stops a second copy from being made.
        if (GameObject.Find("BackGroundMusic") == null) {
            var music = Make("BackGroundMusic");
            music.AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(music);
        }
        var menu = Make("Menu");
        // The callback runs before Add's reflection fill, so the fields set here are never
        // replaced by blank objects.
        Add<Menu_UI>(menu, m => {
            m.colors = palette;
            m.stickmans = Sprites();
            m.backGroundTestColors = new[] { Make("ColorsBackGround", menu.transform).AddComponent<Image>(), Make("StickmansBackGround", menu.transform).AddComponent<Image>() };
        });
        Add<LeaderBoard>(Make("LeaderBoard"));
    }

    static void Levels()
    {
        MainCamera(0);
        // Built through the constructor so that it gets a RectTransform, which the cast below
        // needs; Make would give a plain Transform.
        var list = new GameObject("LevelsList", typeof(RectTransform));
        // y is 3 - i, so Level_1 sits at 2 and Level_40 at -37, relative to the list.
        for (int i = 1; i <= levelsCount; i++) Make("Level_" + i, list.transform, y: 3 - i).AddComponent<Image>();
        Add<LevelsManager>(Make("LevelsManager"), l => {
            l.backGroundColors = palette;
            l.levelsRect = (RectTransform)list.transform;
            // 40 - 6 = 34.
            l.maxPosY = levelsCount - 6;
        });
    }

    // Every level has the same layout; Level_0 is the tutorial.
    static void Level(int n)
    {
        // Add fills UI_Manager's windows as hidden child objects and its Text as a child holding
        // one. This makes crystalsPanel exist before the stickman's count text is parented to it
        // below.
        var ui = Add<UI_Manager>(Make("UI"));
        Add<GameManager>(Make("GameManager"));
        var prefab = Make("MusicPrefab");
        prefab.AddComponent<AudioSource>();
        Add<MusicManagerGame>(Make("MusicManager"), m => m.backGroundMusic = prefab);

        var platforms = new[] {
            Make("Platform_0", tag: "Platform"), Make("Platform_1", tag: "Platform", x: 2, y: 3),
            Make("SpringPlatform", tag: "SpringPlatform", x: -2, y: 4), Make("Platform_2", tag: "Platform", y: 20)
        };
        foreach (var p in platforms) p.AddComponent<BoxCollider2D>();
        // platforms[2] is SpringPlatform, the only platform given a spring joint.
        platforms[2].AddComponent<SpringJoint2D>();
        var backGrounds = new[] { Make("BackGround_0"), Make("BackGround_1", y: 30) };
        // Each tuple is name, tag and position: the crystal at (2, 4), the portal at (0, 10) and
        // the dead zone at (0, -5).
        foreach (var (name, tag, x, y) in new[] { ("Crystal", "Crystal", 2f, 4f), ("Portal", "EndLevel", 0f, 10f), ("DeadZone", "DeadZone", 0f, -5f) }) {
            Make(name, tag: tag, x: x, y: y).AddComponent<BoxCollider2D>();
        }

        var camera = MainCamera(2);
        Add<CameraMovement>(camera, c => {
            c.colors = palette;
            c.cameraOffsetY = 2;
        });
        Add<ObjectRender>(camera, o => {
            o.platforms = platforms.Select(p => p.transform).ToArray();
            o.backGrounds = backGrounds.Select(b => b.transform).ToArray();
        });

        // Head and legs sit 0.4 above and below the body, so at the start they are at heights 0.9
        // and 0.1.
        var stickman = Make("Stickman", y: 0.5f);
        stickman.AddComponent<Rigidbody2D>();
        var anim = stickman.AddComponent<Animator>();
        // When the Stickman_EndLevel clip reaches its end, the Animator sends EndLevelAnimation to
        // the stickman's scripts.
        anim.events["Stickman_EndLevel"] = "EndLevelAnimation";
        anim.Play("Stickman_Idle");
        var head = Make("Head", stickman.transform, "Body", y: 0.4f);
        var legs = Make("Legs", stickman.transform, "Body", y: -0.4f);
        Add<BodyCollision>(head);
        Add<BodyCollision>(legs, b => b.legs = true);
        var controller = Add<StickmanController>(stickman, s => {
            s.bodyCollisions = new Collider2D[] { head.AddComponent<BoxCollider2D>(), legs.AddComponent<BoxCollider2D>() };
            s.head = head.AddComponent<SpriteRenderer>();
            s.heads = Sprites();
            s.crystalCountText = Make("CrystalCount", ui.crystalsPanel.transform).AddComponent<Text>();
            s.tutorial = n == 0;
            s.grounded = true;
        });
        // line and tapCircle were left empty by the callback, so Add filled them with new child
        // objects; these start hidden.
        controller.line.gameObject.SetActive(false);
        controller.tapCircle.gameObject.SetActive(false);
        if (n == 0) Add<Tutorial>(stickman);

        var cloud = Make("Cloud", x: 4, y: 8);
        cloud.AddComponent<BoxCollider2D>();
        var system = Make("ElectroSystem", cloud.transform);
        Add<CloudScript>(cloud, c => {
            c.electroSystem = system.transform;
            c.startPoint = Make("StartPoint", system.transform).transform;
            c.electro = Make("Electro", system.transform).transform;
            c.endPoint = Make("EndPoint", system.transform).transform;
            c.step = 0.05f;
        });

        var electric = Make("ElectricPlatform", tag: "Platform", x: -3, y: 6);
        electric.AddComponent<BoxCollider2D>();
        Add<ElectricPlatform>(electric, e => {
            e.leftPoint = Make("LeftPoint", electric.transform, x: -1).transform;
            e.rightPoint = Make("RightPoint", electric.transform, x: 1).transform;
            // The bolt starts on the left point, at x -1.
            var bolt = Make("Bolt", electric.transform, "Electro", x: -1);
            e.electro = bolt.transform;
            e.collider = bolt.AddComponent<BoxCollider2D>();
            e.step = 0.05f;
        });

        Add<Rotator>(Make("Saw", x: 3, y: 1), r => r.rotationSpeed = 90);
        var spikes = Make("SpikeSystem", x: -4, y: 2);
        var spikesAnim = spikes.AddComponent<Animator>();
        spikesAnim.Play("SpikeSystem_GoIdle");
        // Each spike state, at the end of its clip, sends the message named here: GoIdle sends
        // GoToWarning, Warning sends GoToAtack, Atack sends GoToIdle.
        spikesAnim.events["SpikeSystem_GoIdle"] = "GoToWarning";
        spikesAnim.events["SpikeSystem_Warning"] = "GoToAtack";
        spikesAnim.events["SpikeSystem_Atack"] = "GoToIdle";
        Add<SpikeSystemController>(spikes);
        Add<FPS>(Make("FPS"), f => f.style = new GUIStyle());
    }

    static GameObject MainCamera(float y)
    {
        var camera = Make("Main Camera", tag: "MainCamera", y: y);
        // Assigning z in place works only because localPosition is a field of the Transform class;
        // through a property it would change a copy.
        camera.transform.localPosition.z = -10;
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// Three blank sprites, enough for scripts that index an array of choices.
    /// </summary>
    static Sprite[] Sprites() => Enumerable.Range(0, 3).Select(_ => new Sprite()).ToArray();

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float x = 0, float y = 0)
    {
        var g = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x and y are relative to the parent.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // Adds a script, sets what the scene gives it, and wires its other empty public fields as the scene
    // does: a hidden window for an object, a child holding the component for a component, a blank asset.
    static T Add<T>(GameObject g, System.Action<T> set = null) where T : Component
    {
        var b = g.AddComponent<T>();
        set?.Invoke(b);
        // DeclaredOnly skips inherited fields. Value types are never null, so bool and float
        // fields are never touched. Fields of other types, such as strings and arrays, stay null.
        foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => f.GetValue(b) == null)) {
            var t = f.FieldType;
            // GameObject and Transform must be tested before Component and Object, which they also
            // match. Adding a Transform through AddComponent would give the child a second
            // transform.
            if (t == typeof(GameObject)) {
                var window = Make(f.Name, g.transform);
                window.SetActive(false);
                f.SetValue(b, window);
            } else if (t == typeof(Transform)) {
                f.SetValue(b, Make(f.Name, g.transform).transform);
            } else if (typeof(Component).IsAssignableFrom(t)) {
                f.SetValue(b, Make(f.Name, g.transform).AddComponent(t));
            } else if (typeof(Object).IsAssignableFrom(t)) {
                // Assets such as clips, sprites or materials become blank instances, not children.
                f.SetValue(b, System.Activator.CreateInstance(t));
            }
        }
        return b;
    }
}
