using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level scene windows: death, crystal panel and level end; the end-of-level count is credited through
/// GameManager.
/// </summary>
public class UI_Manager : MonoBehaviour
{
    // Instance of this class:
    public static UI_Manager Instance {
        get;
        set;
    }

    // Pause flag, read by the stickman:
    public bool pause;

    // Windows:
    public GameObject deadWin;
    public GameObject crystalsPanel;
    public GameObject endLevelWin;

    // Crystal count text of the end window:
    public Text crystalCountText;

    // Awake method:
    void Awake()
    {
        // Change instance:
        Instance = this;
    }

    // Dead method:
    public void Dead()
    {
        deadWin.SetActive(true);
    }

    // EnableCrystals method:
    public void EnableCrystals()
    {
        crystalsPanel.SetActive(true);
    }

    // EndLevel method:
    public void EndLevel()
    {
        endLevelWin.SetActive(true);
    }

    // PrintCrystalCount method:
    public void PrintCrystalCount(int crystalCount, string levelName)
    {
        // Show and save crystals:
        crystalCountText.text = crystalCount.ToString();
        GameManager.Instance.AccurualCrystals(crystalCount, levelName);
    }
}
