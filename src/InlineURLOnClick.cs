/*
 * On OnClick, opens url in a web view through EtceteraAndroid.
 */
using UnityEngine;

public class InlineURLOnClick : MonoBehaviour
{

    public string url = "http://telranix.example";
    void OnClick()
    {
        EtceteraAndroid.showCustomWebView(url, false, false);
    }
}
