// Stand-in for the nend ad plug-in (NendUnityPlugin.AD). Not the ad service: a plain stand-in that prints what
// it is asked; the interstitial shows once it was asked to load.
namespace NendUnityPlugin.AD
{
    public sealed class NendAdInterstitial
    {
        public static NendAdInterstitial Instance { get; } = new NendAdInterstitial();
        bool loaded;

        public void Load(string apiKey, string spotId)
        {
            loaded = true;
            UnityEngine.PlayerLoop.Log("nend: interstitial " + spotId + " loaded");
        }

        public void Show() => UnityEngine.PlayerLoop.Log(loaded ? "nend: interstitial shown" : "nend: interstitial not loaded");
    }
}
