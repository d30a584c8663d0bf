/*
 * Plays one scripted session through Host and prints the game's state after each step. The steps
 * are: the menu, starting a level, aiming and releasing a jump, landing, a crystal and the portal.
 * Back in the menu it then plays a rewarded video, buys a colour, opens the levels list, clicks
 * Level_1 and falls into the dead zone. Scenes.Register must run before the first Host.Load,
 * because loading looks each scene's builder up by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// One short run from a fresh start; each line is read from the game's objects and saved values.
Scenes.Register();
Host.Load("Menu");
var menu = GameObject.Find("Menu").GetComponent<Menu_UI>();
Say($"Menu: welcome open {menu.welcomeWin.activeSelf} saying \"{menu.skip.text}\", language {PlayerPrefs.GetString("Language")}, crystals {PlayerPrefs.GetInt("Crystal")}");
menu.SkipWelcome();
Say($"SkipWelcome: welcome open {menu.welcomeWin.activeSelf}");

// A scene loaded from here only wakes its scripts on the next frame, so Frames(1) comes before
// anything in it is read.
menu.StartGame();
Host.Frames(1);
var stickman = StickmanController.Instance;
Say($"StartGame: scene {Scene()}, menu music {(GameObject.Find("BackGroundMusic") == null ? "gone" : "on")}, hint arm shown {GameObject.Find("arm") != null}");
Vector2 start = stickman.transform.position;
// The first frame presses the pointer on the stickman. The second drags it 1.2 right and 1.6 up
// while still held, which is the aim read below.
Host.Pointer(start, true);
Host.Pointer(start + new Vector2(1.2f, 1.6f), true);
Host.Frames(1);
Say($"Aim: circle at {(Vector2)(stickman.tapCircle.position - stickman.transform.position)} from the stickman, facing {(stickman.transform.localScale.x < 0 ? "right" : "left")}");
// No object is passed, so the release sends no click; it only lets go of the pointer.
Host.Release();
Say($"Release: velocity {stickman.GetComponent<Rigidbody2D>().velocity}, jump sound {stickman.fastAudio.played.Contains(stickman.jumpSound)}, flipping {State("Stickman_FrontFlip")}, hint arm shown {GameObject.Find("arm") != null}");

var legs = GameObject.Find("Legs");
// 0.9 s at 0.02 s a frame is 45 frames.
Host.Seconds(0.9f);
// Nothing moves bodies, so the stickman is set by hand just above Platform_1 at (2, 3) before the
// landing contact is delivered.
stickman.transform.position = new Vector2(2, 3.6f);
Host.Collide(legs, GameObject.Find("Platform_1"), new Vector2(0, 1), new Vector2(2, 3));
Host.Seconds(1);
Say($"Landing: grounded {stickman.grounded} at height {stickman.transform.position.y}, idle {State("Stickman_Idle")}, camera at height {Camera.main.transform.position.y:0.0}");
Host.Trigger(legs, GameObject.Find("Crystal"));
Host.Frames(1);
Say($"Crystal: count shows {stickman.crystalCountText.text}, panel open {UI_Manager.Instance.crystalsPanel.activeSelf}, crystal left {GameObject.Find("Crystal") != null}");
Host.Trigger(legs, GameObject.Find("Portal"));
// 1.1 s is 55 frames.
Host.Seconds(1.1f);
Say($"Portal: end window open {UI_Manager.Instance.endLevelWin.activeSelf} showing {UI_Manager.Instance.crystalCountText.text}; Crystal {PlayerPrefs.GetInt("Crystal")}, Score {PlayerPrefs.GetInt("Score")}, Level_0 {PlayerPrefs.GetInt("Level_0")}");

// Reloading the menu destroys the level's objects; anything kept across loads, such as the menu
// music, stays.
Host.Load("Menu");
menu = GameObject.Find("Menu").GetComponent<Menu_UI>();
menu.ShowVideo(menu.dontHaveCrystalColors);
Say($"Rewarded video: crystals {menu.crystalCountColors.text}");
menu.MenuToColors(true);
menu.ScrollColors(true);
menu.BuyNewColor();
Say($"Colour shop: colour {PlayerPrefs.GetInt("Color")} bought and chosen, crystals {menu.crystalCountColors.text}");

menu.StartGame();
Host.Frames(1);
// The level buttons are built with only an Image, so any EventTrigger found here was added by the
// game's scripts.
var open = GameObject.Find("LevelsList").GetComponentsInChildren<Image>().Where(b => b.GetComponent<EventTrigger>() != null);
Say($"StartGame: scene {Scene()}, clickable {string.Join(", ", open.Select(b => b.name))}");
// Click moves the pointer onto the button for one frame, then releases it there, which delivers
// the click.
Host.Click(GameObject.Find("Level_1"));
Say($"Click Level_1: scene {Scene()}, menu music {(GameObject.Find("BackGroundMusic") == null ? "gone" : "on")}");
Host.Collide(GameObject.Find("Legs"), GameObject.Find("DeadZone"), new Vector2(0, 1), new Vector2(0, -5));
Host.Frames(1);
Say($"DeadZone: dead {StickmanController.Instance.dead}, death window open {UI_Manager.Instance.deadWin.activeSelf}");

static void Say(string line) => System.Console.WriteLine(line);
static string Scene() => SceneManager.GetActiveScene().name;
// Reads the stickman captured from the first level, so it is only used while that object still
// exists.
bool State(string name) => stickman.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(name);
