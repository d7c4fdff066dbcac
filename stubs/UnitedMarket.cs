// Stand-in for UnitedMarket's share utility: sharing can't be done here, so it prints what it was asked to share.
using UnityEngine;

namespace UnitedMarket
{
    public static class UM_ShareUtility
    {
        public static void TwitterShare(string status, Texture2D texture) =>
            Debug.Log("Twitter share: " + status + " [image: " + texture.name + "]");
    }
}
