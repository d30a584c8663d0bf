using UnityEngine;

/// <summary>
/// Keeps a single music object alive across scenes, found by its name, so reloading a scene never
/// starts a second copy.
/// </summary>
public class MusicManagerGame : MonoBehaviour
{
    // Game object to hold music after scene was change:
    public GameObject musicObject;

    // Music prefab:
    public GameObject backGroundMusic;

    // Awake method:
    void Awake()
    {
        // Check if music exists:
        if (GameObject.Find("BackGroundMusicGame") == null) { 

            // Instantiate music prefab:
            musicObject = Instantiate(backGroundMusic, Vector3.zero, Quaternion.identity);

            // Change object name:
            musicObject.name = "BackGroundMusicGame";

            // Do not destroy this object:
            DontDestroyOnLoad(musicObject);

            // Check if sounds is enable:
            if(PlayerPrefs.GetInt("Sound") == 0) {

                // Disable audio source component:
                musicObject.GetComponent<AudioSource>().enabled = false;
            }
            else {

                // Enable audio source component:
                musicObject.GetComponent<AudioSource>().enabled = true;
            }
        }
        else {

            // Get music object on other scene:
            musicObject = GameObject.Find("BackGroundMusicGame");
        }
    }
}
