/*
 * Wrong-answer dialog that offers a hint share while fewer than four shares are recorded. Sharing
 * fixes a random hint image number, builds the tweet text and opens the tweet composer. The result
 * goes out through MainSystem.OnFinishShare; DONE also fires MainField.OnStartShareDash.
 * OpenDialog reactivates the dialog and reruns reflesh so the button follows the current share
 * count.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class UiPanelDialogFaultAnswer : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Button _ButtonShare;
	[SerializeField]
	private UnityEngine.UI.Button _ButtonClose;

	[SerializeField]
	private UnityEngine.UI.Text _TextMessage;

	[SerializeField]
	private GameObject _PanelDialogHint;
	
	// Use this for initialization
	void Start () {
		_ButtonShare.onClick.AddListener(() => {
			// ヒント画像が設定されていない場合それを生成
			if (MainData.ShareImageNo == 0) {
				// Integer bounds give 1, 2 or 3. The value is stored, so later shares reuse the
				// same image.
				MainData.ShareImageNo = Random.Range(1, 4);
			}
			// シェアのメッセージを変更する
			string shareMsg = string.Empty;
			// Out-of-range stored values fall through to the first message.
			switch (MainData.ShareImageNo) {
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
					// Results other than CANCELLED and DONE leave the dialog open.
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
	/// 初期化、シェア回数によってメッセージ文言を変更
	/// </summary>
	private void reflesh()
    {
		// Counts 0 through 3 show the share button; 4 or more hide it and shorten the message.
		if (MainData.ShareNum < 4) {
			_ButtonShare.gameObject.SetActive(true);
			_TextMessage.text = "こたえが間違っています。\n\n※シェアをするとヒントを見ることが出来ます。";
		} else {
			_ButtonShare.gameObject.SetActive(false);
			_TextMessage.text = "　　こたえが間違っています。";
		}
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
}
