using UnityEngine;
using System.Collections;

/// <summary>
/// Scene singleton for the BGM: Play(name) loops the clip of that name from its own clip list, Stop() fades it
/// out over a second and StopImmediately() cuts it. It plays through an AudioSource of its own, so the scene's sound effects
/// never stop the BGM.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance { get; private set; }

	[SerializeField]
	private AudioClip[] _clips;

	private AudioSource _audioSource;

	void Awake () {
		Instance = this;
		_audioSource = gameObject.AddComponent<AudioSource> ();
	}

	public void Play (string name) {
		StopAllCoroutines ();
		_audioSource.clip = System.Array.Find (_clips, clip => clip.name == name);
		_audioSource.loop = true;
		_audioSource.volume = 1.0f;
		_audioSource.Play ();
	}

	public void Stop () {
		if (_audioSource.isPlaying) {
			StartCoroutine (FadeOut ());
		}
	}

	public void StopImmediately () {
		StopAllCoroutines ();
		_audioSource.Stop ();
	}

	private IEnumerator FadeOut () {
		while (0f < _audioSource.volume) {
			_audioSource.volume -= Time.deltaTime;
			yield return null;
		}
		_audioSource.Stop ();
	}
}
