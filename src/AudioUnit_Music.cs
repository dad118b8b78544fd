using UnityEngine;

/// <summary>
/// A screen's music. It follows the mute state (M key) while it is meant to play.
/// </summary>
public class AudioUnit_Music : MonoBehaviour {
	public AudioSource source;

	bool isPlaying;
	bool isMuted;

	public void PauseSound() {
		isPlaying = false;
		source.Pause();
	}

	public void UnPauseSound() {
		isPlaying = true;
		if (!GameplayStats.soundMuted)
			source.UnPause();
	}

	void Update() {
		if (isMuted == GameplayStats.soundMuted)
			return;

		isMuted = GameplayStats.soundMuted;
		if (isPlaying) {
			if (isMuted)
				source.Pause();
			else
				source.UnPause();
		}
	}
}
