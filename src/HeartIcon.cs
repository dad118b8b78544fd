/*
 * Heartbeat animation for the heart icon: a first beat to 0.85 scale, a second to 1.0, then a wait
 * before easing back to the calm 0.8 scale with new random gaps. Update always advances this cycle
 * through HandleCooldown, but it only copies the tweened scale onto the transform while the heart
 * is not stopped. StopHeart snaps the icon to the calm scale and freezes it there.
 */
using UnityEngine;

using System;


public class HeartIcon : MonoBehaviour {
  bool heartStopped;
  [HideInInspector]
  public TweenImage imageTween;
  [HideInInspector]
  public JerkObject jerkObject;
  
  float firstBeatScale = 0.85f;
  float secondBeatScale = 1f;
  float calmBeatScale = 0.8f;

  float firstBeatSpeed = .15f;
  float secondBeatSpeed = .15f;
  float calmBeatSpeed = .35f;

  float firstBeatCooldown = 1f;
  float secondBeatCooldown = .25f;
  float waitTillNextBeat = .25f;

  int beatID;
  float currentCooldown;

  void Start () {
    jerkObject = GetComponent<JerkObject>();
    imageTween = GetComponent<TweenImage>();
    imageTween.scaleTweenSpeed = 0.05f;
    StopHeart();
  }

  void ScaleTo (Vector2 scale, float speed) {
    imageTween.scaleTweenTime = speed;
    imageTween.targetScale = scale;
  }

  public void StartHeart () { 
    heartStopped = false;
  }

  public void StopHeart () {
    transform.localScale = new Vector2(calmBeatScale, calmBeatScale);
    // Syncing the tween's current scale means a restarted heart tweens from the calm size instead
    // of jumping from an older value.
    imageTween.currentScale = transform.localScale;
    heartStopped = true;
  }

  void ResetHeart () {
    ScaleTo(new Vector2(calmBeatScale, calmBeatScale), calmBeatSpeed);
    ResetBeat();
    ResetCooldown();
  }

  void ResetBeat () {
    beatID = 0;

    // The timer restarts at every step, so the second gap is counted from the first beat: 0.06 and
    // 0.14 give beats 0.06 s and 0.20 s after the reset. The first cycle uses the initial 1 s and
    // 0.25 s.
    firstBeatCooldown = UnityEngine.Random.Range(0f, 0.1f);
    secondBeatCooldown = firstBeatCooldown + UnityEngine.Random.Range(0.05f, 0.1f);
  }

  void Update () {
    if (beatID == 0) {
      HandleCooldown(firstBeatCooldown, firstBeatScale, firstBeatSpeed);
    } else if (beatID == 1) {
      HandleCooldown(secondBeatCooldown, secondBeatScale, secondBeatSpeed);
    } else {
      // The scale and speed given here have no effect, because step 2 ends in ResetHeart rather
      // than ScaleTo.
      HandleCooldown(waitTillNextBeat, secondBeatScale, 0f);
    }

    if (!heartStopped) {
      transform.localScale = imageTween.ReturnScale();
    }
  }

  void ResetCooldown () {
    currentCooldown = 0;
  }
  
  void HandleCooldown (float target, float scale, float speed) {
    // Time builds up until the target; then steps 0 and 1 start a beat tween and advance beatID,
    // and step 2 eases back to the calm scale and returns to beatID 0.
    if (currentCooldown < target) {
      currentCooldown += Time.deltaTime;
    } else {
      if (beatID == 2) {
        ResetHeart();
      } else {
        ResetCooldown();
        ScaleTo(new Vector2(scale, scale), speed);
        beatID ++;
      }
    }
  }
}
