using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Eases a colour and a scale toward their targets. The owner applies the returned values each
/// frame; OnTweenDone runs on every call that ends at the target.
/// </summary>
public class TweenImage : MonoBehaviour {
  public delegate void Callback();
  public Callback OnTweenDone;

  [HideInInspector]
  public Image image;

  public Color currentColor = Color.white;
  public Color targetColor = Color.white;
  public Vector3 currentScale = Vector3.one;
  public Vector3 targetScale = Vector3.one;

  /// <summary>
  /// Share of the distance left that is covered each frame at 60 fps.
  /// </summary>
  public float colorTweenSpeed = 0.05f;
  public float scaleTweenSpeed = 0.1f;

  /// <summary>
  /// Seconds for the scale to reach its target (within 1%). 0 uses scaleTweenSpeed instead.
  /// </summary>
  public float scaleTweenTime;

  float epsilon = 0.001f;

  void Awake () {
    image = GetComponent<Image>();
  }

  public void Setup (Vector3 pos, Color color) {
    currentColor = color;
    targetColor = color;
  }

  public void Setup (Vector3 pos, Color color, Vector3 scale) {
    Setup(pos, color);
    currentScale = scale;
    targetScale = scale;
  }

  public void SetTweenTime (float seconds) {
    scaleTweenTime = seconds;
  }

  public Color ReturnColor () {
    currentColor.r = Step(currentColor.r, targetColor.r, colorTweenSpeed);
    currentColor.g = Step(currentColor.g, targetColor.g, colorTweenSpeed);
    currentColor.b = Step(currentColor.b, targetColor.b, colorTweenSpeed);
    currentColor.a = Step(currentColor.a, targetColor.a, colorTweenSpeed);

    if (currentColor == targetColor && OnTweenDone != null) {
      OnTweenDone();
    }

    return currentColor;
  }

  public Vector3 ReturnScale () {
    float speed = scaleTweenSpeed;
    if (scaleTweenTime > 0) {
      // 1% of the distance is left after scaleTweenTime seconds of frames.
      speed = 1f - Mathf.Pow(0.01f, 1f / (scaleTweenTime * 60f));
    }

    currentScale.x = Step(currentScale.x, targetScale.x, speed);
    currentScale.y = Step(currentScale.y, targetScale.y, speed);
    currentScale.z = Step(currentScale.z, targetScale.z, speed);

    if (currentScale == targetScale && OnTweenDone != null) {
      OnTweenDone();
    }

    return currentScale;
  }

  float Step (float current, float target, float speed) {
    current = Utils_ValueTween.TweenValue(current, target, speed, true);

    if (Mathf.Abs(target - current) < epsilon) {
      current = target;
    }

    return current;
  }
}
