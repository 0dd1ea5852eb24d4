/*
 * Moves a particle object around the screen with a small state machine. In the idle states Update
 * counts up to three seconds and then picks a random target. In Move and InFrame it interpolates
 * toward that target, and on arrival it switches to Stay and re-checks whether the object sits in
 * an edge band. setTarget records the start point, start time and duration that updateMove
 * interpolates with. FixedUpdate adds a small vertical sine bob through iTween, and the root
 * object is destroyed once its renderer is no longer visible.
 */
using UnityEngine;

public class Flare : MonoBehaviour {

    /// <summary>
    /// Through its case labels and default, Update treats None, Stay, Sacrifice and Deth as idle,
    /// Move and InFrame as moving, and OutFrame as frozen.
    /// </summary>
    public enum State
    {
        None,
        Stay,
        Move,
        OutFrame,
        InFrame,
        Sacrifice,
        Deth
    }

    [SerializeField]
    private GameObject mRootObject;
    
    /// <summary>
    /// Replaced by setTarget with distance × speed.
    /// </summary>
    private float       mMoveTime = 2.5f;
    private float       mTotalTime;
    private float       mStartTime;
    private float       mStayTime;
	private float		mDirectionTime;

    /// <summary>
    /// The alpha is 0 by default; setColor pushes this value to the child particle system's start
    /// colour.
    /// </summary>
    [SerializeField]
    private Color       mColor = new Color(1, 0, 0, 0);

    public  State       CurrentState;

    public Vector3      mStartPosition;
    public Vector3		mTargetPosition;

	public int ItemNo;

	private MainSystem main;

    void Start ()
    {
        CurrentState = State.None;
    }

    void Update ()
    {
		mTotalTime += Time.deltaTime;

        switch (CurrentState)
        {

            // Idle states count time; after more than 3 s the counter resets and a new random
            // target starts a move.
            case State.None:
            case State.Stay:
            default:
                mStayTime += Time.deltaTime;

                if (3 < mStayTime )
                {
                    mStayTime = 0;
                    setRandomTarget();
                }

                break;

            case State.Move:
            case State.InFrame:
                updateMove();

                // Vector3 == is an approximate comparison, and Lerp clamps its rate to 1, so the
                // position matches the target once the move time has passed.
                if (mRootObject.transform.position == mTargetPosition )
                {
                    CurrentState = State.Stay;

                    // Updates IsOutFrame for the spot where the move ended, which gates
                    // setOutFrameTarget.
                    checkOutFrame();
                }
                break;
            case State.OutFrame:
                break;
        }
    }

    /// <summary>
    /// Unity calls this when the renderer on this object is no longer seen by any camera; it
    /// destroys the whole root object, not just this component's object.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy(this.mRootObject.gameObject);
    }

    public void destroyObject()
    {
        Destroy(this.mRootObject.gameObject);
    }

    /// <summary>
    /// Marks the object as out-of-frame only inside thin edge bands: x in (−2.8, −2.5) or (2.5,
    /// 2.8), or y in (−4.3, −4.0) or (4.5, 4.8); for example, x = 2.6 gives true. The bands are
    /// tested in that order.
    /// </summary>
    public void checkOutFrame() 
    {
        float x = mRootObject.transform.position.x;
        float y = mRootObject.transform.position.y;
        
        if ( -2.8f < x && x < -2.5f )
        {
            IsOutFrame = true;
        }
        else if (2.5f < x && x < 2.8f)
        {
            IsOutFrame = true;
        }
        else if (-4.3f < y && y < -4.0f )
        {
            IsOutFrame = true;
        }
        else if (4.5f < y && y < 4.8f)
        {
            IsOutFrame = true;
        }
        else 
        {
            IsOutFrame = false;
        }

    }

	/// <summary>
	/// True only within 0.2 of the origin on both x and y, for example (0.1, −0.15).
	/// </summary>
	public bool IsSacrificeArea()
	{
		float x = mRootObject.transform.position.x;
		float y = mRootObject.transform.position.y;

		if ( -0.2f < x && x < 0.2f 
		    && -0.2f < y && y < 0.2f )
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Starts true, so setOutFrameTarget does nothing until checkOutFrame has found the object
    /// outside every edge band.
    /// </summary>
    private bool IsOutFrame = true;

    public void setTarget(Vector3 target)
    {

        // Uses 2.5 seconds per unit of distance.
        setTarget(target, 2.5f);
    }

    /// <summary>
    /// speed is seconds per unit: a distance of 2 with speed 2.5 gives a 5 s move. The start point
    /// is this component's transform, while updateMove moves mRootObject. A Sacrifice state is
    /// kept, so Update handles it in its idle branch rather than moving it.
    /// </summary>
    public void setTarget(Vector3 target, float speed)
    {
        Vector3 source = this.transform.position;

        float sub       = Vector3.Distance(target, source);

        //現在位置を開始地点として保存
        if (CurrentState != Flare.State.Sacrifice)
        {
            CurrentState = State.Move;
        }

        mTargetPosition  = target;
        mStartPosition   = source;

        //現在の時刻を記録
        mStartTime = Time.timeSinceLevelLoad;

        mMoveTime = sub * speed;
    }

    public void setRandomTarget()
    {
        // The float Random.Range includes both ends; the root's z is kept so the object stays on
        // its plane.
        float x = Random.Range(-2.8f, 2.8f);
        float y = Random.Range(-4.15f, 4.8f);

	Vector3 target = new Vector3( x, y, mRootObject.transform.position.z );
	setTarget(target);
    }

    public void setOutFrameTarget()
    {
        if (IsOutFrame)
        {
            return;
        }

        float x=0;
                float y=0;

                // The integer Random.Range excludes its maximum, so the block is 0–3: left, top,
                // right or bottom band, each reaching slightly past the checkOutFrame bands.
                int block = UnityEngine.Random.Range( 0, 4);

        switch( block)
        {
        default:                
        case 0:
                    x = Random.Range( -3.0f, -2.5f );
					y = Random.Range(-4.15f, 4.8f);
                    break;

                case 1:
                    x = Random.Range(-2.8f, 2.8f);
                    y = Random.Range(4.5f, 5.0f);
                    break;

                case 2:
                    x = Random.Range( 2.5f, 3.0f );
					y = Random.Range(-4.15f, 4.8f);
                    break;

                case 3:
                    x = Random.Range(-2.8f, 2.8f);
                    y = Random.Range(-4.5f, -4.0f);
                    break;
        }

	Vector3 target = new Vector3( x, y, mRootObject.transform.position.z );
	setTarget(target);
    }

    /// <summary>
    /// The rate grows from 0 at setTarget to 1 after mMoveTime seconds; Lerp clamps anything above
    /// 1, so the object stops at the target.
    /// </summary>
    private void updateMove() 
    {
        //現在の時間から開始時間を引いて、移動に使った時間を計算
        float nowSeconds = (Time.timeSinceLevelLoad - mStartTime);
        //経過時間と移動割かる時間を比率計算
        float rate       = nowSeconds / mMoveTime;

        //现在位置の更新
        mRootObject.transform.position = Vector3.Lerp(mStartPosition, mTargetPosition, rate);
    }

    /// <summary>
    /// Shifts the root's local position by the given x and y and leaves z unchanged.
    /// </summary>
    public void movePosition( float x, float y )
    {
        Vector3 pos =  this.mRootObject.transform.localPosition;
        pos.x += x;
        pos.y += y;
        this.mRootObject.transform.localPosition = pos;
    }

    public void setColor( int r, int g, int b, int a  )
    {
        // Converts 0–255 components: (255, 128, 0, 255) becomes about (1, 0.502, 0, 1).
        mColor = new Color( r/255.0f, g/255.0f, b/255.0f, a/255.0f );
        setColor( mColor );
    }

    public void setColor( Color color )
    {
        mColor = color;
        this.mRootObject.GetComponentInChildren<ParticleSystem>().startColor = color;
    }

    private float amplitude = 0.01f;
    private int frameCnt = 0; 
    void FixedUpdate() {
        frameCnt++;
        // 10000 is a multiple of the 200-frame cycle, so wrapping the counter keeps the bob's
        // phase continuous.
        if (10000 <= frameCnt) { 
            frameCnt = 0;
        }

        // 2回に1回くらい呼んでよい時点の想定
        if (frameCnt % 2 == 0) {
            var cycle = 200;
            var frame = Mathf.Sin (2.0f * Mathf.PI * (frameCnt % cycle) / (cycle - 1));
            iTween.MoveAdd (mRootObject.gameObject, new Vector3 (0, amplitude * frame, 0), 0.0f);                
        }
    }
}
