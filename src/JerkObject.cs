using UnityEngine;

/// <summary>
/// A short pop of the object's scale that eases back to its resting scale.
/// </summary>
public class JerkObject : MonoBehaviour {
  public float jerkScale = 1.2f;
  public float returnSpeed = 0.2f;

  Vector3 restScale;
  bool isJerking;

  public void DoJerk () {
    // A jerk during a jerk keeps the scale it started from.
    if (!isJerking) {
      restScale = transform.localScale;
    }

    isJerking = true;
    transform.localScale = restScale * jerkScale;
  }

  void Update () {
    if (!isJerking) {
      return;
    }

    Vector3 scale = transform.localScale;
    scale.x = Utils_ValueTween.TweenValue(scale.x, restScale.x, returnSpeed, true);
    scale.y = Utils_ValueTween.TweenValue(scale.y, restScale.y, returnSpeed, true);
    scale.z = Utils_ValueTween.TweenValue(scale.z, restScale.z, returnSpeed, true);
    transform.localScale = scale;

    if (Mathf.Abs(scale.x - restScale.x) < 0.001f) {
      transform.localScale = restScale;
      isJerking = false;
    }
  }
}
