using UnityEngine;

/// <summary>
/// A review prompt shown only while ReviewState is -1; choosing positive or negative stores a value
/// other than -1.
/// </summary>
public class ReviewUIController : MonoBehaviour {

    [SerializeField]
    private UnityEngine.UI.Button _ButtonPositive;
    [SerializeField]
    private UnityEngine.UI.Button _ButtonNegative;
    [SerializeField]
    private UnityEngine.UI.Button _ButtonLater;

    private bool _isShow;

    [SerializeField]
    private string _urlAndroid = "https://play.google.com/store/apps/details?id=com.example.darkworld&hl=ja";
    [SerializeField]
    private string _urlIOS = "itms-apps://itunes.apple.com/app/id0000000000";
    
    void Start () {
        _ButtonPositive.onClick.AddListener(() => {
            // 状態を保存する
            MainData.ReviewState = 1;

            // ストアのURLに遷移する
#if UNITY_IOS
            Application.OpenURL(_urlIOS);
#else
            Application.OpenURL(_urlAndroid);
#endif
        });
        _ButtonNegative.onClick.AddListener(() => {
            // 状態を保存する
            MainData.ReviewState = 0;
            // ダイアログを閉じる
            Hide();
        });
        // "Later" only hides the dialog, leaving ReviewState unchanged so it can be shown again.
        _ButtonLater.onClick.AddListener(() => {
            // ダイアログを閉じる
            Hide();
        });
    }

    void Update () {
	
	}

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    public void Show () {

        // _isShow is never reset, so the dialog opens at most once per instance.
        if (_isShow == false)
        {
            // Show前の状態を確認
            if (MainData.ReviewState == -1)
            {
                _isShow = true;
                this.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ダイアログ非表示
    /// </summary>
    public void Hide () {
        this.gameObject.SetActive(false);
    }
}
