/*
 * Opens pathToOpen in an Android web view when the object is clicked.
 */
using UnityEngine;

public class OpenURLOnClick : MonoBehaviour {

    public string pathToOpen;

    void OnClick () {
        Debug.LogWarning ("Open Link: " + pathToOpen);
        EtceteraAndroid.showWebView (pathToOpen);
    }
}
