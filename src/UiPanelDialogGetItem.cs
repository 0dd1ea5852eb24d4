using UnityEngine;

/// <summary>
/// Item-found dialog; callers fill the text and image through the properties.
/// </summary>
public class UiPanelDialogGetItem : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Button _ButtonClose;

	[SerializeField]
	private UnityEngine.UI.Text _TextMessage;

	[SerializeField]
	private UnityEngine.UI.Image _ImageItem;
	
	public UnityEngine.UI.Text TextMessage {
		get { return _TextMessage; }
	}

	public UnityEngine.UI.Image ImageItem {
		get { return _ImageItem; }
		set { _ImageItem = value; }
	}
	
	// Use this for initialization
	void Start () {
		_ButtonClose.onClick.AddListener (CloseDialog);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// ダイアログ非表示
	/// </summary>
	public void CloseDialog () {
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// ダイアログを開く
	/// </summary>
	public void OpenDialog () {
		this.gameObject.SetActive (true);
	}
}
