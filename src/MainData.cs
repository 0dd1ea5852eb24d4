/*
 * Holds the game's saved progress as static fields that any code reads and writes directly. The
 * static constructor loads the file the first time the type is used, through a throwaway instance
 * whose loadData comes from BaseData. The ToDictionary and FromDictionary overrides and FILE_NAME
 * give BaseData the mapping between the fields, string keys and "main.dat". Saving also goes
 * through a new instance, which works because every value is static. Drop counts live in a nested
 * dictionary keyed "item001" to "item050".
 */
using System;
using System.Collections.Generic;

/// <summary>
/// メインデータ
/// </summary>
public class MainData : BaseData
{
	// データ保存項目をすべて記述する
	private const string FIELD_NAME_COUNT_BOOT = "count_boot";
	/// <summary>
	/// These strings are the keys in the saved file; changing one means existing saves no longer
	/// fill that field.
	/// </summary>
	private const string FIELD_NAME_PAGU_NUM = "pagu_num";
	private const string FIELD_NAME_DASH_STOCK_NUM = "dash_stock_num";
	private const string FIELD_NAME_DASH_NUM = "dash_num";
	private const string FIELD_NAME_SCENARIO_NO = "scenario_no";
	private const string FIELD_NAME_AUTO_MOVE = "auto_move";
	private const string FIELD_NAME_TUTORIAL_NO = "tutorial_no";
	private const string FIELD_NAME_RESET_NUM = "reset_num";
	private const string FIELD_NAME_PROGRESS_DISTANCE = "progress_distance";
	private const string FIELD_NAME_ITEM_NUM = "item_num";
	private const string FIELD_NAME_NEXT_SACRIFICE_TIME = "next_sacrifice_time";
	private const string FIELD_NAME_SAVE_TIME = "save_time";
	private const string FIELD_NAME_DROP_ITEM_NUM = "drop_item_num";
	private const string FIELD_NAME_CLEAR_NUM = "clear_num";
	private const string FIELD_NAME_REVIEW_STATE = "review_state";
	private const string FIELD_NAME_SHARE_NUM = "share_num";
	private const string FIELD_NAME_SHARE_IMAGE_NO = "share_image_no";
	private const string FIELD_NAME_SACRIFICE_NUM = "sacrifice_num";
	/// <summary>
	/// The stored key is "sacrifice_fake_num", which differs from the constant's name.
	/// </summary>
	private const string FIELD_NAME_SACRIFICE_FAKE_STOCK_NUM = "sacrifice_fake_num";
	private const string FIELD_NAME_SETTING_NOTIFICATION = "setting_notification_flag";
	private const string FIELD_NAME_SETTING_NOTIFICATION_DAYTIME = "setting_notification_daytime_flag";
	private const string FIELD_NAME_CURRENT_SOUND_STATE = "current_sound_state";
	private const string FIELD_NAME_CURRENT_LAST_EVENT_STATE = "current_last_event_state";
    private const string FIELD_NAME_DATETIME_LAST_SHARE = "datetime_last_share";

    // 実際のデータ（staticで参照）
    public static int CountBoot = 0;
	public static int PaguNum = 0;
	public static int DashStockNum = 0;
	public static int DashNum = 0;
	/// <summary>
	/// If a save lacks scenario_no, FromDictionary sets 0 rather than this initial 1.
	/// </summary>
	public static int ScenarioNo = 1;
	/// <summary>
	/// A save without auto_move reads back as 0, not this initial value.
	/// </summary>
	public static float AutoMove = 0.00001f;
	public static int TutorialNo = 0;
	public static int ResetNum = 0;
	public static double ProgressDistance = 0;
	public static int ItemNum = 0;
	/// <summary>
	/// DropItemTotalNum is never saved; FromDictionary rebuilds it from the item counts on every
	/// load.
	/// </summary>
	public static int DropItemTotalNum = 0;
	public static int ClearNum = 0;
	/// <summary>
	/// −1 means unanswered: FeedbackUIController shows its form only at −1 and stores 1 for
	/// positive and 0 for negative.
	/// </summary>
	public static int ReviewState = -1;
	public static int ShareNum = 0;		// 共有した回数
	public static int ShareImageNo = 0;
	public static int SacrificeNum = 0;
	public static int SacrificeFakeStockNum = 0;
	public static bool IsNotification = true;
	public static bool IsNotificationDaytime = false;
	public static SoundState CurrentSoundState = SoundState.On;
	public static LastEventState CurrentLastEventState = LastEventState.None;
	/// <summary>
	/// Kept as it is when a save has no next_sacrifice_time; the save and share times instead fall
	/// back to now.
	/// </summary>
	public static DateTime NextSacrificeTime =
		new DateTime(2015, 7, 7, 21, 51, 0, DateTimeKind.Local);
	public static DateTime SaveTime = DateTime.Now;
    public static DateTime DatetimeLastShare = DateTime.Now;
    /// <summary>
    /// Values are boxed objects, so counts are read through ToString and int.Parse and work whether
    /// the loaded value is an int or a string.
    /// </summary>
    public static Dictionary<string, System.Object> DropItemNum = new Dictionary<string, System.Object> ();

    // データのロードフラグ
    private static bool _isLoad = false;

    /// <summary>
    /// 最後に起動時に参照したシーン名（コンティニューで参照）
    /// </summary>
    public enum LastEventState
    {
        None,               // 設定無し
        Start,              // 導入通過
        SwitchItemPanel,    //　アイテムパネル切り替え可能
        MoveDownItemList,   // ブロックした
        WaitInputPassword,  // パスワード表示あり
        SubmitAnswer,       // 解答送信
        ClearScenario,      // 正解表示前
        Rebirth,            // 雪だるま出現後
        Finish              // 雪だるま消失後
    }

    /// <summary>
    /// サウンドの状態(トグル用)
    /// </summary>
    public enum SoundState
    {
        /// <summary>
        /// Stored by name; absent saves default to On.
        /// </summary>
        None,
        On,
        Off
    }


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MainData ()
	{
	}


	/// <summary>
	/// 初回参照時にデータを読み込む
	/// </summary>
	static MainData ()
	{
		// Static field initializers run before this body, so values from the file replace them,
		// and keys missing from the file take FromDictionary's fallbacks.
		if (!_isLoad) {
			LoadData ();
		}
	}


	/// <summary>
	/// ファイル名を取得
	/// </summary>
	/// <returns>The name.</returns>
	public override string FILE_NAME {
		get {
			return "main.dat";
		}
	}


	/// <summary>
	///  データ列を辞書型配列に変換して返却する必要があります
	/// </summary>
	/// <returns>The dictionary.</returns>
	public override Dictionary<string, System.Object> ToDictionary ()
	{
		// Enums are stored by name, DateTimes as ToBinary strings so their Kind survives, and
		// bools as strings; DropItemTotalNum is left out because it is derived.
		return (new Dictionary<string, System.Object> () {
			{ FIELD_NAME_COUNT_BOOT, CountBoot },
			{ FIELD_NAME_PAGU_NUM, PaguNum },
			{ FIELD_NAME_DASH_STOCK_NUM, DashStockNum },
			{ FIELD_NAME_DASH_NUM, DashNum },
			{ FIELD_NAME_SCENARIO_NO, ScenarioNo },
			{ FIELD_NAME_AUTO_MOVE, AutoMove },
			{ FIELD_NAME_TUTORIAL_NO, TutorialNo },
			{ FIELD_NAME_RESET_NUM, ResetNum },
			{ FIELD_NAME_PROGRESS_DISTANCE, ProgressDistance },
			{ FIELD_NAME_ITEM_NUM, ItemNum },
			{ FIELD_NAME_CURRENT_SOUND_STATE, CurrentSoundState.ToString() },
			{ FIELD_NAME_CURRENT_LAST_EVENT_STATE, CurrentLastEventState.ToString() },
			{ FIELD_NAME_NEXT_SACRIFICE_TIME, NextSacrificeTime.ToBinary().ToString() },
			{ FIELD_NAME_SAVE_TIME, SaveTime.ToBinary().ToString() },
			{ FIELD_NAME_DROP_ITEM_NUM, DropItemNum },
			{ FIELD_NAME_CLEAR_NUM, ClearNum },
			{ FIELD_NAME_SETTING_NOTIFICATION, IsNotification.ToString() },
			{ FIELD_NAME_SETTING_NOTIFICATION_DAYTIME, IsNotificationDaytime.ToString() },
			{ FIELD_NAME_REVIEW_STATE, ReviewState },
			{ FIELD_NAME_SHARE_NUM, ShareNum },
			{ FIELD_NAME_SHARE_IMAGE_NO, ShareImageNo },
			{ FIELD_NAME_SACRIFICE_NUM, SacrificeNum },
			{ FIELD_NAME_SACRIFICE_FAKE_STOCK_NUM, SacrificeFakeStockNum },
			{ FIELD_NAME_DATETIME_LAST_SHARE, DatetimeLastShare.ToBinary().ToString() }
		});
	}


	/// <summary>
	///  辞書型配列からデータ列に変換して反映する必要があります
	/// </summary>
	/// <param name="dic">Dic.</param>
	public override void FromDictionary (Dictionary<string, System.Object> dic)
	{
        CountBoot = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_COUNT_BOOT, 0);
		PaguNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_PAGU_NUM, 0);
		DashStockNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_DASH_STOCK_NUM, 0);
		DashNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_DASH_NUM, 0);
		ScenarioNo = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_SCENARIO_NO, 0);
		AutoMove = DictionaryUtil.GetDictionaryFloatValue(dic, FIELD_NAME_AUTO_MOVE, 0);
		TutorialNo = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_TUTORIAL_NO, 0);
		ResetNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_RESET_NUM, 0);
		ProgressDistance = DictionaryUtil.GetDictionaryDoubleValue (dic, FIELD_NAME_PROGRESS_DISTANCE, 0);
		ItemNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_ITEM_NUM, 0);
		ClearNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_CLEAR_NUM, 0);
		ReviewState = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_REVIEW_STATE, -1);
		ShareNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_SHARE_NUM, 0);
		ShareImageNo = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_SHARE_IMAGE_NO, 0);
		// The integer Random.Range excludes 4, so a save without a share image gets 1, 2 or 3 and
		// keeps it once saved.
		if (ShareImageNo == 0) {
			ShareImageNo = UnityEngine.Random.Range (1, 4);
		}
		SacrificeNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_SACRIFICE_NUM, 0);
		SacrificeFakeStockNum = DictionaryUtil.GetDictionaryIntValue (dic, FIELD_NAME_SACRIFICE_FAKE_STOCK_NUM, 0);
		IsNotification = DictionaryUtil.GetDictionaryBoolValue (dic, FIELD_NAME_SETTING_NOTIFICATION, true);
		IsNotificationDaytime = DictionaryUtil.GetDictionaryBoolValue (dic, FIELD_NAME_SETTING_NOTIFICATION_DAYTIME, false);
		// When the key is missing, the current DropItemNum and DropItemTotalNum stay unchanged.
		// Otherwise the total is summed over item001–item050: item003 = 2 and item010 = 1 give 3.
		if (dic.ContainsKey (FIELD_NAME_DROP_ITEM_NUM)) {
			DropItemNum = dic [FIELD_NAME_DROP_ITEM_NUM] as System.Collections.Generic.Dictionary<string, System.Object>;
			DropItemTotalNum = 0;
			for (int i = 0; 50 > i; i++) {
				string item_name = "item" + (i + 1).ToString ("D3");
				if (DropItemNum.ContainsKey (item_name)) {
					DropItemTotalNum += int.Parse (DropItemNum [item_name].ToString ());
				}
			}
		}
		// 日付型は個別で取得
		CurrentSoundState = (SoundState)Enum.Parse (typeof(SoundState), DictionaryUtil.GetDictionaryStringValue (dic, FIELD_NAME_CURRENT_SOUND_STATE, SoundState.On.ToString ()));
		CurrentLastEventState = (LastEventState)Enum.Parse (typeof(LastEventState), DictionaryUtil.GetDictionaryStringValue (dic, FIELD_NAME_CURRENT_LAST_EVENT_STATE, LastEventState.None.ToString ()));
		// An empty string marks a missing key.
		string nextTimeStr = DictionaryUtil.GetDictionaryStringValue (dic, FIELD_NAME_NEXT_SACRIFICE_TIME, string.Empty);
		if (nextTimeStr != string.Empty) {
			NextSacrificeTime = DateTime.FromBinary (Convert.ToInt64 (nextTimeStr));
		}
		string saveTimeStr = DictionaryUtil.GetDictionaryStringValue (dic, FIELD_NAME_SAVE_TIME, string.Empty);
		if (saveTimeStr != string.Empty) {
			SaveTime = DateTime.FromBinary (Convert.ToInt64 (saveTimeStr));
		} else {
			SaveTime = DateTime.Now;
		}
        string lastShareTime = DictionaryUtil.GetDictionaryStringValue(dic, FIELD_NAME_DATETIME_LAST_SHARE, string.Empty);
        if (lastShareTime != string.Empty)
        {
            DatetimeLastShare = DateTime.FromBinary(Convert.ToInt64(lastShareTime));
        }
        else
        {
            DatetimeLastShare = DateTime.Now;
        }
    }


	/// <summary>
	/// データの保存命令
	/// </summary>
	public override void saveData ()
	{
		// Stamped before the base save, so save_time in the file is the moment of this save.
		SaveTime = DateTime.Now;
		base.saveData ();
	}


	/// <summary>
	///  キー文字列、取得数で保存を行う
	/// </summary>
	/// <param name="item_no">Item no.</param>
	/// <param name="num">Number.</param>
	public void AddDropItem(int item_no, int num)
	{
		// Builds the zero-padded key: 7 becomes "item007".
		string item_name = "item" + item_no.ToString ("D3");
		AddDropItem (item_name, num);
	}


	/// <summary>
	/// Adds num to an existing count, or inserts it as the first count; the stored value becomes an
	/// int either way. DropItemTotalNum is not changed here; only FromDictionary recalculates it.
	/// </summary>
	public static void AddDropItem(string item_name, int num)
	{
		if (DropItemNum.ContainsKey (item_name)) {
			int total_num = int.Parse (DropItemNum [item_name].ToString ());
			total_num += num;
			DropItemNum [item_name] = total_num;
		} else {
			DropItemNum.Add (item_name, num);
		}
	}


	public static int GetDropItemNum(int item_no)
	{
		string item_name = "item" + item_no.ToString ("D3");
		return GetDropItemNum (item_name);
	}

	/// <summary>
	/// An item that was never added counts as 0.
	/// </summary>
	public static int GetDropItemNum(string item_name)
	{
		int num = 0;
		if (DropItemNum.ContainsKey (item_name)) {
			num = int.Parse (DropItemNum [item_name].ToString ());
		}
		return num;
	}

	/// <summary>
	///  static データを保存命令を発行
	/// </summary>
	public static void SaveData() {
        MainData data = new MainData();
        data.saveData();
    }


    /// <summary>
    /// データファイルの読み込み命令
    /// </summary>
    public static void LoadData () {
        MainData data = new MainData();
        data.loadData();
        // The flag is set only after the load has returned.
        _isLoad = true;
    }

}
