using UnityEngine;

/// <summary>
/// Spins the object around z at rotationSpeed degrees per second, independent of frame rate.
/// </summary>
public class Rotator : MonoBehaviour {

    public float rotationSpeed = 1;

	// Update is called once per frame
	void Update (){
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
	}
}
