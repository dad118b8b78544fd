/*
 * Damage number on a TextMesh that flies up with a random drift, then falls, fades and destroys
 * itself once fully transparent. Fall speed is capped near decreaseAmount (-1), and alpha drops by
 * 0.025 per 60 fps frame, so fading takes about 40 frames.
 */
using UnityEngine;

using System;


public class DamageTF : MonoBehaviour {
  float xSpeed;
  float ySpeed;
  float gravity = 0.98f;
  float alphaModifier = 0.025f;
  float decreaseAmount = -1;

  void Start () {
    GetComponent<MeshRenderer>().sortingLayerName = "UI";

    xSpeed = UnityEngine.Random.Range(-1.0f, 1.0f);
    ySpeed = UnityEngine.Random.Range(10.0f, 15.0f);
  }

  public void SetText (string text) {
    GetComponent<TextMesh>().text = text;
  }

  void Update () {
    transform.position = new Vector2(transform.position.x + (xSpeed * (60f * Time.deltaTime)), transform.position.y + (ySpeed * (60f * Time.deltaTime)));
    
    if (ySpeed < decreaseAmount) {
      ySpeed = decreaseAmount;
    }
    ySpeed -= gravity * (60f * Time.deltaTime);
    // Fading waits until the number has stopped rising.
    if (ySpeed > 0)
      return;

    Color c = GetComponent<TextMesh>().color;
    c.a -= alphaModifier * (60f * Time.deltaTime);
    GetComponent<TextMesh>().color = c;

    if (c.a <= 0) {
      Destroy(gameObject);
    }
  }
}
