/*
 * Marks the player as registered in PlayerPrefs and stores a login: the e-mail itself, or facebook
 * after a Facebook login. The Facebook path asks for public_profile and email, and registers only
 * when the result has no error and was not cancelled; otherwise it calls fail, if one was given.
 * The e-mail path registers at once and never calls fail. IsRegistered reads the flag back.
 */
using System;
using Facebook.Unity;
using UnityEngine;

// Signs the player in (Facebook or e-mail) and keeps the registration in PlayerPrefs.
public class AppUsers : MonoBehaviour
{
    public static AppUsers Instance;

    public static bool IsRegistered
    {
        get { return PlayerPrefs.GetInt("UserRegistered", 0) == 1; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void LoginFBAndRegisterUser(Action success, Action fail = null)
    {
        FB.LogInWithReadPermissions(new[] { "public_profile", "email" }, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
            {
                if (fail != null)
                    fail();
                return;
            }
            Register("facebook");
            if (success != null)
                success();
        });
    }

    public void LoginEmailAndRegisterUser(string email, Action success, Action fail = null)
    {
        Register(email);
        if (success != null)
            success();
    }

    private void Register(string login)
    {
        PlayerPrefs.SetString("UserLogin", login);
        PlayerPrefs.SetInt("UserRegistered", 1);
        PlayerPrefs.Save();
    }
}
