using UnityEngine;

/// <summary>
/// Closes itself on click; visibility is just the GameObject's active flag.
/// </summary>
public class MessagePanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void onClick () {
		show (false);
	}
	
	public void show (bool flag) {
		gameObject.SetActive (flag);
	}
}
