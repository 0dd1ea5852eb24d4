using UnityEngine.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FeedbackUIController : MonoBehaviour
{
	[SerializeField]
	private Button _ButtonPositive;
	[SerializeField]
	private Button _ButtonNegative;
	[SerializeField]
	private Button _ButtonLater;

	private bool _isShow;

	[SerializeField]
	private string _urlAndroid = "https://feedback.example/form";
	[SerializeField]
	private string _urlIOS = "https://feedback.example/form";


	void Start ()
	{
		// The positive button opens _urlIOS on iOS and _urlAndroid elsewhere.
		_ButtonPositive.onClick.AddListener (
			() => {
				MainData.ReviewState = 1;
#if UNITY_IOS
				Application.OpenURL(_urlIOS);
#else
				Application.OpenURL(_urlAndroid);
#endif
			});

		_ButtonNegative.onClick.AddListener (
			() => {
				MainData.ReviewState = 0;
				Hide();
			});

		// "Later" leaves ReviewState at -1, so Show can display the form again in a later scene,
		// though _isShow blocks it on this instance.
		_ButtonLater.onClick.AddListener (
			() => {
				Hide();
			});

	}


	void Update ()
	{
	}


	public void Show()
	{
		// Show only activates the object once per instance and only while ReviewState is still
		// unanswered (-1).
		if (!_isShow) {
			if (MainData.ReviewState == -1) {
				_isShow = true;
				gameObject.SetActive (true);
			}
		}
	}


	/// <summary>
	/// Has no body: the panel is not deactivated and _isShow stays true.
	/// </summary>
	public void Hide()
	{
	}
}
