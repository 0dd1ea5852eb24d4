/*
 * Moves an object 550 units down on Start, holds it, plays the "Lost" animation, then raises it
 * and destroys it. Normal uses a 3 s quint ease; Fake uses a 0.5 s back ease. Timings come from
 * mTotalTime since Start, and the iTween callback OnFinishMove moves the state on once each tween
 * ends.
 */
using UnityEngine;

public class Sacrifice : MonoBehaviour {

	private enum State {
		Down,
		Stay,
		Lost,
		Up
	}

	private enum Type {
		Normal,
		Fake,
	}

	[SerializeField]
	private Type _Type;

	private State mCurrentState;

	private float mTotalTime;
	private Vector3 mStartPosition;
	private Vector3 mTargetPosition;
	private float mStartTime;


	// Use this for initialization
	void Start () {
		// Stays in Down until the drop tween reports completion through OnFinishMove.
		mCurrentState = State.Down;
		mStartTime = Time.timeSinceLevelLoad;
		int range = -550;
		var easetype = iTween.EaseType.easeInOutCubic;
		float time = 1.0f;
		switch (_Type) {
		case Type.Normal:
			easetype = iTween.EaseType.easeOutQuint;
			time = 3.0f;
			break;
		case Type.Fake:
			easetype = iTween.EaseType.easeOutBack;
			time = 0.5f;
			break;
		}
		iTween.MoveBy (this.gameObject, iTween.Hash ("y",range,
		                                             "time",time,
		                                             "easeType",easetype,
		                                             "oncomplete","OnFinishMove",
		                                             "oncompletetarget",this.gameObject));
	}
	
	// Update is called once per frame
	void Update () {
		mTotalTime += Time.deltaTime;

		switch (mCurrentState) {
		case State.Down:
			break;
		case State.Stay:
			// The 5 s is measured from Start, not from entering Stay. A Normal drop (3 s)
			// therefore stays about 2 s, and a Fake drop (0.5 s) about 4.5 s.
			if(5.0f < mTotalTime) {
				mCurrentState = State.Lost;
				GetComponent<Animator> ().Play ("Lost");
			}
			break;
		case State.Lost:
			// Rises one second after Lost begins, mirroring the drop with the matching ease-in
			// curve.
			if (6.0f < mTotalTime) {
				int range = 550;
				var easetype = iTween.EaseType.easeInOutCubic;
				float time = 1.0f;
				switch (_Type) {
				case Type.Normal:
					easetype = iTween.EaseType.easeInQuint;
					time = 3.0f;
					break;
				case Type.Fake:
					easetype = iTween.EaseType.easeInBack;
					time = 0.5f;
					break;
				}
				iTween.MoveBy (this.gameObject, iTween.Hash ("y", range,
				                                            "time",time,
				                                            "easeType", easetype,
				                                            "oncomplete","OnFinishMove",
				                                            "oncompletetarget", this.gameObject));
				// Without leaving Lost here, this branch would start a new MoveBy every frame once
				// past 6 s.
				mCurrentState = State.Up;
			}
			break;
		case State.Up:
			break;
		}
	}

	/// <summary>
	/// Down→Stay ends the drop. Up means the rise finished, so the object is removed.
	/// </summary>
	void OnFinishMove () {
		switch (mCurrentState) {
		case State.Down:
			mCurrentState = State.Stay;
			break;
		case State.Up:
			Destroy (this.gameObject);
			break;
		}
	}

	void move () {
		// Progress is level time since Start over 3 s. Vector3.Lerp clamps values above 1 to the
		// target.
		float timeSinceStart = Time.timeSinceLevelLoad - mStartTime;
		float moveProgress = timeSinceStart / 3.0f;
		transform.position = Vector3.Lerp (mStartPosition, mTargetPosition, moveProgress);
	}
}
