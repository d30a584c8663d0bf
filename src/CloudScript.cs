/*
 * Plays a lightning effect from a cloud toward a body that enters its trigger. OnTriggerEnter2D
 * aims electroSystem at the body, places endPoint on it, sizes the per-frame step and calls
 * StickmanController.ElectroStrike. Update then slides the electro child along its local x axis
 * with noisy, shrinking vertical jitter for about 1/step frames, and on the following frame hides
 * it and puts it back at zero. The strike flag stops a second bolt from starting until the current
 * one has finished.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour
{
    // Electro:
    public Transform electro;
    public Transform startPoint;
    public Transform endPoint;
    public Transform electroSystem;

    // Step:
    [Range(0.01f, 0.2f)]
    public float step;
    /// <summary>
    /// Current jitter height. Each strike resets it to amplitude, and every frame eases it toward
    /// zero.
    /// </summary>
    float amp;

    // Distance:
    float distance;
    float stepX;

    [Range(0f, 1f)]
    public float amplitude = 0.5f;

    bool isStartPoint = true;

    // Other:
    float t = 0;
    bool strike;


    // Start method:
    void Start()
    {
        electro.gameObject.SetActive(false);
    }

    // Update method:
    void Update()
    {
        // If not strike:
        if (!strike)
        {
            return;
        }

        // If strike:
        if(isStartPoint) {
            float x = electro.localPosition.x;
            x += stepX;
            float perlinNoise = Mathf.PerlinNoise(x, t);
            // The jitter is a random value within ±amp scaled by Perlin noise in [0,1], so its
            // height changes each frame within the shrinking bound.
            electro.localPosition = new Vector2(x, Random.Range(-amp, amp) * perlinNoise);
            amp = Mathf.Lerp(amp, 0, Time.deltaTime * 3);

            t += step;

            // t rises by step each frame, so with step 0.1 the sweep ends after about ten frames.
            if(Mathf.Floor(t) == 1) {
                isStartPoint = false;
                t = 0;
            }
        }
        else {
            electro.gameObject.SetActive(false);
            electro.localPosition = Vector2.zero;
            strike = false;
            isStartPoint = true;
        }
    }

    // OntriggerEnter2D method:
    void OnTriggerEnter2D(Collider2D col) {
        if(col.gameObject.CompareTag("Body")) {
            if(!strike) {
                Vector3 dir = new Vector3(electroSystem.position.x - col.transform.position.x, electroSystem.position.y - col.transform.position.y, 0);
                float angle = 0;
                if (electroSystem.position.x > col.transform.position.x)
                {
                    // Both branches point the x axis from electroSystem toward the body. Adding or
                    // subtracting 180 degrees reverses dir, and either gives the same rotation.
                    angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + 180;
                }
                else
                {
                    angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 180;
                }
                electroSystem.rotation = Quaternion.Euler(0, 0, angle);
                endPoint.position = col.transform.position;
                amp = amplitude;
                strike = true;
                isStartPoint = true;
                distance = Vector2.Distance(startPoint.position, endPoint.transform.position);
                // This equals distance * step, so the roughly 1/step frames of the sweep cover the
                // whole distance. For example, distance 4 and step 0.1 give 0.4 per frame.
                stepX = distance / (1 / step);
                electro.gameObject.SetActive(true);
                StickmanController.Instance.ElectroStrike();
            }
        }
    }
}
