/*
 * Two-layer bar: the inner bar tweens to a new width at once, and the white bar behind it follows
 * 0.15 seconds later, so a lost chunk shows briefly in white. SetScale sets the target width, and
 * Update copies both tweened scales onto their objects each frame. The tweens are looked up in
 * Start, so SetScale relies on Start having run.
 */
using UnityEngine;
using System.Collections;


using System.Collections.Generic;

public class HealthBar : MonoBehaviour {
  public GameObject healthBar_Inner;
  public GameObject healthBar_Inner_White;
  public GameObject healthBar_Back;

  public TweenImage healthBar_Inner_Tween;
  public TweenImage healthBar_Inner_White_Tween;

  public float healthBarScale = 1f;

  void Start () {
    healthBar_Inner_Tween = healthBar_Inner.GetComponent<TweenImage>();
    healthBar_Inner_White_Tween = healthBar_Inner_White.GetComponent<TweenImage>();
  }

  void Update () {
    healthBar_Inner.transform.localScale = healthBar_Inner_Tween.ReturnScale();
    healthBar_Inner_White.transform.localScale = healthBar_Inner_White_Tween.ReturnScale();
  }

  public void SetScale(float amt) {
    healthBarScale = amt;
    healthBar_Inner_Tween.targetScale.x = healthBarScale;
    StartCoroutine(WaitForWhite());
  }

  IEnumerator WaitForWhite () {
    yield return new WaitForSeconds(.15f);
    // Reads healthBarScale when the wait ends, so if SetScale is called again during the wait, the
    // white bar takes the newer value.
    healthBar_Inner_White_Tween.targetScale.x = healthBarScale;
  }
}
