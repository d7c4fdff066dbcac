using UnityEngine;

// The ride itself is not in the project: this holds what the UI reads and resets.
public class BikeController : MonoBehaviour
{
    public static int score = 0;
    public static int coinsCollected = 0;

    public GameObject characterRagdoll;

    public static BikeController instance = null;

    void Awake ()
    {
        instance = this;
    }
}
