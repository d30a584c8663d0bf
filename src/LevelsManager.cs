/*
 * Drives the level-select screen. Awake sets the title text from the saved language. Start tints
 * the background, the menu button and the level buttons with the saved color index, and attaches
 * click handlers to the unlocked buttons. Update treats a press that moves vertically past a
 * threshold as a drag that scrolls the list. The tap flag set by such a drag makes LoadLevel
 * ignore clicks until the button is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelsManager : MonoBehaviour
{
    // Levels count:
    const int levelsCount = 40;

    // Backgrounds image:
    public Image backGround;
    public Image goToMenu;

    // Background color:
    public Color[] backGroundColors;

    // Other variables:
    public RectTransform levelsRect;
    public float maxPosY;
    public float minPosY;
    public Text levels;

    Vector2 lastPoint;
    bool tap;

    // Awake method:
    void Awake()
    {
        CheckLanguage();
    }

    // Start method:
    void Start()
    {
        CheckColor();
        SetColorLevelsButton();
    }

    // CheckLanguage method:
    void CheckLanguage()
    {
       // Any other saved value leaves the text as it is set in the scene.
       if(PlayerPrefs.GetString("Language") == "EN") {
            levels.text = "Levels";
       }
       if(PlayerPrefs.GetString("Language") == "RUS") {
            levels.text = "Уровни";
       }
    }

    // CheckColor method:
    void CheckColor() {
        // The index comes from the saved Color key, which reads 0 when absent, and it must lie
        // within backGroundColors.
        backGround.color = backGroundColors[PlayerPrefs.GetInt("Color")];
        goToMenu.color = backGroundColors[PlayerPrefs.GetInt("Color")];
    }

    // SetColorLevelsButton method:
    void SetColorLevelsButton() {
        // Buttons are unlocked in hierarchy order up to and including the first one without a
        // PlayerPrefs key. Take children A and B with saved keys, C without one, and D after it. A
        // and B get handlers through the last branch, C sets oneTime and gets a handler as the
        // next playable level, and D is darkened to half brightness with no handler.
        Image[] im = levelsRect.GetComponentsInChildren<Image>();
        bool oneTime = false;
        foreach(Image go in im) {
            go.color = backGroundColors[PlayerPrefs.GetInt("Color")];
            if(oneTime) {
                go.color =  new Vector4(go.color.r / 2, go.color.g / 2, go.color.b / 2, go.color.a);
            }
            else if(!PlayerPrefs.HasKey(go.name) && !oneTime) {
                oneTime = true;
                AddEventTrigger(go.gameObject);
            }
            else if(!oneTime) {
                AddEventTrigger(go.gameObject);
            }
        }
    }

    // AddEventTrigger method:
    void AddEventTrigger(GameObject go) {
        // The click handler loads the scene named after the button object. Each button's name must
        // therefore match a scene name and that level's PlayerPrefs key.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.RemoveAllListeners();
        entry.callback.AddListener((eventData) => {
            LoadLevel(go.name);
        });
        go.AddComponent<EventTrigger>();
        go.GetComponent<EventTrigger>().triggers.Add(entry);
    }

    // GoToMenu method:
    public void GoToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    // LoadLevel method:
    public void LoadLevel(string levelName)
    {
        // Load level with level name:
        if (!tap)
        {
            // Removes the persisted object named BackGroundMusic, if one exists, before the level
            // scene loads.
            Destroy(GameObject.Find("BackGroundMusic"));
            SceneManager.LoadScene(levelName);
        }
    }

    // Update method:
    void Update()
    {
        // Find last tap point:
        if(Input.GetMouseButtonDown(0)) {
            // This is the press point in world units, and it is not updated while the button is
            // held.
            lastPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        // Move:
        if(Input.GetMouseButton(0)) {
            Vector2 currentPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if(!tap) {
                // A vertical move of more than 0.25 world units turns the touch into a drag.
                if (Mathf.Abs(lastPoint.y - currentPoint.y) > 0.25f)
                {
                    tap = true;
                }
            }
            else {
                // lastPoint stays at the press point, so each frame adds four times the whole
                // vertical distance since the press. Holding 0.5 units above it moves the list 2
                // local units per frame.
                levelsRect.localPosition += new Vector3(0, (-lastPoint.y + currentPoint.y) * 4, 0);
                // Keeps the list between minPosY and maxPosY and fixes x at 0.
                levelsRect.localPosition = new Vector3(0, Mathf.Clamp(levelsRect.localPosition.y, minPosY, maxPosY), 0);
            }
        }
        if(Input.GetMouseButtonUp(0)) {
            if(tap) {
                // Clearing the flag on release lets the next press start as a tap.
                tap = false;
            }
        }
    }
}
