/*
 * Wires a confirm button and a cancel button to callbacks passed to SetupClass. Either button runs
 * its callback and then destroys the panel's GameObject, and the cancel callback is optional.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationPanel : MonoBehaviour {
	#region VARIABLES

	public Button confirm_btn;
	public Button cancel_btn;
	public Text amount_tf;
	public Text desc_tf;
	public Callback ConfirmCallback;
	public Callback CancelCallback;

	public delegate void Callback();

	#endregion

	public void SetupClass(Callback onConf, Callback onCanc = null){
		confirm_btn.onClick.AddListener(onConfirm);
		cancel_btn.onClick.AddListener(onCancel);
		this.ConfirmCallback = onConf;
		this.CancelCallback = onCanc;

		Debug.Log ("SETUP CLASS");
	}

	void onConfirm(){
		// Invoked without a null check, so SetupClass needs a non-null onConf.
		this.ConfirmCallback();
		DestroyThis();
	}

	public void DestroyThis() {
		Destroy(gameObject);
	}

	void onCancel(){
		if(this.CancelCallback != null){
			this.CancelCallback();
		}

		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
