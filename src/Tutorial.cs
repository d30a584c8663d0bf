using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the hint arm until the first release, then on level end records a fixed 20 crystals for
/// this scene.
/// </summary>
public class Tutorial : MonoBehaviour {


    private StickmanController controller;
    public GameObject arm;
    private bool tutorial = true;
	// Use this for initialization
	void Start () {
        controller = GetComponent<StickmanController>();//присваиваем свойства
        arm.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
        if (tutorial) {
            if (Input.GetMouseButtonUp(0)) {
                Destroy(arm);
                tutorial= false;
            }
        } else if (controller.endLevel) {
            UI_Manager.Instance.PrintCrystalCount(20, SceneManager.GetActiveScene().name);// сохраняем кристаллы в туториал
            // Disabled so the reward is recorded only once.
            enabled = false;
        }
	}
}
