/*
 * Pulses a notification glow while a notification is shown. Each time TweenImage reports a
 * finished tween, TweenTick flips the target alpha between 1 and 0 while shown, or holds it at
 * resetAlpha while hidden. Update copies the tweened colour onto the image every frame.
 */
using UnityEngine;

public class NotificationButton : MonoBehaviour {
  TweenImage notification_tween;
  bool notificationShown;

  public float notificationGlow_speed = 0.02f;
  public float resetAlpha = 1f;
  int currentAlpha = 1;

  void Awake () {
    notification_tween = GetComponent<TweenImage>();
    notification_tween.OnTweenDone = TweenTick;
    notification_tween.colorTweenSpeed = notificationGlow_speed;
    TweenTick ();
  }

  void TweenTick () {
    if (!notificationShown) {
      SetAlpha(resetAlpha);
    } else {
      ToggleAlpha();
    }
  }

  public void ShowNotification () {
    notificationShown = true;
    TweenTick();
  }

  public void HideNotification () {
    notificationShown = false;
    SetAlpha(resetAlpha);
  }

  void Update () {
    UpdateNotification();
  }

  void UpdateNotification () {
    notification_tween.image.color = notification_tween.ReturnColor();
  }

  void ToggleAlpha () {
    currentAlpha--;
    // Flips 1 to 0 and 0 to 1: 1 - 1 = 0, and 0 - 1 = -1 becomes 1 through Abs.
    currentAlpha = Mathf.Abs(currentAlpha);
    SetAlpha(currentAlpha);
  }

  void SetAlpha (float amt) {
    notification_tween.targetColor.a = amt;
    // Keeps only the integer part of the alpha, which is what ToggleAlpha flips from next.
    currentAlpha = (int)amt;
  }
}
