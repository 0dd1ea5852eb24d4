/*
 * Drives the main game screen as a single MonoBehaviour: it tracks which page is active, switches
 * pages from four navigation buttons, plays story scenarios through the Utage AdvEngine, runs the
 * tutorial panels, shows ads and dialogs, and advances the player's distance every frame. Much of
 * its state is static and shared with other classes, notably _currentPageMode and
 * _isShowScenarioWindow, the latter acting as a lock that disables navigation while a scenario,
 * tutorial or dialog is open. Start attaches handlers to the static delegates in
 * InitializeDelegate before raising OnChangePageMode, and Update then polls MainData each frame to
 * trigger tutorials, the next scenario and the last event. The last event runs as a chain of
 * LastEventState changes ending in ClearEvent, which plays the epilogue and rebirth scenarios and
 * resets progress for another playthrough.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

using Utage;
using UnityEngine.Purchasing;

public class MainSystem : BaseMonoBehaviour {

	//ページ用ステート
	public enum PageMode
	{
		/// <summary>
		/// The navigation buttons reach only Main, Click, Story and Item, and of these only Main
		/// and Click get per-frame work in Update.
		/// </summary>
		Main = 0,
		Click,
		Item,
		Story,
		PurchaseDash,
		PurchaseDoll,
		Setting,
        Scenario,
        Tutorial,
        Recommend,
        Share,
        Review,
	}

	/// <summary>
	/// Selects what the rewarded-ad dialog grants; in this class only Sacrifice changes game state,
	/// while Dash does nothing.
	/// </summary>
	public enum RewardType
	{
		Sacrifice = 0,
		Dash,
	}
    
	public enum PurchasedType
	{
		Item = 0,
		ClassUp,
		Skill,
		SpecialItem,
		Collection,
		GetCoin,
        GetDiamond,
        LostCoin,
		Continue,
	}

	//ページのステート　
	private static PageMode _currentPageMode = PageMode.Main;
	private static PageMode _prevPageMode = PageMode.Main;
	public static PageMode CurrentPageMode { get { return _currentPageMode; } set {_currentPageMode = value;} }

	/// <summary>
	/// Upper bound for MainData.ProgressDistance; Update clamps the distance to it after each step.
	/// </summary>
	private static double _maxDistance = 9029654d;
    public static double MaxDistance { get { return _maxDistance; } set { _maxDistance = value; } }

	/// <summary>
	/// Shared lock: while true, the page button handlers ignore taps and Update disables navigation
	/// and skips the scenario check and auto-walking. Scenario start, tutorials and dialogs set it,
	/// and their close paths clear it.
	/// </summary>
	private static bool _isShowScenarioWindow = false;
	public static bool IsShowScenarioWindow { get { return _isShowScenarioWindow; } set { _isShowScenarioWindow = value; } }
	/// <summary>
	/// Read by the rewarded-ad dialog's play button, which ignores taps while this is false;
	/// setIsPaguTouch sets it.
	/// </summary>
	private static bool _isPaguTouch = true;
	public static bool IsPaguTouch { get { return _isPaguTouch; } set { _isPaguTouch = value; } }
	//AdvEngine
	private static AdvEngine _advEngine;
	/// <summary>
	/// Found once in Start by searching the scene for the object named AdvEngine; every scenario
	/// playback here calls JumpScenario on it and then polls IsEndScenario.
	/// </summary>
	public static AdvEngine Adv { get { return _advEngine;} }

	/// <summary>
	/// Must carry a NoiseAndScratches effect; Start fetches it and zeroes its intensities.
	/// </summary>
	[SerializeField]
	private GameObject mMainCamera;

	// ボタン関係
	[SerializeField]
	private Button mButtonMain;
	[SerializeField]
	private Button mButtonClick;
	[SerializeField]
	private Button mButtonStories;
	[SerializeField]
	private Button mButtonItems;
	/// <summary>
	/// Shown only by CheckShowUnityAds when an ad is ready and no sacrifice is possible, and hidden
	/// again after each ad outcome.
	/// </summary>
	[SerializeField]
	private Button mButtonMovie;

	//シーン切り替え演出用
	[SerializeField]
	private GameObject mBlind;

	//効果音
	[SerializeField]
	private AudioClip mClipPaguDestroySE;
	[SerializeField]
	private AudioSource mAudioButtonClick;

	// Panel群
	[SerializeField]
	private GameObject mPanelTutorial01;
	[SerializeField]
	private GameObject mPanelTutorial02;
	[SerializeField]
	private GameObject mPanelTutorial03;
	[SerializeField]
	private GameObject mPanelTutorial04;
	[SerializeField]
	private GameObject mPanelTutorial05;
	[SerializeField]
	private GameObject mPanelTutorial06;
	[SerializeField]
	private GameObject mPanelDialogSacrifice;
	[SerializeField]
	private GameObject mPanelNowLoading;
	[SerializeField]
	private GameObject mPanelDialogMovie;
	[SerializeField]
	private GameObject RecommendPanel;
	[SerializeField]
	private ReviewUIController _reviewController;
	/// <summary>
	/// Hidden during the rebirth scenario and shown again when the last event reaches Finish.
	/// </summary>
	[SerializeField]
	private GameObject _messageWindow;

	// 動画ダイアログの時間
	private float mMovieDialogTime = 0;
    

	// auto_move
	[SerializeField]
	private Vector3 mAutoMove = new Vector3(0f, 0.015f, 0f);

	/// <summary>
	/// The AudioSource on this object; showClickField loads the destroy clip into it and every page
	/// change stops it.
	/// </summary>
	private AudioSource mAudioSource;

	//ノイズ
	private NoiseAndScratches mNoise;
	/// <summary>
	/// Seconds since showBlind started the fade; updateBlind advances it and hides the blind once
	/// it passes one second.
	/// </summary>
	private float mBlindTime = 0f;
	private float mNoiseTime = 0f;

	//シェアURL
	private static string _shareURL = "http://share.example/app";
	public static string ShareUrl {get { return _shareURL; } set { _shareURL = value; } }

	private bool _isCheckAdRating = false;

    // 広告が表示中か
    private static bool IsCheckingShowUnityAds = false;

	//////////////////////////////////////////////////////////////
	//                        デリゲート類                      //
	//////////////////////////////////////////////////////////////
	//アプリ内課金
	public delegate void DeOnAppInPurchased(string id, int num, int price);
	//シーン切り替え時のページ変更
	public delegate void DeOnChangePageMode(PageMode mode);
	// ラストイベント切り替え発動
	public delegate void DeOnChangeLastEventState(MainData.LastEventState state);
	// Unityads再生開始
	public delegate void DeStartUnityAds();
	// Unityadsダイアログ再生
	public delegate void DeOnOpenDialogUnityAds(RewardType type);
	// Unityads動画視聴完了
	public delegate void DeOnFinishMovie();
	//シナリオ実行
	public delegate void DeOnOpenScenario();
	//シナリオ開始
	public delegate void DeOnStartScenario();
	//シナリオ終了
	public delegate void DeOnEndScenario();
	//チュートリアル終了
	public delegate void DeOnFinishTutorial(int no);
	//Twitterへのシェア完了
	public delegate void DeOnFinishShare(eTwitterComposerResult result);
    
	/// <summary>
	/// These static delegates form the event hub: other code raises them and InitializeDelegate
	/// attaches this screen's handlers. Most are added with +=, but OnOpenDialogUnityAds is
	/// assigned with =, replacing any earlier handler.
	/// </summary>
	public static DeOnAppInPurchased OnAppInPurchased;
	public static DeOnChangePageMode OnChangePageMode;
	public static DeStartUnityAds StartUnityAds;
	public static DeOnOpenDialogUnityAds OnOpenDialogUnityAds;
	public static DeOnOpenScenario OnOpenScenario;
	public static DeOnChangeLastEventState OnChangeLastEventState;
	public static DeOnFinishMovie OnFinishMovie;
	public static DeOnStartScenario OnStartScenario;
	public static DeOnEndScenario OnEndScenario;
	public static DeOnFinishTutorial OnFinishTutorial;
	public static DeOnFinishShare OnFinishShare;

	public override void Start()
	{
		// InitializeDelegate must run before the OnChangePageMode call below, since that is where
		// the handler recording the page is attached; raising a delegate with no handlers throws.
		base.Start();

		//デリゲートの初期化
		InitializeDelegate();

		//BGM再生
		SoundManager.Instance.Play("bgm_kanashiimori");

		//アプリを起動してからの経過時間
		DateTime now = DateTime.Now;
		TimeSpan diff = now - MainData.SaveTime;
		int minutes = (int)diff.TotalMinutes;
		int hours = (int)diff.TotalHours;
		int days = (int)(((new DateTime (now.Year, now.Month, now.Day, 23, 59, 59)) - MainData.SaveTime).TotalDays);

		//AdvEngineを取得
		_advEngine = GameObject.Find ("AdvEngine").GetComponentInChildren<AdvEngine> ();

		mAudioSource = this.GetComponent<AudioSource> ();

		// Noise starts fully off; only ClearEvent raises it.
		mNoise = mMainCamera.GetComponent<NoiseAndScratches> ();
		mNoise.grainIntensityMin = 0f;
		mNoise.grainIntensityMax = 0f;
		mNoise.scratchIntensityMin = 0f;
		mNoise.scratchIntensityMax = 0f;

		Debug.Log ("ScenarioNo:" + MainData.ScenarioNo.ToString ());

		// Main is the starting page, so its button is made non-interactable and the other three
		// interactable.
		showMainField ();

		//初期ページの設定
		OnChangePageMode(PageMode.Main);

        //ラストイベントからバグった場合の救済措置
        if (MainData.ScenarioNo == 25)
		{
			// Resetting to None lets Update, on the Main page with no window open, raise
			// LastEventState.Start again and restart the last event from its beginning.
			MainData.CurrentLastEventState = MainData.LastEventState.None;
		}
        // Admobバナー非表示
		HideAdBannerTop ();
	}


	//各種デリゲートの初期化
	protected void InitializeDelegate ()
	{
		//メインボタン押したとき
		mButtonMain.onClick.AddListener (() => {
			// Each page button follows the same pattern: it is ignored while a window is open or
			// when already on that page; otherwise it saves, logs the move, plays the click sound,
			// starts the blind fade, sets which buttons are interactable, stops the page audio,
			// adjusts ads and finally raises OnChangePageMode.
			if (_isShowScenarioWindow == false && _currentPageMode != PageMode.Main) {
				MainData.SaveData ();	//データ保存
				gaV4.LogEvent ("MovePage", "Move", "Main", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("MovePage", new Dictionary<string, object> {
					{ "Move", "Main" },
				});

				//ボタン押したときのクリップ
				playClipButtonClick ();

				//黒幕展開
				showBlind ();

				//ページをメインシーン用に切り替える
				showMainField ();

				mAudioSource.Stop ();

				//Admobバナー戻す
				HideAdBannerTop ();
                ShowAdBannerBottom ();
				// Half of these calls show an interstitial and one in twenty may show the review
				// prompt; see ShowRandAdInterstitial.
				ShowRandAdInterstitial ();

				OnChangePageMode (PageMode.Main);
			}
        });

		//クリックボタン押したとき
		mButtonClick.onClick.AddListener (() => {
			if (_isShowScenarioWindow == false && _currentPageMode != PageMode.Click) {
				MainData.SaveData ();	//データ保存
				gaV4.LogEvent ("MovePage", "Move", "Click", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("MovePage", new Dictionary<string, object> {
					{ "Move", "Click" },
				});

				//ボタン押したときのクリップ
				playClipButtonClick ();

				//黒幕展開
				showBlind ();

				//ページをメインシーン用に切り替える
				showClickField ();

				mAudioSource.Stop ();

				//Admobバナー表示
				ShowAdBannerTop ();
                // Click is the only page that shows both the top and bottom banners.
                ShowAdBannerBottom ();
				ShowRandAdInterstitial ();

				//チュートリアル
				if (MainData.TutorialNo == 2) {
					showTutorial (2);
				}

				OnChangePageMode (PageMode.Click);
			}
		});


		//ストリーズボタン押したとき
		mButtonStories.onClick.AddListener (() => {
			if (_isShowScenarioWindow == false && _currentPageMode != PageMode.Story) {
				MainData.SaveData ();	//データ保存
				gaV4.LogEvent ("MovePage", "Move", "Stories", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("MovePage", new Dictionary<string, object> {
					{ "Move", "Stories" },
				});

				//ボタン押したときのクリップ
				playClipButtonClick ();

				//黒幕展開
				showBlind ();

				//ページをメインシーン用に切り替える
				showStoriesPanel ();

				mAudioSource.Stop ();

				//Admobバナー戻す
				HideAdBannerTop ();
                // The Stories page skips the interstitial roll.
                ShowAdBannerBottom ();

				OnChangePageMode (PageMode.Story);
			}
		});


		//アイテムボタン押したとき
		mButtonItems.onClick.AddListener (() => {
			if (_isShowScenarioWindow == false && _currentPageMode != PageMode.Item) {
				MainData.SaveData ();	//データ保存
				gaV4.LogEvent ("MovePage", "Move", "Items", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("MovePage", new Dictionary<string, object> {
					{ "Move", "Items" },
				});

				//ボタン押したときのクリップ
				playClipButtonClick ();

				//黒幕展開
				showBlind ();

				//ページをメインシーン用に切り替える
				showItemPanel ();

				mAudioSource.Stop ();

				//Admobバナー戻す
				HideAdBannerTop ();
				// The Items page hides both banners.
				HideAdBannerBottom ();
				ShowRandAdInterstitial ();

				OnChangePageMode (PageMode.Item);
			}
		});
			
		// ページモード切り替え
		OnChangePageMode += (PageMode mode) => {
			// The previous page is recorded before being overwritten; only Click does extra work,
			// checking whether the ad button should appear.
			_prevPageMode = _currentPageMode;
			_currentPageMode = mode;

			switch (mode)
			{
				case PageMode.Main:
					break;

				case PageMode.Click:
                    CheckShowUnityAds();
					break;

				case PageMode.Story:
					break;

				case PageMode.Item:
					break;


				case PageMode.PurchaseDash:
					break;

				case PageMode.Setting:
					break;
			}
		};


		// 報酬付き広告ダイアログオープン
		OnOpenDialogUnityAds = (RewardType type) =>
		{
			// Admob非表示
			HideAdBannerTop ();
			HideAdBannerBottom ();

            // ポーパンを一時ブロック
            _isShowScenarioWindow = true;
			// Locks navigation while the dialog is up; both dialog buttons undo this.
			ButtonEnabled (false);

			gaV4.LogEvent ("Dialog", "Movie", "Movie", 1);
			UnityEngine.Analytics.Analytics.CustomEvent("Dialog", new Dictionary<string, object> {
				{ "Action", "Movie" },
                { "Type", "UnityAds" },
                { "Reward", type.ToString() },
			});

            // ダイアログ生成
			GameObject obj = Instantiate(mPanelDialogMovie, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			//親キャンバスの下に移動
			obj.transform.SetParent(GameObject.Find ("Canvas").transform);
			obj.transform.localScale = new Vector3 (1f, 1f, 1f);
			obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			RectTransform rTrans = obj.GetComponent<RectTransform>();
			rTrans.sizeDelta = new Vector2(450f, 300f);

			// The prefab must contain two buttons in either order: the one named ButtonPlay
			// becomes play and the other cancel, so if buttons[0] has any other name, buttons[1]
			// is taken as play.
			Button[] buttons = obj.GetComponentsInChildren<Button> ();

			Button buttonPlay;//OK
			Button buttonCancel;//キャンセル

			//押しボタンでボタン区別、名前は小文字にした方がいいかもしれない
			if (buttons[0].name == "ButtonPlay") {
				buttonPlay = buttons[0];
				buttonCancel = buttons[1];
			} else {
				buttonPlay = buttons[1];
				buttonCancel = buttons[0];
			}
			buttonPlay.onClick.AddListener (() => {
				// While IsPaguTouch is false the tap is ignored and the dialog stays open.
				if (!IsPaguTouch)
				{
					return;
				}

				_isShowScenarioWindow = false;
				ButtonEnabled (true);

				ShowAdBannerTop ();
				ShowAdBannerBottom ();

				// ShowAdUnityAds takes three callbacks: the first grants the reward for the
				// captured type, logs the click, raises OnFinishMovie and may show tutorial 6; the
				// other two only hide the movie button. Each ends with CheckShowUnityAds so the
				// button can reappear when another ad is ready.
				StartCoroutine(ShowAdUnityAds(
					() => {
						// インプレッション時にカウントアップ
						gaV4.LogEvent ("Ad", "Click", "UnityAds", 1);
						UnityEngine.Analytics.Analytics.CustomEvent("Ad", new Dictionary<string, object> {
							{ "Action", "Click" },
							{ "Type", "UnityAds" },
							{ "Reward", type.ToString() },
						});
						switch (type)
						{
							case RewardType.Sacrifice:
								// The Sacrifice reward moves the next sacrifice time to now and
								// hides the movie button.
								MainData.NextSacrificeTime = DateTime.Now;
								mButtonMovie.gameObject.SetActive (false);
								break;
							case RewardType.Dash:
								break;
						}

						if(OnFinishMovie != null)
						{
							OnFinishMovie ();
						}

						if (MainData.TutorialNo == 6)
						{
							showTutorial (6);
						}
						CheckShowUnityAds();
					},
					() => {
						mButtonMovie.gameObject.SetActive (false);
						CheckShowUnityAds();
					},
					() => {
						mButtonMovie.gameObject.SetActive (false);
						CheckShowUnityAds();
					})
				);


				// The dialog is destroyed as soon as the ad coroutine starts; the callbacks use
				// only captured values and fields, never the dialog.
				Destroy(obj);
			});
			buttonCancel.onClick.AddListener (() => {
				_isShowScenarioWindow = false;
				ButtonEnabled (true);

				ShowAdBannerTop ();
				ShowAdBannerBottom ();

				Destroy(obj);
			});
		};

		// 犠牲成功時（全条件判定終了時）Analytics反映
		ClickField.OnPaguDeth += () => {
			// インプレッション時にカウントアップ
			gaV4.LogEvent ("Pagu", "Click", "Click", 1);
			UnityEngine.Analytics.Analytics.CustomEvent("ClickPagu", new Dictionary<string, object> {
				{ "Action", "Click" },
				{ "Type", "Pagu" },
			});
		};

        //犠牲終了時
        ClickField.OnEndSacrifice += () => {
            // After each sacrifice ends, the rewarded-ad button visibility is checked again.
            CheckShowUnityAds();
        };

		// ラストイベント
		OnChangeLastEventState += (MainData.LastEventState state) => {
			// The state is stored before the switch, so the nested call made by Start leaves
			// CurrentLastEventState at SwitchItemPanel.
			MainData.CurrentLastEventState = state;
			Debug.Log("MainSystem/State:"+state.ToString());
			switch (state)
			{
				case MainData.LastEventState.None:
					break;
				//ラストイベント始動
				case MainData.LastEventState.Start:
					// Start locks navigation, switches the page mode to Item without calling
					// showItemPanel, hides Main, Click and Stories while Items stays visible, then
					// at once advances to SwitchItemPanel.
					ButtonEnabled (false);
					OnChangePageMode (PageMode.Item);
					mButtonMain.gameObject.SetActive (false);
					mButtonClick.gameObject.SetActive (false);
					mButtonStories.gameObject.SetActive (false);
					OnChangeLastEventState (MainData.LastEventState.SwitchItemPanel);
					break;

				//UI1から3に強制的にスイッチ
				case MainData.LastEventState.SwitchItemPanel:
					break;

				//　アニメーションでアイテムリストを下にスライドして、UI4に移動
				case MainData.LastEventState.MoveDownItemList:

				//入力待ち
				case MainData.LastEventState.WaitInputPassword:

				//正誤判定
				case MainData.LastEventState.SubmitAnswer:
					// MoveDownItemList and WaitInputPassword fall through to this break, so all
					// three only record the state.
					break;

				//クリア演出
				case MainData.LastEventState.ClearScenario:
					// ClearScenario starts the epilogue and rebirth sequence in ClearEvent.
					StartCoroutine (ClearEvent ());
					break;

				//転生シナリオ
				case MainData.LastEventState.Rebirth:
					// Rebirth hides the message window and all four navigation buttons while the
					// rebirth scenario plays.
					_messageWindow.SetActive (false);
					mButtonMain.gameObject.SetActive (false);
					mButtonClick.gameObject.SetActive (false);
					mButtonStories.gameObject.SetActive (false);
					mButtonItems.gameObject.SetActive (false);
					break;

                //ラストシナリオフィニッシュ
				case MainData.LastEventState.Finish:
                    // Finish shows everything again and unlocks, but Main, Click and Stories are
                    // set non-interactable, leaving only Items usable.
                    _messageWindow.SetActive(true);
					mButtonMain.gameObject.SetActive (true);
					mButtonClick.gameObject.SetActive (true);
					mButtonStories.gameObject.SetActive (true);
					mButtonItems.gameObject.SetActive (true);
					
					_isShowScenarioWindow = false;
					ButtonEnabled (true);
					mButtonMain.interactable = false;
					mButtonClick.interactable = false;
					mButtonStories.interactable = false;
                    break;
			}
		};

		//課金
		OnAppInPurchased += (string id, int num, int price) => {
		};

		//シナリオ開始
		OnStartScenario += () => {
			// Scenario start stops the background music and locks navigation; the OnEndScenario
			// handler below reverses both.
			SoundManager.Instance.Stop ();
            _isShowScenarioWindow = true;
			ButtonEnabled (false);
		};

		//シナリオ終了
		OnEndScenario += () => {
			_isShowScenarioWindow = false;
			ButtonEnabled (true);
			SoundManager.Instance.Play ("bgm_kanashiimori");
		};

		//チュートリアル終了
		OnFinishTutorial += (int no) => {

		};

		//Twitterの投稿完了時
		OnFinishShare += (eTwitterComposerResult result) => {
			// CANCELLED is only logged to gaV4, while every result, others included, is sent to
			// Unity Analytics by name.
			switch(result)
			{
				case eTwitterComposerResult.CANCELLED:
					gaV4.LogEvent ("Share", "CancellShare", "CancellShareOnTwitter", 1);
					break;
				case eTwitterComposerResult.DONE:
					DateTime date = DateTime.Now;
					// A completed share is counted, and the next share time is set 24 hours ahead.
					MainData.DatetimeLastShare = date.AddHours(24d);
					MainData.ShareNum++;
					gaV4.LogEvent ("Share", "DoShare", "ShareOnTwitter", 1);
					break;
				default:
					break;
			}

			UnityEngine.Analytics.Analytics.CustomEvent("Share", new Dictionary<string, object> {
				{ "Action", "Share" },
				{ "Result", result.ToString() },
			});
		};

		//シェアボタン押したとき
		MainField.OnStartShareDash += () => {
		};

		//シェア終了時
		MainField.OnEndShareDash += () => {
		};
	}

	//クリア演出
	private IEnumerator ClearEvent()
	{
		//BGMとめる
		SoundManager.Instance.Stop ();

		// Noise is raised to 5 for the whole epilogue and reset to 0 before the rebirth scenario.
		mNoise.grainIntensityMin = 5f;
		mNoise.grainIntensityMax = 5f;
		mNoise.scratchIntensityMin = 5f;
		mNoise.scratchIntensityMax = 5f;

		// After one second the page switches to Main, then the coroutine polls AdvEngine once per
		// frame until the epilogue ends.
		yield return new WaitForSeconds(1f);
		OnChangePageMode (PageMode.Main);

		showMainField ();

		_advEngine.JumpScenario ("epilogue");
		while (_advEngine.IsEndScenario == false)
		{
			yield return 0;
		}

		mNoise.grainIntensityMin = 0f;
		mNoise.grainIntensityMax = 0f;
		mNoise.scratchIntensityMin = 0f;
		mNoise.scratchIntensityMax = 0f;
		//再スタート処理
		Debug.Log ("Rebirth:Start");

		// Rebirth hides the UI for the rebirth scenario, and Finish restores it once that scenario
		// ends.
		OnChangeLastEventState (MainData.LastEventState.Rebirth);
		_advEngine.JumpScenario ("rebirth");
		while (_advEngine.IsEndScenario == false)
		{
			yield return 0;
		}
		Debug.Log ("Rebirth:End");
		OnChangeLastEventState (MainData.LastEventState.Finish);

		//データリセット
		MainData.TutorialNo = 7;
		MainData.ScenarioNo = 1;
		MainData.ProgressDistance = 0;
		MainData.ItemNum = 0;
		MainData.NextSacrificeTime = DateTime.Now;
		MainData.ClearNum++;

		_isShowScenarioWindow = false;
		ButtonEnabled (true);

		// bgm戻す
		SoundManager.Instance.Play ("bgm_kanashiimori");

		showMainField ();
	}

	private void HaloEnabled(GameObject obj, bool flag)
	{
		// Gets the component by the type name Halo and sets its enabled property through
		// reflection instead of a typed reference; if the object has no such component,
		// GetComponent returns null and the next line throws.
		var Halo = obj.GetComponent("Halo");
		Halo.GetType().GetProperty("enabled").SetValue(Halo, flag, null);
	}

	private void ShowRandAdInterstitial()
	{
        // Runs only once TutorialNo exceeds 4. Integer Random.Range(0, 20) returns 0 to 19: values
        // 0 to 9 (half) show an interstitial, 10 (one in twenty) may show the review prompt, and
        // 11 to 19 do nothing.
        if (4 < MainData.TutorialNo) {
            switch(Mathf.Abs(UnityEngine.Random.Range(0, 20)))
            {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                ShowAdInterstitial();
                break;
            case 10:
                //表示されてなくて、５回以上起動してたらレビューする
                if (MainData.ReviewState == -1 && 5 < MainData.CountBoot)
                {
                    _reviewController.Show ();

                    gaV4.LogEvent ("Ad", "Show", "Review", 1);

                    UnityEngine.Analytics.Analytics.CustomEvent("Ad", new Dictionary<string, object> {
                        { "Action", "Show" },
                        { "Type", "Review" },
                    });
                }
                break;
            default:
                break;
            }
        }
    }

	//メインボタン押したとき
	public void onClickButtonMain()
	{
		// Same guard and steps as the Main button listener, but without saving, logging, ad
		// changes or raising OnChangePageMode, so _currentPageMode is left unchanged.
		if (_isShowScenarioWindow == false && _currentPageMode != PageMode.Main) {
			//ボタン押したときのクリップ
			playClipButtonClick ();

			//黒幕展開
			showBlind ();

			//ページをメインシーン用に切り替える
			showMainField ();

			mAudioSource.Stop ();
		}
	}

	//ノイズの処理
	private void updateNoise()
	{
		mNoiseTime = 1f;
		if (mNoiseTime == 0f)
		{
			if ( Mathf.Abs(UnityEngine.Random.Range(0, 200)) == 0 ) 
			{
				mNoise.grainIntensityMin = 0.2f;
				mNoise.grainIntensityMax = 0.3f;
				mNoise.scratchIntensityMin = 0.05f;
				mNoise.scratchIntensityMax = 0.25f;

				mNoiseTime += Time.deltaTime;
			}
		}
		else
		{
			if (1f < mNoiseTime)
			{
				if ( Mathf.Abs(UnityEngine.Random.Range(0, 1)) == 0 )
				{
					mNoise.grainIntensityMin = 0f;
					mNoise.grainIntensityMax = 0f;
					mNoise.scratchIntensityMin = 0f;
					mNoise.scratchIntensityMax = 0f;
					mNoiseTime = 0f;
				}
			}
			else
			{
				mNoiseTime += Time.deltaTime;
			}
		}
	}

	private void updateBlind()
	{
		// Fades over one second: while t is below 0.5 the eye sprite goes from alpha 1 to 0 over
		// an opaque black background, so t = 0.25 gives eye alpha 0.5. Once t exceeds 1, the blind
		// is deactivated on the next call.
		if ( mBlind.activeInHierarchy && mBlindTime <= 1f )
		{
			if (mBlindTime < 0.5f)
			{
				mBlind.GetComponent<BlindController> ().SpriteEye.color = new Color (1f, 1f, 1f, 1f - (mBlindTime / 0.5f));
				mBlind.GetComponent<BlindController> ().SpriteBg.color = new Color (0f, 0f, 0f, 1f);

			}
			else
			{
				mBlind.GetComponent<BlindController> ().SpriteEye.color = new Color ( 1f, 1f, 1f, 0f );
				// In the second half, alpha 1 - 2(t - 0.5) hits 0 at one second; the window is left
				// after that point.
				mBlind.GetComponent<BlindController> ().SpriteBg.color = new Color ( 0f, 0f, 0f, 1f - ((mBlindTime - 0.5f) * 2f / 1f) );
			}
			mBlindTime += Time.deltaTime;
		}
		else if (mBlind.activeInHierarchy)
		{
			mBlind.SetActive (false);
		}
	}


	//チュートリアル
	private void showTutorial(int n)
	{
		// Tutorials are shown only before the first clear.
		if (0 < MainData.ClearNum)
		{
			return;
		}

		//Admob非表示
		HideAdBannerTop ();
		HideAdBannerBottom ();

		// Locks navigation until the panel's button is tapped; this also stops Update from showing
		// the same tutorial every frame, since its tutorial checks run only while the lock is
		// clear.
		_isShowScenarioWindow = true;
		ButtonEnabled (false);

		GameObject obj;
		switch (n)
		{
		// Any n other than 2 to 6 shows the first panel.
		default:
		case 1:
			obj = Instantiate (mPanelTutorial01, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		case 2:
			obj = Instantiate (mPanelTutorial02, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		case 3:
			obj = Instantiate (mPanelTutorial03, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		case 4:
			obj = Instantiate (mPanelTutorial04, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		case 5:
			obj = Instantiate (mPanelTutorial05, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		case 6:
			MainData.SacrificeFakeStockNum = 1;
			obj = Instantiate (mPanelTutorial06, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			break;
		}
		//親キャンバスの下に移動
		obj.transform.SetParent(GameObject.Find ("CanvasTutorial").transform);
		obj.transform.localScale = new Vector3 (1f, 1f, 1f);
		obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		RectTransform rTrans = obj.GetComponent<RectTransform>();
		// A zero sizeDelta makes the panel match its parent's size when its anchors stretch to the
		// parent.
		rTrans.sizeDelta = new Vector2(0f, 0f);

		// The panel's first child Button closes it: the panel is destroyed, TutorialNo advances to
		// n + 1, navigation is unlocked and OnFinishTutorial(n) is raised. Tutorial 1 also starts
		// the blind fade; tutorials 1 to 4 restore the bottom banner, but 5 and 6 do not.
		obj.GetComponentInChildren<Button> ().onClick.AddListener (() => {

			//チュートリアルを消して元に戻す
			Destroy(obj);
			switch (n) {
			case 1:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial1", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "1" },
				});
				MainData.TutorialNo = 2;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				showBlind ();
				//Admob表示
				ShowAdBannerBottom ();
				break;
			case 2:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial2", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "2" },
				});
				MainData.TutorialNo = 3;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				//Admob表示
				ShowAdBannerBottom ();
				break;
			case 3:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial3", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "3" },
				});
				MainData.TutorialNo = 4;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				//Admob表示
				ShowAdBannerBottom ();
				break;
			case 4:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial4", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "4" },
				});
				MainData.TutorialNo = 5;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				//Admob表示
				ShowAdBannerBottom ();
				break;
			case 5:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial5", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "5" },
				});
				MainData.TutorialNo = 6;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				break;
			case 6:
				gaV4.LogEvent ("Tutorial", "Clear", "Tutorial6", 1);
				UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
					{ "Tutorial", "6" },
				});
				MainData.TutorialNo = 7;
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
				break;
			}

			OnFinishTutorial (n);
		});
	}

	//犠牲のダイアログ表示
	private void showDialogSacrifice()
	{
        //Admob非表示
        HideAdBannerTop ();
        HideAdBannerBottom ();

        // Like the tutorials, this dialog hides the banners and locks navigation until its first
        // child Button is tapped, which unlocks and restores both banners.
        _isShowScenarioWindow = true;
		ButtonEnabled (false);
        gaV4.LogEvent ("Dialog", "Sacrifice", "Sacrifice", 1);
        UnityEngine.Analytics.Analytics.CustomEvent("Dialog", new Dictionary<string, object> {
            { "Action", "Sacrifice" },
            { "Type", "Sacrifice" },
        });

		GameObject obj = Instantiate(mPanelDialogSacrifice, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		//親キャンバスの下に移動
		obj.transform.SetParent(GameObject.Find ("Canvas").transform);
		obj.transform.localScale = new Vector3 (1f, 1f, 1f);
		obj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		RectTransform rTrans = obj.GetComponent<RectTransform>();
		rTrans.sizeDelta = new Vector2(0f, 0f);
		
		obj.GetComponentInChildren<Button> ().onClick.AddListener (() => {

			_isShowScenarioWindow = false;
			ButtonEnabled (true);

			ShowAdBannerTop ();
			ShowAdBannerBottom ();

			//ダイアログを消して元に戻す
			Destroy(obj);
		});
	}

    public void CheckShowUnityAds()
    {
        // Returns early while a check is already running, before scenario 4, during the tutorials
        // (TutorialNo below 7), or when the movie button is already visible. Update calls this
        // every frame on the Click page while no sacrifice is possible, so the static
        // IsCheckingShowUnityAds flag keeps only one CheckStandbyUnityAds coroutine alive.
        if(IsCheckingShowUnityAds)
        {
            return;
        }

        if (MainData.ScenarioNo < 4)
        {
            return;
        }

        if (MainData.TutorialNo < 7)
        {
            return;
        }
        
        if (mButtonMovie.gameObject.activeInHierarchy)
        {
            return;
        }

        IsCheckingShowUnityAds = true;
        // The callback shows the button only when no sacrifice is available and sacrifice mode is
        // off, then clears the flag; this is the only place the flag is cleared.
        StartCoroutine(CheckStandbyUnityAds(() => {

            if (!ClickField.CanSacrifice && !ClickField.IsSacrificeMode)
            {
                mButtonMovie.gameObject.SetActive(true);
            }
            else
            {
                mButtonMovie.gameObject.SetActive(false);
            }

            IsCheckingShowUnityAds = false;
            
        }));
    }

	private void Update()
	{
        //ノイズ更新
        updateNoise();
		//黒幕更新
		updateBlind();

		//ページごとの処理
		switch(_currentPageMode)
		{
			// On the Main page with no window open, TutorialNo 0 becomes 1, and at scenario 25
			// with no last event running the last event starts.
			case PageMode.Main:
				{
					//ポーパンのチュートリアル開始
					if (!_isShowScenarioWindow)
					{
						if (MainData.TutorialNo == 0)
						{
							MainData.TutorialNo = 1;
						}
						//マップにいて、ラストイベントが開始処理終えて待つとこに行ってなければスイッチ
						if (MainData.ScenarioNo == 25 && MainData.CurrentLastEventState.Equals (MainData.LastEventState.None) )
						{
							OnChangeLastEventState(MainData.LastEventState.Start);
						}
					}
				}
				break;
			case PageMode.Click:
				{
					if (!ClickField.CanSacrifice)
					{
                        CheckShowUnityAds();
					}


					//ポーパンのチュートリアル
					if (!_isShowScenarioWindow)
					{
						//30体倒して、ほかにポーパンがいなくなったら次の犠牲のチュートリアルに移行
						if (MainData.TutorialNo == 3 && 30 <= MainData.PaguNum &&  ClickField.ClickPagus.Count == 0)
						{
							// Each tutorial fires once: showTutorial sets the window lock, and
							// TutorialNo moves on only when the panel closes. Tutorial 3 waits for
							// at least 30 kills and an empty field, tutorial 4 for exactly one
							// sacrifice, and tutorial 5 for an empty field.
							showTutorial(3);
						}
						//特殊犠牲のチュートリアルに移行
						else if (MainData.TutorialNo == 4 && MainData.SacrificeNum == 1)
						{
							showTutorial(4);
						}
						//500回クリックさせるチュートリアル
						else if (MainData.TutorialNo == 5 && ClickField.ClickPagus.Count == 0)
						{
							showTutorial(5);
						}

					}
				}
				break;
			case PageMode.Story:
				{
				}
				break;
			case PageMode.Item:
				{
				}
				break;
		}

		//黒幕が動いていたら何もしない
		if ( mBlind.activeSelf )
		{
			// While the blind fades, nothing below runs: buttons are not re-enabled, no scenario
			// starts and the distance does not grow.
			return;
		}
		//シナリオ中はボタンを押して移動できないようにする
		else if ( _isShowScenarioWindow )
		{
			// Items is left enabled here, unlike with ButtonEnabled(false).
			mButtonClick.enabled = false;
			mButtonMain.enabled = false;
			mButtonStories.enabled = false;
			return;
		}

		// These three are re-enabled every frame while no window is open and the blind is hidden.
		mButtonClick.enabled = true;
		mButtonMain.enabled = true;
		mButtonStories.enabled = true;

		//メインページで次のシナリオに進めるなら再生
		if (( _currentPageMode == PageMode.Main) && checkNextScenario () )
		{
			// StartCoroutine runs NextScenario up to its first yield at once, and OnStartScenario
			// sets the window lock there, so on later frames Update leaves through the lock branch
			// above and the coroutine is not started twice.
			mAudioSource.Stop ();
			StartCoroutine (NextScenario ());
		}
		
		//最後のシナリオの場合は処理を飛ばす
		if (MainData.ScenarioNo == 25)
		{
			return;
		}

		// The base walk is mAutoMove.y per second; at 60 fps that is 0.015 × 0.0167 ≈ 0.00025 per
		// frame.
		var autoMoveDistance = mAutoMove.y * Time.deltaTime;

		// Scales the walk by 1 + 0.5 × 1.2^(ScenarioNo − 3): by 1.5 at scenario 3 and by about
		// 2.24 at scenario 8. The two item bonuses that follow are not scaled by deltaTime, so
		// with 10 dropped items and no clears they add 0.1 + 0.01 = 0.11 per frame.
		autoMoveDistance += autoMoveDistance * 0.5f * Mathf.Pow(1.2f, MainData.ScenarioNo - 3);

		//ドロップしたアイテム数に応じて加算
		autoMoveDistance += MainData.DropItemTotalNum * 0.01f;
		//ドロップしたアイテム数とクリア回数に応じて加算
		autoMoveDistance += MainData.DropItemTotalNum * 0.001f * (MainData.ClearNum + 1);

		//上方向のみ歩く
		if (0f < mAutoMove.y)
		{
			// Only a positive mAutoMove.y advances the distance, and the result is capped at
			// _maxDistance.
			MainData.ProgressDistance += autoMoveDistance * 1f;
			if (_maxDistance < MainData.ProgressDistance)
			{
				MainData.ProgressDistance = _maxDistance;
			}
		}
	}

	public override void OnApplicationPause(bool pause)
	{
		// The base class runs first; a pause then saves, and a resume starts a new tracking
		// session.
		base.OnApplicationPause(pause);
		if (pause)
		{
			//一時停止がかかった時
			// 保存
			MainData.SaveData();
		}
		else
		{
			// アプリケーションの実行再開時
			// トラッキングセッション開始
			gaV4.StartSession();
		}
	}

	//終了したとき
	void OnApplicationQuit()
	{
		//データを保存
		MainData.SaveData ();
	}

	//ボタンの有効化
	private void ButtonEnabled(bool flag)
	{
		// Toggles the Button components' enabled flag for all four navigation buttons; this is
		// separate from interactable, which showMainField and its siblings use to mark the current
		// page.
		mButtonClick.enabled = flag;
		mButtonItems.enabled = flag;
		mButtonMain.enabled = flag;
		mButtonStories.enabled = flag;
	}

	//横揺れ音に切り替える
	private void setClipPaguDestroy()
	{
		// Only loads the clip; nothing here plays it, and page changes stop this source.
		mAudioSource.clip = mClipPaguDestroySE;
		mAudioSource.pitch = 1f;
		mAudioSource.loop = false;
	}

	//ボタンを押したときのSE
	public void playClipButtonClick()
	{
		mAudioButtonClick.Play ();
	}

	//mainページ画面に設定する
	private void showMainField ()
	{
		mButtonMain.interactable = false;
		mButtonClick.interactable = true;
		mButtonStories.interactable = true;
		mButtonItems.interactable = true;
	}

	//click画面に設定する
	private void showClickField()
	{
		//横揺れ音に切り替える
		setClipPaguDestroy ();

		//押せるボタンを有効にする
		mButtonMain.interactable = true;
		mButtonClick.interactable = false;
		mButtonStories.interactable = true;
		mButtonItems.interactable = true;
	}


	//ストーリーパネル出たとき
	private void showStoriesPanel()
	{
		//あらすじ表示
		if (MainData.ScenarioNo < 25) {
			// From scenario 25 on, Main and Click stay non-interactable on the Stories and Items
			// pages.
			mButtonMain.interactable = true;
			mButtonClick.interactable = true;
		} else {
			mButtonMain.interactable = false;
			mButtonClick.interactable = false;
		}

		//押せるボタンを有効にする
		mButtonStories.interactable = false;
		mButtonItems.interactable = true;
	}

	//アイテムパネル出たとき
	private void showItemPanel()
	{
		//最後のシナリオではメインボタンやクリックボタンを押せなくする
		if (MainData.ScenarioNo < 25) {
			mButtonMain.interactable = true;
			mButtonClick.interactable = true;
		} else {
			mButtonMain.interactable = false;
			mButtonClick.interactable = false;
		}

		//押せるボタンを有効にする
		mButtonStories.interactable = true;
		mButtonItems.interactable = false;
	}

	//シナリオプレビュー
	public void ShowScenario(int  scenario_no)
	{
		// On a first playthrough only scenarios already passed can be replayed, e.g. at ScenarioNo
		// 6 numbers 1 to 5; after any clear every number is allowed.
		if (MainData.ClearNum == 0 && MainData.ScenarioNo <= scenario_no)
		{
			return;
		}


		string scenario = string.Empty;
		// 25 maps to the epilogue; other numbers use a three-digit name, so 12 becomes scene012.
		if ( scenario_no == 25 )
		{
			scenario = "epilogue";
		}
		else
		{
			scenario = "scene" + scenario_no.ToString ("D3");
		}
		StartCoroutine (ShowScenarioCoroutine (scenario));
	}

	// シナリオプレビュー
	private IEnumerator ShowScenarioCoroutine(string scene_name)
	{
		// Locks navigation and stops the music for the preview; OnEndScenario after playback
		// unlocks and restarts the music.
		OnStartScenario ();

		//ストーリーモード改め、あらすじがアクティブだったらストーリー画面から開いた
		bool flag = Stories.IsOpen;
		// When opened from the Stories screen, the page mode is switched to Main during playback
		// and back to Story afterwards, where the UtageMessageResiever blackout object is also
		// hidden.
		if (flag)
		{
			OnChangePageMode (PageMode.Main);
		}

		_advEngine.JumpScenario (scene_name);
		mPanelNowLoading.SetActive (true);
		mPanelNowLoading.SetActive (false);

		

		//シナリオが終了するまで待つ
		while (_advEngine.IsEndScenario == false)
		{
			yield return 0;
		}
		OnEndScenario ();

		//戻す
		if (flag)
		{
			OnChangePageMode (PageMode.Story);
			//マップのメッセージレシーバーのブラックアウトを非表示
			GetComponent<UtageMessageResiever> ().ObjectBlackOut.SetActive (false);
		}

		MainData.SaveData ();
	}

	// 全シナリオプレビュー
	private IEnumerator PreviewScenario()
	{
		// Plays scene001 through the current scenario in order, waiting for each to end before
		// jumping to the next.
		int scenario_no = 1;
		while(scenario_no <= MainData.ScenarioNo)
		{
			_advEngine.JumpScenario ("scene" + scenario_no.ToString ("D3"));
			mPanelNowLoading.SetActive (true);
			mPanelNowLoading.SetActive (false);
			//シナリオが終了するまで待つ
			while (_advEngine.IsEndScenario == false)
			{
				yield return 0;
			}
			scenario_no++;
		}
		MainData.SaveData ();
	}


	/// <summary>
	/// 次のシナリオを再生する
	/// </summary>
	private IEnumerator NextScenario()
	{
		OnStartScenario ();

		// ScenarioNo names the scenario about to play, so 4 plays scene004; analytics logs it as
		// cleared when playback starts, and the number grows only after playback ends.
		_advEngine.JumpScenario ("scene" + MainData.ScenarioNo.ToString ("D3"));

		gaV4.LogEvent ("Scenario", "Clear", "Scenario" + MainData.ScenarioNo.ToString (), 1);
		UnityEngine.Analytics.Analytics.CustomEvent("Clear", new Dictionary<string, object> {
			{ "Scenario", MainData.ScenarioNo.ToString() },
		});

		mPanelNowLoading.SetActive (true);
		mPanelNowLoading.SetActive (false);

		//シナリオが終了するまで待つ
		while(_advEngine.IsEndScenario == false)
		{
			yield return 0;
		}

		//シナリオ番号を進めて、以下を実行
		MainData.ScenarioNo++;
		// OnOpenScenario is raised with the new number already stored.
		OnOpenScenario ();
		// OnEndScenario clears the window flag and re-enables buttons, so it runs before the
		// branches below, which may lock them again.
		OnEndScenario ();
		// Reaching scenario 3 opens tutorial 1 and keeps navigation locked if the tutorials are
		// unfinished; reaching 25 starts the last event; any other number unlocks.
		if ( MainData.ScenarioNo == 3)
		{
			// チュートリアルを実行中に
			if (MainData.TutorialNo < 7) {
				showTutorial (1);

				_isShowScenarioWindow = true;
				ButtonEnabled (false);
			}
			else {
				_isShowScenarioWindow = false;
				ButtonEnabled (true);
			}
		}
		//シナリオ２５はラストイベントを開始する
		else if ( MainData.ScenarioNo == 25 )
		{
			OnChangeLastEventState(MainData.LastEventState.Start);
		}
		else
		{
			_isShowScenarioWindow = false;
			ButtonEnabled (true);
		}

		MainData.SaveData ();
	}

	private IEnumerator LastEvent()
	{
		// Locks the buttons, raises the start of the last event, then ends after one frame.
		ButtonEnabled (false);
		OnChangeLastEventState(MainData.LastEventState.Start);
		yield return null;
	}

	//次のシナリオに切り替え可能か
	bool checkNextScenario()
	{
		// Scenarios 1 and 2 are always ready. For 3 to 24 the threshold comes from the AdvEngine
		// parameter named point plus three digits, e.g. point007 for scenario 7, and is compared
		// with ProgressDistance; 25 and above never advance here. The parameter text must parse as
		// a double, or Parse throws.
		bool flag = false;
		if ( MainData.ScenarioNo < 3 ) {
			flag = true;
		}
		else if ( MainData.ScenarioNo < 25 ) {
			string paramName = "point" + MainData.ScenarioNo.ToString ("D3");
			object value = _advEngine.Param.GetParameter(paramName);
			double pointScenario = double.Parse (value.ToString ());
			if ( pointScenario <= MainData.ProgressDistance ) {
				flag = true;
			}
		}

		return flag;
	}

	//黒幕展開
	private void showBlind(){
		// Resetting the timer restarts the fade even if one is already running.
		mBlindTime = 0f;
		mBlind.SetActive( true );
	}

	/******************************************************
        Setter
     ******************************************************/

	// 犠牲ボタンが押されたか
	public void setIsPaguTouch(bool flag)
	{
		_isPaguTouch = flag;
	}

	// ステージ中にシナリオウィンドウがあるときはボタンを使えないようにしたい
	public void setIsShowScenarioWindow(bool flag)
	{
		// Sets the shared lock without changing any button state; Update applies it on its next
		// frame.
		_isShowScenarioWindow = flag;
	}
}
