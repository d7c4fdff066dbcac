// Stand-in for NGUI, the UI widget kit, which can't be had here: only the members that the game's scripts call.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    float mAlpha = 1f;
    public float alpha { get => mAlpha; set => mAlpha = Math.Clamp(value, 0f, 1f); }
}

public class UISlider : MonoBehaviour
{
    float mValue;
    public float value { get => mValue; set => mValue = Math.Clamp(value, 0f, 1f); }
}

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public bool isEnabled = true;
}

public class UISprite : MonoBehaviour { }
public class UIScrollView : MonoBehaviour { }
public class TweenPosition : MonoBehaviour { }

public class UI2DSprite : MonoBehaviour
{
    public Color color;
}

// Grows its object to full scale over duration seconds once played.
public class TweenScale : MonoBehaviour
{
    const float duration = 0.3f;

    public void Play() => enabled = true;

    void Update()
    {
        float scale = Math.Min(1f, transform.localScale.x + Time.deltaTime / duration);
        transform.localScale = Vector3.one * scale;
        enabled = scale < 1f;
    }
}

// Moves its object toward target, and stops once there.
public class SpringPanel : MonoBehaviour
{
    public static SpringPanel instance;
    public Vector3 target;
    const float strength = 10f;

    void Awake() => instance = this;

    void Update()
    {
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, strength * Time.deltaTime);
        if ((transform.localPosition - target).magnitude < 0.5f)
        {
            transform.localPosition = target;
            enabled = false;
        }
    }
}
