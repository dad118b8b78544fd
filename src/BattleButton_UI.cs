/*
 * A battle button that advances the wave when clicked and hides itself with a scale tween. OnClick
 * sets buttonClicked; HideButton shrinks the button quickly to zero. TweenDone is registered as
 * the tween's completion callback and only acts after a click: it deactivates the object, resumes
 * the game and clears the flag. Reset reactivates the button and tweens it back to full size, and
 * Update copies the tweened scale onto the button every frame.
 */
using UnityEngine;

using UnityEngine.UI;




public class BattleButton_UI : MonoBehaviour {

  public Gameplay gameplay;

  Button btn_Battle;
  TweenImage btn_Battle_Tween;

  public bool buttonClicked;

  void Start () {
    btn_Battle = transform.FindChild("Button").GetComponent<Button>();
    btn_Battle.onClick.AddListener(OnClick);
    btn_Battle_Tween = btn_Battle.GetComponent<TweenImage>();

    btn_Battle_Tween.Setup(btn_Battle.transform.position, Color.white, Vector3.one);
    btn_Battle_Tween.OnTweenDone = TweenDone;
  }

  void TweenDone () {
    if (buttonClicked) {
      gameObject.SetActive(false);
      gameplay.ResumeGame();
      buttonClicked = false;
    }
  }

  public void Reset () {
    gameObject.SetActive(true);
    btn_Battle_Tween.scaleTweenSpeed = 0.15f;
    btn_Battle_Tween.targetScale = Vector3.one;
  }

  void OnClick () {
    gameplay.waveHandler.ProgressWave();
    buttonClicked = true;
  }

  void ShowButton () {}

  public void HideButton () {
    btn_Battle_Tween.scaleTweenSpeed = 5;
    btn_Battle_Tween.targetScale = Vector3.zero;
  }

  void Update () {
    btn_Battle.transform.localScale = btn_Battle_Tween.ReturnScale();
  }
}
