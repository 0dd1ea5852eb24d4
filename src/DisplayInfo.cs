using UnityEngine;

/// <summary>
/// Screen information for the click field, whose positions are counted in screen pixels around the centre.
/// </summary>
public static class DisplayInfo {

	/// <summary>
	/// The screen size in pixels.
	/// </summary>
	public static Vector2 Screen {
		get { return new Vector2 (UnityEngine.Screen.width, UnityEngine.Screen.height); }
	}
}
