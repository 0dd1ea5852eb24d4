/*
 * Each frame, scales this sprite so its width is a quarter of the orthographic camera's visible
 * world width, and logs the sizes involved.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	private float unitWidth;
	private float unitHeight;
	void Start () {
		var sr = GetComponent <SpriteRenderer> ();
		var sprite = sr.sprite;
		// bg.pngが何ピクセル/単位なのか
		var pixelsToUnits = sprite.pixelsPerUnit;
		// Spriteのサイズを単位で表すとどの程度なのか
		unitWidth = sprite.textureRect.width / pixelsToUnits;
		// Size in world units is pixels over pixels per unit: 512 px at 100 gives 5.12.
		unitHeight = sprite.textureRect.height / pixelsToUnits;
		
		Debug.Log (pixelsToUnits);
		Debug.Log("Unit:" + unitWidth + "," + unitHeight);
	}
	
	void Update () {

		// 高さと幅が何単位と等しいのかを計算する
		float width = Screen.width;
		float height = Screen.height;
		float worldHeight = Camera.main.orthographicSize * 2.0f;
		// With orthographicSize 5 on a 16:9 screen, height is 10 and width 17.78. A unitWidth of 2
		// then gives a scale of 17.78 / 4 / 2 ≈ 2.22.
		float worldWidth = worldHeight * Screen.width / Screen.height;
		// この背景の拡大率
		float scaleFactor = worldWidth / 4.0f / unitWidth;
		
		// スプライトの拡大率に適用する
		transform.localScale = new Vector3 (scaleFactor, scaleFactor, 0);
		
		Debug.Log("Unit:" + unitWidth + "," + unitHeight);
		Debug.Log ("Screen:"+ width+","+height);
		Debug.Log ("World:"+ worldWidth+","+worldHeight);
	}
}
