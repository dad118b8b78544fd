/*
 * Wraps a UI button with selected and unselected sprites, an enabled or disabled look and a
 * pulsing notification icon. StartClass must run first: it stores the click callback, finds the
 * Button and icon children and hooks the icon's tween-done event. While isShown is set, Update
 * copies the icon's tweened scale each frame, and every finished tween flips the target between 1
 * and 1.25, so the icon pulses.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Btn : MonoBehaviour {

    public delegate void Callback();
    private Callback OnClick;

    private Button btn;
    private TweenImage icon;

    public Sprite unselected_texture;
    public Sprite selected_texture;

    private Vector3 returnScale = new Vector3(1f, 1f, 1f);
    private Vector3 maxScale = new Vector3(1.25f, 1.25f, 1.25f);

    public bool isShown;

    public void StartClass(Callback OnClick) {
        this.OnClick = OnClick;

        btn = transform.FindChild("Button").GetComponent<Button>();

        icon = transform.FindChild("icons").transform.FindChild("mask").FindChild("icon").GetComponent<TweenImage>();
        icon.OnTweenDone = UpdateNotificationTween;

        btn.onClick.AddListener(ClickBtn);
    }
	
    void ClickBtn() {
        OnClick();
    }

    public void Select() {
        isShown = true;
        // isShown is set before HideNotification so that its UpdateNotification call writes the
        // reset scale to the icon before the flag clears.
        btn.GetComponent<Image>().sprite = selected_texture;
        HideNotification();
    }

    public void Deselect() {
        btn.GetComponent<Image>().sprite = unselected_texture;
    }
    
    public void EnableButton() {
        Deselect();
        btn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        btn.interactable = true;
    }

    public void DisableButton() {
        Deselect();
        // A disabled button is tinted to 75% grey and can't be clicked.
        btn.GetComponent<Image>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
        btn.interactable = false;
    }

    void Update() {
        UpdateNotification();
    }

    public void ShowNotification() {
        if (isShown == false) {
            icon.targetScale = maxScale;
            isShown = true;
        }
    }

    public void UpdateNotification() {
        if (isShown == true) {
            icon.transform.localScale = icon.ReturnScale();
        }
    }

    void UpdateNotificationTween() {
        if (icon.targetScale == maxScale) {
            icon.targetScale = returnScale;
        }
        else {
            icon.targetScale = maxScale;
        }
    }

    public void HideNotification() {
        icon.currentScale = returnScale;
        UpdateNotification();
        isShown = false;
    }
}
