// Stand-in for the Facebook SDK: sign-in and the feed can't be had here, so it prints what it was asked to do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult { }

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        IsInitialized = true;
        Debug.Log("Facebook: SDK initialised");
        onInitComplete();
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        IsLoggedIn = true;
        Debug.Log("Facebook: user logged in");
        callback(new FBResult());
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
        string picture, string mediaSource, string actionName, string actionLink, string reference,
        Dictionary<string, string[]> properties) =>
        Debug.Log("Facebook feed: " + link + " " + linkName + " " + linkDescription);
}
