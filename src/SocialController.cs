/*
 * Static wrappers around the Prime31 Facebook Android plugin. Start initializes the plugin, and
 * the static methods check the session, start a login, test for the publish_actions permission,
 * and request it with the Everyone default audience.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class SocialController : MonoBehaviour {
    void Start () {
        FacebookAndroid.init (true);
    }

    public static bool IsFacebookValid () {
        return FacebookAndroid.isSessionValid ();
    }

    public static void ShowLoginFacebook () {
        FacebookAndroid.login ();
    }

    public static bool HasPublishPermissionFacebook () {
        // Each entry is compared by its string form, so the returned list may hold any object
        // type; the first match returns true.
        var permissions = (List<object>)FacebookAndroid.getSessionPermissions ();

        foreach (var perm in permissions) {
            if (perm.ToString () == "publish_actions") {
                return true;
            }
        }
        return false;
    }

    public static void ReauthPublishFacebook () {
        string[] permissions = new string[] {
            "publish_actions"
        };

        FacebookAndroid.reauthorizeWithPublishPermissions (permissions, FacebookSessionDefaultAudience.Everyone);

    }

    private const string TWITTER_CONSUMER_KEY = "";
    private const string TWITTER_CONSUMER_SECRET = "";

}
