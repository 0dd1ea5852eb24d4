/*
 * Shows a splash for three seconds of frame time, then loads the "Main" scene. The SoundInfo state
 * pauses that countdown. ShowSplash hides the sound panel and restarts counting, and quitting ends
 * the analytics session.
 */
using UnityEngine;
using UnityEngine.UI;


public class Splash: BaseMonoBehaviour {

	enum State {
		SoundInfo,
		Splash,
	}

	private float mTotalTime;
	private AudioSource mAudioSource;

	[SerializeField] private CGoogleAnalytics ga;
	[SerializeField] private GameObject mPanelSound;

	private State CurrentState;

	public override void OnApplicationPause(bool pause)
	{
		base.OnApplicationPause(pause);
	}
	public override void Start () {
		base.Start ();
		mAudioSource = GetComponent<AudioSource> ();
		CurrentState = State.Splash;
	}
	
	// Update is called once per frame
	void Update () {
		switch (CurrentState) {
		case State.SoundInfo:
			break;

		case State.Splash:
			// mTotalTime is not reset in ShowSplash, so any time already counted carries over.
			mTotalTime += Time.deltaTime;
			if (3.0f < mTotalTime) {
				Application.LoadLevel ("Main");
			}
			break;
		}
	}

	public void ShowSplash () {
		mPanelSound.SetActive (false);
		gameObject.SetActive (true);
		CurrentState = State.Splash;
	}

	public void playClic () {
	}

	void OnApplicationQuit () {
		ga.analytics.TrackSession(false);
	}
}
