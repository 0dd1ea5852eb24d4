/*
 * On Start, tweens its own position to y = −400 with easeOutCubic over one second, while ValueTo
 * fades the sprite from alpha 1 to 0 over the same second by calling SetAlpha on each update;
 * SetAlpha also resets the tint to white.
 */
using UnityEngine;

public class Foot : MonoBehaviour {

	private SpriteRenderer sprite;

	public float Speed =10f;

	void Start ()
	{
		sprite = GetComponent<SpriteRenderer> ();

		Vector3 tg_position = this.transform.position;
		tg_position.y = -400;
		iTween.MoveTo( this.gameObject, iTween.Hash(
			"position", tg_position, 
			"time", 1f,
			"easeType", iTween.EaseType.easeOutCubic ));
		    
		iTween.ValueTo( this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "onupdate", "SetAlpha" ));

	}

	void Update ()
	{

	}

	void SetAlpha( float alpha)
	{
		sprite.color = new Color (1f, 1f, 1f, alpha);

	}

}
