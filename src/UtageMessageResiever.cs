using UnityEngine;

/// <summary>
/// The component on GameManager that scenarios send their messages to.
/// </summary>
public class UtageMessageResiever : MonoBehaviour {

	/// <summary>
	/// The black-out cover a scenario raises; hidden again when a replay returns to Stories.
	/// </summary>
	public GameObject ObjectBlackOut;
}
