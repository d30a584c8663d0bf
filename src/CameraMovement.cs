using UnityEngine;

/// <summary>
/// Eases the camera to the stickman's height after each landing and, in random mode, changes the
/// background every countToSwitch landings.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    // Constant that switch color:
    const int countToSwitch = 4;

    // Camera Y offset:
    public float cameraOffsetY;

    // Background material:
    public Material backGrounds;

    // Colors array:
    public Color[] colors;
    Color[] randomColors;   // Random colors.
    Color currentColor;     // Current camera color.

    // Other variables:
    int count;              // Count.
    Vector3 moveVector;     // Other position.
    public float speed = 5; // Speed.
    bool move;              // Something move?
    bool switchColor;       // Switch color?
    bool useRandom;         // Use random colors?

    // Awake method:
    void Awake()
    {
        // Check color system:
        CheckColorSystem();
    }

    // CheckColorSystem method:
    void CheckColorSystem()
    {
        // If use random color:
        if(PlayerPrefs.GetInt("RandomColor") == 1) {

            // Set random flag:
            useRandom = true;

            // Other variables:
            int randomColorsCount = 0;
            // Write index into randomColors; it only advances on unlocked colours, so the array
            // fills with no gaps.
            int randomColorsIndex = 0;

            // Create colors array:
            for(int i = 0; i < colors.Length; i++) {

                // If this color is available:
                if(PlayerPrefs.GetInt("Color_" + i) == 1) {
                    randomColorsCount++;
                }
            }
            // With no colour unlocked this array is empty and Random.Range(0, 0) later returns 0,
            // which is out of range.
            randomColors = new Color[randomColorsCount];
            for(int i = 0; i < colors.Length; i++) {

                // If this color is available:
                if (PlayerPrefs.GetInt("Color_" + i) == 1)
                {
                    randomColors[randomColorsIndex] = colors[i];
                    randomColorsIndex++;
                }
            }
            // colors is emptied in random mode; code after this point must read randomColors.
            colors = new Color[0];
        }
        else {

            // Find saved color:
            backGrounds.color = colors[PlayerPrefs.GetInt("Color")];
        }
    }

    // Update method:
    void Update()
    {
        // Switch color:
        if(move) {
            transform.position = Vector3.Lerp(transform.position, moveVector, speed * Time.deltaTime);
            // Lerp approaches the target without ever reaching it exactly, so move only clears
            // once floats happen to match exactly.
            if(transform.position.y == moveVector.y) {
                move = false;
            }
        }

        // If not use random colors:
        if (!useRandom)
        {
            return;
        }
        // Switch color:
        if(switchColor) {
            backGrounds.color = Color.Lerp(backGrounds.color, currentColor, Time.deltaTime * speed);
            if(backGrounds.color == currentColor) {
                switchColor = false;
            }
        }
    }   

    // GoToStickman method:
    public void GoToStickman(Vector2 pos)
    {
        // If use random colors:
        if(useRandom) {
            count++;
            if(count >= countToSwitch) {
                currentColor = randomColors[Random.Range(0, randomColors.Length)];
                switchColor = true;
                count = 0;
            }
        }
        // Only Y follows the stickman; X and Z stay fixed. Example: landing at y 3 with offset 2
        // targets y 5.
        moveVector = new Vector3(transform.position.x, pos.y + cameraOffsetY, transform.position.z);
        move = true;
    }
}
