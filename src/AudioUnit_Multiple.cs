using UnityEngine;

/// <summary>
/// Plays short sounds on its AudioSource; several can overlap.
/// </summary>
public class AudioUnit_Multiple : MonoBehaviour {
	public void PlaySound(AudioClip clip) {
		if (GameplayStats.soundMuted)
			return;

		GetComponent<AudioSource>().PlayOneShot(clip);
	}
}
