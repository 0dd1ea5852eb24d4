/*
 * Hint dialog that reveals one hint line per recorded share, up to four. It offers a share only
 * while fewer than four are recorded and the current time is past MainData.DatetimeLastShare. The
 * share flow matches the wrong-answer dialog: a stored random image number picks the message, the
 * composer result goes out through MainSystem.OnFinishShare, and DONE or CANCELLED closes the
 * dialog.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class UiPanelDialogHint : MonoBehaviour {

	[SerializeField]
	private GameObject[] _ObjectHints;

	[SerializeField]
	private UnityEngine.UI.Button _ButtonShare;
	[SerializeField]
	private UnityEngine.UI.Button _ButtonClose;

	[SerializeField]
	private	UnityEngine.UI.Text _TextMessage;

	/// <summary>
	/// Four lines indexed by share count, so _ObjectHints needs at least four entries.
	/// </summary>
	private string[] _strHint = { "ガゾウハアルバシヨヲシメシテイル",
								  "コタエハジツザイスルケンゾウブツ",
								  "キヨゾウトハオオキナモニユメント",
	                              "シェアニモヒントガカクサレテイル" };

	void Start () {
		_ButtonShare.onClick.AddListener(() => {
			// ヒント画像が設定されていない場合それを生成
			if (MainData.ShareImageNo == 0) {
				// Gives 1, 2 or 3 and is kept, so the share image stays the same across shares.
				MainData.ShareImageNo = Random.Range(1, 4);
			}
			// シェアのメッセージを変更する
			string shareMsg = string.Empty;
			switch (MainData.ShareImageNo) {
			// Any other stored number uses the first message.
			default:
			case 1:
				shareMsg = "††闇の世界からのツブヤキ†† 画像をタップして謎の真相を見極めよ [iOS] https://short.example/ios [And] https://short.example/android https://images.example/hint1";
				break;
			case 2:
				shareMsg = "††闇の世界からのツブヤキ†† 画像をタップして謎の真相を見極めよ [iOS] https://short.example/ios [And] https://short.example/android https://images.example/hint2";
				break;
			case 3:
				shareMsg = "††闇の世界からのツブヤキ†† 画像をタップして謎の真相を見極めよ [iOS] https://short.example/ios [And] https://short.example/android https://images.example/hint3";
				break;
			}
			// twitter sns サービスを開始
			NPBinding.Twitter.ShowTweetComposerWithMessage (shareMsg, (eTwitterComposerResult _result) => {
				// Event を発行
				MainSystem.OnFinishShare.Invoke(_result);
				// シェアを終了したとき
				switch (_result) {
				// Other composer results leave the dialog open.
				case eTwitterComposerResult.CANCELLED:
					// ダイアログを閉じる
					this.gameObject.SetActive(false);
					break;
				case eTwitterComposerResult.DONE:
					// シェアを開始したとき
					MainField.OnStartShareDash.Invoke(); // Twitterからゲームに戻ったときの処理を呼ぶ
					// ダイアログを閉じる
					this.gameObject.SetActive(false);
					break;
				}
			});
		});

		_ButtonClose.onClick.AddListener (CloseDialog);

		reflesh ();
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
		reflesh ();
	}

    /// <summary>
    /// 更新
    /// </summary>
	public void reflesh () {
		int shareNum = MainData.ShareNum;
		// Clamping to 4 keeps the indexes inside _strHint's four entries.
		if (4 < shareNum) {
			shareNum = 4;
		}
        // Hint objects beyond shareNum keep whatever text they already show.
        for (int i = 0; i < shareNum; i++) {
			_ObjectHints[i].GetComponentInChildren<UnityEngine.UI.Text>().text = _strHint[i];
		}

		if (shareNum < 4) {
			// Before DatetimeLastShare passes, the button is hidden and a limit notice shows
			// instead.
			if (MainData.DatetimeLastShare < System.DateTime.Now) {
				_ButtonShare.gameObject.SetActive (true);
				_TextMessage.text = "※シェアをするとヒントを見ることが出来ます。";
			} else {
				_ButtonShare.gameObject.SetActive (false);
				_TextMessage.text = "※シェアは1日1回までです。";
			}

		} else {
			_ButtonShare.gameObject.SetActive (false);
			_TextMessage.text = string.Empty;
		}
	}
}
