/*
 * Loads the game_screen scene asynchronously, stretching the loading bar's x scale with progress
 * and printing it as a percentage, e.g. 0.45 gives "Loading 45%", then destroys its own object
 * when the load is done.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour {
    private AsyncOperation async = null;
    public GameObject loading_bar;
    public Text loading_bar_tf;

    void Start() {
        async = SceneManager.LoadSceneAsync("game_screen");
    }

    void Update() {
        if (async != null) {
            loading_bar.transform.localScale = new Vector3(async.progress, 1, 1);
            loading_bar_tf.text = "Loading " + (async.progress * 100f).ToString("0") + "%";
            Debug.Log(async.progress);
            if (async.isDone) {
                Destroy(this.gameObject);
            }
        }
    }
}
