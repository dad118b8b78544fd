/*
 * Base class for a screen. It holds the Gameplay reference, the screen's HUD button, its music
 * source and an OnClick callback that carries a screen id. ToggleScreen shows or hides the
 * screen's object and moves the selection on its HUD button. StartClass must run before
 * ToggleScreen because it sets screenGameObject; it also pauses the screen's music.
 */
using UnityEngine;



public class ScreenUI : MonoBehaviour {
  [HideInInspector]
  public GameObject screenGameObject;
  [HideInInspector]
  public Gameplay gameplay;

  public delegate void Callback (string screenID);
  public Callback OnClick;

  public HUD_Btn screenButton;

  [HideInInspector]
  public bool screenActive;

  public AudioUnit_Music musicSource;

  public virtual void AwakeClass (Gameplay gameplay) {
    this.gameplay = gameplay;
  }

  public virtual void StartClass () {
    screenGameObject = gameObject;
    PauseSound();
  }

  void Update () {}

  public void Reset () {
    screenButton.EnableButton();
  }

	public virtual void SelectScreen () {
	}

  public virtual void ToggleScreen (bool isActive) {
    screenActive = isActive;
    screenGameObject.SetActive(isActive);

    // Deselecting first and selecting only when shown keeps the button's state in step with
    // isActive.
    screenButton.Deselect();
    if (isActive)
      screenButton.Select();
  }

  public virtual void UnPauseSound () {
    musicSource.UnPauseSound();
  }

  public virtual void PauseSound () {
    musicSource.PauseSound();
  }
}
