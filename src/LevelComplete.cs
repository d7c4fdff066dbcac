using UnityEngine;

public class LevelComplete : MonoBehaviour
{
    // Three stars, each with its image, holding a TweenScale, at child 0.
    public GameObject[] stars;
    public UILabel score;

    public static LevelComplete instance = null;

    void Awake ()
    {
        instance = this;
    }
}
