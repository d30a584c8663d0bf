/*
 * Shows a frame-rate figure on screen, refreshed about once per second from the last frame's delta
 * time only.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float timer;
    float fps;

    public GUIStyle style;
	
	// Update method:
	void Update () {

        timer += Time.deltaTime;

        if (timer > 1.0)
        {
            fps = 1.0f / Time.deltaTime;
            fps = (int)(fps * 100) / 100;
            timer = 0;
        }
	}

    // OnGUI method:
    private void OnGUI()
    {
        GUILayout.Label("FPS = " + fps, style);
    }
}
