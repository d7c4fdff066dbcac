// Stand-in for the Nend ad SDK: ads can't be shown here, so it prints what it was asked to do.
using UnityEngine;

namespace NendUnityPlugin.AD
{
    public class NendAdInterstitial
    {
        public static readonly NendAdInterstitial Instance = new NendAdInterstitial();

        public void Show() => Debug.Log("Nend: interstitial ad shown");
    }
}
