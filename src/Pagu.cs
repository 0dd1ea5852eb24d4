/*
 * Drives a wandering character that tweens with iTween between random screen positions. It idles
 * for three seconds, then starts a chain: each finished move calls moveComplete, which picks the
 * next target based on the current state. In the Sacrifice state the targets come from the small
 * centre box instead. destroyObject clears MainSystem.IsPaguTouch, plays the death animation and
 * spawns soul effects. One second later Update sets the flag again and destroys the object.
 * Leaving every camera's view also destroys it.
 */
using UnityEngine;
using System.Collections;

public class Pagu : MonoBehaviour {
		
	public enum State {
		None,
		Stay,
		Move,
		Sacrifice,
		Deth,
	}

	MainSystem main;

	[SerializeField]
	private GameObject _ObjectSoul;
	private float mTotalTime;
	private float mDethTime;
	private float mStayTime;

	public State CurrentState;
	public Vector3 mTargetPosition;
	private Animator mAnimator;
	private int frameCnt;

	// Use this for initialization
	void Start () {
		main = GameObject.Find ("GameManager").GetComponent<MainSystem>();
		mAnimator = GetComponent<Animator> ();
		CurrentState = State.None;
	}
	
	// Update is called once per frame
	void Update () {
		
		mTotalTime += Time.deltaTime;

		switch (CurrentState) {
		// None, Stay and any other value share the idle timer; setRandomTarget switches the state
		// to Move, which ends idling.
		case State.None:
		case State.Stay:
		default:
			mStayTime += Time.deltaTime;
			
			if (3.0f < mStayTime) {
				mStayTime = 0;
				setRandomTarget();
			}
			break;
	
		case State.Sacrifice:
			break;

		case State.Move:
			break;

		case State.Deth:
			mDethTime += Time.deltaTime;
			// mDethTime only grows in this state, so the flag is set about one second after
			// destroyObject.
			if (1.0f < mDethTime) {
				MainSystem.IsPaguTouch = true;
				Destroy(this.gameObject);
			}
			break;
		}
	}

	void OnBecameInvisible () {
		Destroy (this.gameObject);
	}

	public void destroyObject () {
		MainSystem.IsPaguTouch = false;
		if (null != mAnimator) {
			// Stopping the running tween keeps moveComplete from firing and chaining a new target
			// while dying.
			iTween.Stop(this.gameObject);
			mAnimator.Play ("Deth");
		}
		CurrentState = State.Deth;
		// Ten souls spawn 80 units above, one every 0.02 s, so they all appear within about 0.2 s.
		// Each lives 0.5 s without its Rigidbody2D.
		StartCoroutine (CreateSoul (10));
	}

	IEnumerator CreateSoul (int num) {
		for (int i = 0; i < num; i++) {
			GameObject _object = Instantiate (_ObjectSoul,transform.position+new Vector3(0,80,0), Quaternion.identity) as GameObject;
			Destroy (_object.GetComponent<Rigidbody2D>());
			Destroy (_object,0.5f);
			yield return new WaitForSeconds(0.02f);
		}
	}

	public bool IsSacrificeArea () {
		float x = transform.position.x;
		float y = transform.position.y;
		// True only strictly inside a 0.4-wide square around the origin.
		if (-0.2f < x && x < 0.2f) {
			if (-0.2f < y && y < 0.2f) {
				return true;
			}
		}
		return false;
	}

	public void setTarget (Vector3 target) {
		// Speed is seconds per unit of distance: 200 units at 0.05 gives a 10 s tween.
		setTarget (target,0.05f);
	}
	public void setTarget (Vector3 target,float speed) {
		float dist = Vector3.Distance (target, transform.position);

		// A target to the left keeps rotation 0; otherwise a 180° Y turn mirrors the sprite.
		if (target.x - transform.position.x < 0) {
			transform.eulerAngles = new Vector3(0,0,0);
		} else {
			transform.eulerAngles = new Vector3(0,180,0);
		}

		// Keeping Sacrifice makes moveComplete continue choosing sacrifice targets.
		if (CurrentState != State.Sacrifice) {
			CurrentState = State.Move;
		}
		mTargetPosition = target;
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", target,
		                                             "time", dist * speed,
		                                             "easeType", iTween.EaseType.easeInOutCubic,
		                                             "oncomplete", "moveComplete",
		                                             "oncompletetarget", this.gameObject));
	}

	void moveComplete () {
		switch (CurrentState) {
		case State.Sacrifice:
			setSacrificeTarget();
			break;
		case State.Move:
			setRandomTarget ();
			break;
		}
	}

	public void setSacrificeTarget() {
		// Integer arguments give whole numbers from -50 to 49, and speed 0.005 makes these short
		// hops.
		float x = Random.Range (-50, 50);
		float y = Random.Range (-50, 50);
		Vector3 target = new Vector3 (x, y, transform.position.z);
		setTarget (target, 0.005f);
	}

	public void setRandomTarget() {
		int width = (int)DisplayInfo.Screen.x / 2;
		int height = (int)DisplayInfo.Screen.y / 2;
		// With Screen.x 640, width is 320 and x ranges over -240 to 239; the asymmetric y margins
		// keep more room at the bottom.
		float x = Random.Range (-width + 80, width - 80);
		float y = Random.Range (-height + 110, height - 100);
		
		Vector3 target = new Vector3 (x, y, transform.position.z);
		setTarget (target);
	}
}
