/*
 * While the stickman is alive, every half second this activates platforms and backgrounds that are
 * vertically near this object and deactivates the rest; the loop ends once
 * StickmanController.Instance.dead is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectRender : MonoBehaviour {

    public Transform[] platforms;
    public Transform[] backGrounds;
    // Use this for initialization
    void Start () {
        StartCoroutine(Check());
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    IEnumerator Check() {
        while (!StickmanController.Instance.dead) {
            // platforms
            for (int i = 0; i < platforms.Length; i++) {
                // Compares absolute y values against 8 units. For example, with this object at y
                // 10 and a platform at y -3, the gap is |3 - 10| = 7, so the platform stays
                // active.
                if (Mathf.Abs(Mathf.Abs(platforms[i].position.y) - Mathf.Abs(transform.position.y)) > 8) {
                    platforms[i].gameObject.SetActive(false);
                } else {
                    platforms[i].gameObject.SetActive(true);
                }
            }
            // backGrounds
            for (int i = 0; i < backGrounds.Length; i++) {
                // Backgrounds use a wider 15-unit band, and here only the background's y is made
                // absolute.
                if (Mathf.Abs(Mathf.Abs(backGrounds[i].position.y) - transform.position.y) > 15) {
                    backGrounds[i].gameObject.SetActive(false);
                } else {
                    backGrounds[i].gameObject.SetActive(true);
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        
    }

}
