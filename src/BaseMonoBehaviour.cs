using UnityEngine;
using System.Collections;
using NendUnityPlugin.AD;
using System;
using UnityEngine.Advertisements;

public class BaseMonoBehaviour : MonoBehaviour {
    public GoogleAnalyticsV4 gaV4;

    /// <summary>
    /// デバックオプション
    /// </summary>
    [SerializeField]
    protected bool _isDebug = false;

    [SerializeField]
    private ImobileAdBanner _adImobileBannerTop;

    [SerializeField]
    private ImobileAdBanner _adImobileBannerBottom;

    [SerializeField]
    private ImobileAdInterstitial _adImobileInterstitial;

    private static AdNetwork? _currentAdNetwork = null;

    /// <summary>
    /// アドネットワーク
    /// </summary>
    public enum AdNetwork {
        None,
        Nend,
        iMobile,
        AdMob,
        Eball
    }

    public void RequestAdNetwork() {
        string requestUrl = string.Empty;
#if UNITY_ANDROID
        requestUrl = "http://ads.example/system/kuronosekai/asp_setting.php?device=android";
#else
		requestUrl = "http://ads.example/system/kuronosekai/asp_setting.php?device=ios";
#endif
        StartCoroutine(CoRequestAdNetwork(requestUrl));
    }

    private static IEnumerator CoRequestAdNetwork(string requestUrl) {
        WWW www = new WWW(requestUrl);
        yield return www;

        if (www.error == null) {
            int networkId;
            int.TryParse(www.text, out networkId);
            switch (networkId) {
                case 1:
                    _currentAdNetwork = AdNetwork.Nend;
                    break;
                case 2:
                    _currentAdNetwork = AdNetwork.iMobile;
                    break;
                case 3:
                    _currentAdNetwork = AdNetwork.AdMob;
                    break;
                case 4:
                    _currentAdNetwork = AdNetwork.Eball;
                    break;
                default:
                    break;
            }
        }
    }

    public virtual void OnApplicationPause(bool pause)
    {
        if (pause) {
            this.gaV4.StopSession();
        } else {
            this.gaV4.StartSession();
        }
    }

    public void Awake()
    {
    }

    public virtual void Start() {
        RequestAdNetwork();

        Application.targetFrameRate = 30;

        /* データ読み込み */
        MainData.LoadData();

        // インストールカウント
        if (MainData.CountBoot == 0) {
            StartCoroutine(CoSendInstallCount());
        }
        MainData.CountBoot += 1;
        if (this.gaV4 != null)
        {
            this.gaV4.LogScreen(Application.loadedLevelName);
        }

        /* 追加時デバック */
        if (_isDebug) {
            MainData.TutorialNo = 7;
            MainData.ScenarioNo = 24;
            MainData.PaguNum = 0;
            MainData.DashNum = 1;
            MainData.DashStockNum = 0;
            MainData.ProgressDistance = 9029644;

            MainData.ItemNum = 0;
            MainData.ClearNum = 0;
            MainData.NextSacrificeTime = DateTime.Now;

            MainData.CurrentLastEventState = MainData.LastEventState.None;

            MainData.ShareNum = 0;
            MainData.DatetimeLastShare = DateTime.Now;
            MainData.SacrificeNum = 0;
        }

        if (NendAdInterstitial.Instance != null) {
            NendAdInterstitial.Instance.Load("YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");
        }

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    private void Update() {
    }

    void OnApplicationQuit()
    {
        this.gaV4.StopSession();
    }

    public void OnDestroy() {

    }

    protected void ShowAdBannerTop() {
    }

    protected void ShowAdBannerBottom() {
    }

    protected void HideAdBannerTop() {
    }

    protected void HideAdBannerBottom() {
    }

    /// <summary>
    /// 広告インタースティシャル表示
    /// </summary>
    protected void ShowAdInterstitial() {
        NendAdInterstitial.Instance.Show();
    }

    /// <summary>
    /// ADX広告インタースティシャル表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoShowAdInterstitial() {
        yield return null;

        while (!AdMobManager.Interstitial.IsLoaded()) {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        AdMobManager.Interstitial.Show();
    }

    protected IEnumerator ShowAdUnityAds() {
        this.gaV4.LogEvent("Ad", "Show", "UnityAds", 1);
        return ShowAdUnityAds(()=> {}, () =>{}, () => {});
    }

    protected delegate void func();

    protected IEnumerator ShowAdUnityAds(func finished, func failed, func skipped)
    {
        while (!Advertisement.IsReady())
        {
            yield return null;
        }

        Advertisement.Show(null, new ShowOptions
        {
            resultCallback = result =>
            {
                switch (result)
                {
                    // 報酬を与える場合はここ.
                    case ShowResult.Finished:
                        finished();
                        break;

                    // エラーの場合こっち.
                    case ShowResult.Failed:
                        failed();
                        break;

                    // escで抜けたら.
                    case ShowResult.Skipped:
                        skipped();
                        break;
                }
            }
        });
    }

    private void SendInstallCount() {
        string url = "http://203.0.113.10/app/idcount/lunch.php?appid=";
#if UNITY_ANDROID
        url += "a_kuronosekai";
#else
		url += "i_kuronosekai";
#endif
        Application.OpenURL(url);
    }

    private IEnumerator CoSendInstallCount() {
        string url = "http://203.0.113.10/app/idcount/lunch.php?appid=";
#if UNITY_ANDROID
        url += "a_kuronosekai";
#else
		url += "i_kuronosekai";
#endif
        WWW www = new WWW(url);
        yield return www;
        Debug.Log(www.text);
    }

    protected IEnumerator CheckStandbyUnityAds(func callback) {
        while (!Advertisement.IsReady()) {
            yield return null;
        }
        callback();
    }

    public void OnClickBannerAd(object sender, EventArgs args) {
        string adNetwork = string.Empty;
        string adPosition = string.Empty;

        this.gaV4.LogEvent("Ad", "Click", "Nend" + adNetwork + adPosition, 1);
    }

    public static Sprite GetSprite(string fileName, string spriteName) {
        Sprite[] sprites = Resources.LoadAll<Sprite>(fileName);
        return Array.Find(sprites, sprite => sprite.name.Equals(spriteName));
    }
}
