/*
 * Floating text that pops upward with a small random sideways drift, grows from quarter size to
 * full size, then falls, fades and destroys itself. Start picks the random speeds, Update moves,
 * scales, applies gravity and fades each frame, and SetText and SetColor write to the attached
 * Text component.
 */
using UnityEngine;

using UnityEngine.UI;

using System;


public class AnimatedText : MonoBehaviour {
  float xSpeed;
  float ySpeed;
  float gravity = 0.98f;
  float alphaModifier = 0.05f;

  float textScale = .25f;
  float scaleIncrement = 0.025f;

  void Start () {
    GetComponent<MeshRenderer>().sortingLayerName = "UI";

    xSpeed = UnityEngine.Random.Range(-1.0f, 1.0f);
    ySpeed = UnityEngine.Random.Range(10.0f, 15.0f);
  }

  public void SetText (string text) {
    GetComponent<Text>().text = text;
  }

  public void SetColor (Color color) {
    GetComponent<Text>().color = color;
  }

  void Update () {
    // Speeds are per-frame amounts at 60 fps; multiplying by 60 * deltaTime keeps the motion the
    // same at other frame rates.
    transform.position = new Vector2(transform.position.x + (xSpeed * (60f * Time.deltaTime)), transform.position.y + (ySpeed * (60f * Time.deltaTime)));

    // Scale
    if (textScale < 1) {
      textScale += scaleIncrement;
      if (textScale > 1)
        textScale = 1;
    }
    transform.localScale = new Vector3(textScale, textScale, textScale);

    // The clamp runs before gravity is subtracted, so the fall speed settles just below -5 rather
    // than exactly at it.
    if (ySpeed < -5.0f) {
      ySpeed = -5.0f;
    }
    ySpeed -= gravity * (60f * Time.deltaTime);
    // Fading only starts once ySpeed reaches zero or less, after the text has passed the top of
    // its arc.
    if (ySpeed > 0)
      return;

    Color c = GetComponent<Text>().color;
    c.a -= alphaModifier * (60f * Time.deltaTime);
    GetComponent<Text>().color = c;

    if (c.a <= 0) {
      Destroy(gameObject);
    }
  }
}
