/*
 * Grid tile that brightens its empty-tile sprite while the mouse is over it and reports clicks.
 * Mouse enter and exit set mouseOver, Update eases the alpha toward 1 or back to 0.5, and
 * OnMouseUp passes the tile to the OnClick callback that its owner assigns.
 */
using UnityEngine;



public class PlacementTile : MonoBehaviour {
  GameObject normalImage;

  public Node gridNode;

  public delegate void Callback (PlacementTile tile);
  public Callback OnClick;

  float glowAlpha = 0.5f;
  float glowSpeed = 0.015f;
  float previousGlow;

  bool mouseOver;

  void Awake () {
    normalImage = transform.FindChild("Grid_Empty").gameObject;
  }

  void Update() {
    if (mouseOver) {
      glowAlpha = Utils_ValueTween.TweenValue(glowAlpha, 1f, glowSpeed);
    } else {
      glowAlpha = Utils_ValueTween.TweenValue(glowAlpha, 0.5f, glowSpeed);
    }

    // Writes to the SpriteRenderer only when the eased value has changed.
    if (previousGlow != glowAlpha) {
      SetGlowAlpha(glowAlpha);
      previousGlow = glowAlpha;
    }
  }

  void SetGlowAlpha (float amount=0f) {
    Color c = normalImage.GetComponent<SpriteRenderer>().color;
    c.a = amount;
    normalImage.GetComponent<SpriteRenderer>().color = c;
  }

  public void Reset () {
    // Sets the shown alpha and the eased value together; previousGlow is left as it was, so Update
    // rewrites the colour on the next frame if the two differ.
    SetGlowAlpha(0.5f);
    glowAlpha = 0.5f;
  }

  void OnMouseEnter () {
    mouseOver = true;
  }

  void OnMouseUp () {
    OnClick(this);
  }

  void OnMouseExit () {
    mouseOver = false;
  }
}
