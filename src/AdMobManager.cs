using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour {
    // アンドロイド

    [SerializeField]
    private string _androidBannerTopId;

    [SerializeField]
    private string _androidBannerBottomId;

    [SerializeField]
    private string _androidInterstitialId;

    // iPhone

    [SerializeField]
    private string _iosBannerTopId;

    [SerializeField]
    private string _iosBannerBottomId;

    [SerializeField]
    private string _iosInterstitialId;

    /// <summary>
    /// トップバナー
    /// </summary>
    private BannerView _bannerTop;

    /// <summary>
    /// ボトムバナー
    /// </summary>
    private BannerView _bannerBottom;

    private static InterstitialAd _interstitial;
    public static InterstitialAd Interstitial {
        get {
            return _interstitial;
        }
    }

    private static AdRequest _request;

    private bool _isCloseInterstitial;

    private void Awake() {
        this.RequestInterstitial();
        this.RequestBannerTop();
        MainSystem.OnChangePageMode +=
            delegate (MainSystem.PageMode mode) {
                switch (mode) {
                    case MainSystem.PageMode.Click:
                        this.RequestBannerTop();
                        break;
                    default:
                        _bannerTop.Hide();
                        break;
                }
            };
        this.RequestBannerBottom();
    }

    void Start() {

    }

    void Update() {

    }

    /// <summary>
    /// バナートップリクエスト発行
    /// </summary>
    public void RequestBannerTop() {
        string bannerId = string.Empty;
#if UNITY_ANDROID
        bannerId = _androidBannerTopId;
#elif UNITY_IOS
		bannerId = _iosBannerTopId;
#else
        bannerId = _androidBannerTopId;
#endif
        if (this._bannerTop != null) {
            this._bannerTop.Destroy();
        }

        this._bannerTop = new BannerView(bannerId, AdSize.Banner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder().Build();
        this._bannerTop.LoadAd(request);
    }

    /// <summary>
    /// バナーボトムリクエスト発行
    /// </summary>
    public void RequestBannerBottom() {
        string bannerId = string.Empty;
#if UNITY_ANDROID
        bannerId = _androidBannerBottomId;
#elif UNITY_IOS
		bannerId = _iosBannerBottomId;
#else
        bannerId = _androidBannerBottomId;
#endif

        this._bannerBottom = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder().Build();
        this._bannerBottom.LoadAd(request);
    }

    public void RequestInterstitial() {
        string adUnitId = string.Empty;
#if UNITY_ANDROID
        adUnitId = _androidInterstitialId;
#elif UNITY_IOS
		adUnitId = _iosInterstitialId;
#else
        adUnitId = _androidInterstitialId;
#endif
        if (_isCloseInterstitial) {
            _interstitial.Destroy();
        }

        _interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        _request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        _interstitial.LoadAd(_request);
        _interstitial.AdClosed +=
            delegate (object sender, System.EventArgs e) {
                _isCloseInterstitial = true;
                this.RequestInterstitial();
            };
        _isCloseInterstitial = false;
    }
}
