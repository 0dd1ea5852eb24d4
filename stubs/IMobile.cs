// Stand-in for the i-mobile ad plug-in's banner and interstitial components. Not the ad service: plain
// stand-ins; the game only holds fields of these types and asks nothing of them.
public class ImobileAdBanner : UnityEngine.MonoBehaviour { }

public class ImobileAdInterstitial : UnityEngine.MonoBehaviour { }
