using UnityEngine;

public class GameManager : MonoBehaviour
{
    public Transform respawnPoint;

    public static GameManager instance = null;

    void Awake ()
    {
        instance = this;
    }

    // Puts the bike back on the track at the respawn point.
    public void GenrateNewBike()
    {
        Transform bike = BikeController.instance.transform;
        bike.localPosition = respawnPoint.localPosition;
        bike.gameObject.SetActive(true);
    }
}
