/*
 * Spins the attached object steadily about its local z axis.
 */
using UnityEngine;

public class autorotation : MonoBehaviour {
    void Start() {
    }
    void Update() {
        // Scaling by deltaTime gives 200 degrees per second at any frame rate.
        transform.Rotate(Vector3.forward * -200f * Time.deltaTime);
    }
}
