/*
 * A lazily made singleton that shares AppInfo's app URL on Facebook, with the given text as the
 * link description.
 */
using System;
using Facebook.Unity;
using UnityEngine;

// Posts the game's link with a text through Facebook.
public class Sharing
{
    private static Sharing instance;
    public static Sharing Instance
    {
        get
        {
            if (instance == null)
                instance = new Sharing();
            return instance;
        }
    }

    public void FBShare(string text)
    {
        Uri url;
        // When the URL can't be parsed, url is left null and is passed on as is.
        Uri.TryCreate(AppInfo.Instance.AppUrl, UriKind.Absolute, out url);
        // The title is empty, and the text goes in as the description.
        FB.ShareLink(url, string.Empty, text);
    }
}
