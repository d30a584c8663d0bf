/*
 * Runs an electric arc back and forth between two points and switches the hazard on and off at
 * intervals. A coroutine started in OnEnable flips strike every actionTime seconds and enables the
 * collider only while strike is true. While striking, Update waits timeOutElectro seconds. It then
 * moves the electro child one stepX per frame toward the far point with noisy jitter, snaps it
 * there after about 1/step frames and reverses direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElectricPlatform : MonoBehaviour
{
    // Action time:
    public float actionTime = 5;
    // Timeout electro:
    public float timeOutElectro = 1;

    // Electro:
    public Transform leftPoint;
    public Transform rightPoint;
    public Transform electro;

    // Step:
    [Range(0.01f, 0.2f)]
    public float step;
    float stepX;

    // Iterations:
    public int iterations = 10;

    // Collider:
    public BoxCollider2D collider;

    // Timer:
    float timer;

    // Distance:
    float distance;

    [Range(0f, 1f)]
    public float amplitude = 0.5f;

    bool strike = true;
    bool isLeftPoint = true;

    float t = 0;
 
    // Start method:
    void Start()
    {
        distance = Vector2.Distance(leftPoint.localPosition, rightPoint.localPosition);
        // This equals distance * step. Points 6 units apart with step 0.05 give 0.3 per frame over
        // about 20 frames.
        stepX = distance / (1 / step);
    }

    // OnEnable method:
    void OnEnable()
    {
        StartCoroutine(SwitchConditions());
    }

    // Update method:
    void Update()
    {
        if(!strike) {
            return;
        }
        timer += Time.deltaTime;
        if(timer >= timeOutElectro) {
            float x = electro.localPosition.x;
            if(isLeftPoint) {
                x += stepX;
            }
            else {
                x -= stepX;
            }
            float perlinNoise = Mathf.PerlinNoise(x, t);
            electro.localPosition = new Vector2(x, Random.Range(-amplitude, amplitude) * perlinNoise);

            t += step;

            if(Mathf.Floor(t) == 1) {
                // Resetting timer restores the timeOutElectro pause before the sweep back, and the
                // snap clears any drift left by the stepped moves.
                timer = 0;
                if(isLeftPoint) {
                    electro.localPosition = rightPoint.localPosition;
                }
                else {
                    electro.localPosition = leftPoint.localPosition;
                }
                isLeftPoint = !isLeftPoint;
                t = 0;
            }
        }
    }

    // SwitchConditions coroutine
    IEnumerator SwitchConditions()
    {
        while(true) {
            // strike starts true, so with actionTime 5 the platform is live for the first 5
            // seconds, then off for 5, and so on.
            yield return new WaitForSeconds(actionTime);
            strike = !strike;
            if(strike) {
                collider.enabled = true;
            }
            else {
                collider.enabled = false;
            }
        }
    }
}
