/*
 * Captures a watermarked screenshot, previews it, and saves it to the gallery or posts it to
 * Facebook. ProcessScreenshot writes a numbered PNG, waits for it, loads it into the preview
 * material, and slides this panel into view; SaveLocal and SaveFacebook rely on that file and
 * texture. The Facebook path chains event handlers: log in if the session is invalid, reauthorize
 * if publish permission is missing, then JPEG-encode the preview and post it. HandlePost and the
 * failure handlers switch the status objects. LateUpdate turns and resizes the preview whenever
 * orientation differs from capture time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;
using UnityEngine;

public class SocialPictureSharing:MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance, giving other code a static reference to it.
    /// </summary>
    public static SocialPictureSharing instance;
    /// <summary>
    /// Screenshot counter, loaded from and saved to the "ssIndex" preference so file numbers keep
    /// rising across sessions.
    /// </summary>
    int ssIndex;
    string fileName;
    string filePath;

    public string screenShotPrefix = "Screenshot";

    public GameObject screenshotPreviewObject;
    public Renderer screenshotPreviewObjectRend;

    public GameObject saveSuccessful;
    public GameObject savePending;
    public GameObject saveFailed;
    public GameObject imageProcessing;

    public AudioClip shutterSound;
    public Texture watermark;

    public string facebookFlavorText = "TAKEN WITH GENERICPOPARTITLE3D";
    void Awake () {
        // Records orientation at startup; ProcessScreenshot refreshes it at each capture so
        // LateUpdate can compare against it.
        startHorz = Screen.width > Screen.height;
        instance = this;
        ssIndex = PlayerPrefs.GetInt ("ssIndex", 0);
    }

    public void CaptureScreenshotShowPrompt () {

        StartCoroutine (ProcessScreenshot ());
    }

    public void SaveLocal () {
        // The gallery copy is made only when the captured file exists; the success object is
        // activated in both cases.
        if (System.IO.File.Exists (filePath)) {
            EtceteraAndroid.saveImageToGallery (filePath, "Dorvivia");
        }
        saveSuccessful.SetActive (true);
    }

    public void SaveFacebook () {
        // With no network the pending state is skipped and failure is shown immediately.
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            saveFailed.SetActive (true);
            return;
        }
        savePending.SetActive (true);
        // Posting directly needs both a valid session and publish_actions; otherwise the login and
        // reauthorization chain runs and ends in PostImageFacebook.
        if (!SocialController.IsFacebookValid () || !SocialController.HasPublishPermissionFacebook ()) {
            Debug.Log ("Log in");

            LoginToPublish ();
        } else {
            Debug.Log ("Post Image");
            StartCoroutine (PostImageFacebook ());
        }
    }

    IEnumerator PostImageFacebook () {
        yield return null;
        // Encodes the preview texture at quality 100; the texture is the Texture2D assigned by
        // ProcessScreenshot, and the loop below polls isDone once per frame.
        JPGEncoder jpgEncoder = new JPGEncoder ((Texture2D)screenshotPreviewObjectRend.material.mainTexture, 100);
        Debug.Log ("JPGEncoder started");
        while (!jpgEncoder.isDone) {
            Debug.Log ("JPGEncoder working...");
            yield return null;
        }
        Debug.Log ("JPGEncoder finished");
        var bytes = jpgEncoder.GetBytes ();
        // The result arrives later in HandlePost; the log after this line only marks that the
        // request was sent.
        Facebook.instance.postImage (bytes, facebookFlavorText, HandlePost);
        Debug.Log ("Posted to Facebook");
    }

    private void LoginToPublish () {
        if (!SocialController.IsFacebookValid ()) {
            // Both handlers are subscribed before login starts, and each handler removes both, so
            // only one outcome is handled per attempt.
            FacebookManager.loginFailedEvent += onFacebookLoginFailed;
            FacebookManager.preLoginSucceededEvent += onFacebookLoginSuccess;
            Debug.Log ("Login SocialController.ShowLoginFacebook");
            SocialController.ShowLoginFacebook ();

        } else {
            Debug.Log ("Login onFacebookLoginSuccess");
            // An existing session skips login and goes straight to the permission check.
            onFacebookLoginSuccess ();
        }
    }

    private void onFacebookLoginFailed (Prime31.P31Error obj) {
        FacebookManager.loginFailedEvent -= onFacebookLoginFailed;
        FacebookManager.preLoginSucceededEvent -= onFacebookLoginSuccess;
        savePending.SetActive (false);
        saveFailed.SetActive (true);

    }

    private void onFacebookLoginSuccess () {
        FacebookManager.loginFailedEvent -= onFacebookLoginFailed;
        FacebookManager.preLoginSucceededEvent -= onFacebookLoginSuccess;

        // Without publish_actions, posting waits for the reauthorization result; with it, posting
        // starts at once.
        if (!SocialController.HasPublishPermissionFacebook ()) {
            SocialController.ReauthPublishFacebook ();
            FacebookManager.reauthorizationSucceededEvent += onReauthorizeSuccess;
            FacebookManager.reauthorizationFailedEvent += onReauthorizeFailed;
        } else {
            onReauthorizeSuccess ();
        }
    }

    void onReauthorizeSuccess () {
        FacebookManager.reauthorizationSucceededEvent -= onReauthorizeSuccess;
        FacebookManager.reauthorizationFailedEvent -= onReauthorizeFailed;

        StartCoroutine (PostImageFacebook ());
    }

    void onReauthorizeFailed (Prime31.P31Error obj) {
        FacebookManager.reauthorizationSucceededEvent -= onReauthorizeSuccess;
        FacebookManager.reauthorizationFailedEvent -= onReauthorizeFailed;
        savePending.SetActive (false);
        saveFailed.SetActive (true);
    }

    public void HandlePost (string message, object result) {
        savePending.SetActive (false);
        // A non-empty message means the post failed; on success, result is read as a dictionary
        // and its "id" entry is opened in a web view.
        if (!message.isNullOrEmpty ()) {
            Debug.Log ("err: " + message);
            saveFailed.SetActive (true);
            return;
        }

        var sb = new StringBuilder ("Post Results\n");

        var dict = result as Dictionary<string,object>;
        foreach (var key in dict.Keys) {
            sb.Append (key);
            sb.Append (" : ");
            sb.Append (dict [key]);
            sb.AppendLine ();
        }
        EtceteraAndroid.showWebView ("https://facebook.com/" + dict ["id"]);

    }

    public void ClosePrompt () {
        savePending.SetActive (false);
        saveSuccessful.SetActive (false);
        saveFailed.SetActive (false);
        // Stops any running tween on this panel before sliding it to local y 1200, so the open and
        // close moves cannot overlap.
        iTween.Stop (gameObject);
        iTween.MoveTo (gameObject, iTween.Hash ("position", transform.localPosition.WithY (1200), "time", 1, "islocal", true));
    }

    IEnumerator ProcessScreenshot () {
        imageProcessing.SetActive (true);
        // The capture waits until unused assets have been unloaded.
        yield return Resources.UnloadUnusedAssets ();
        NGUITools.PlaySound (shutterSound);
        // The counter is incremented and saved before the capture, so a capture that never
        // completes still uses up its number.
        ssIndex++;
        PlayerPrefs.SetInt ("ssIndex", ssIndex);
        PlayerPrefs.Save ();
        yield return null;
        // Example: index 7 gives DorviviaScreenshot007.png.
        fileName = string.Format ("DorviviaScreenshot{0:000}.png", ssIndex);
        filePath = Application.persistentDataPath + "/" + fileName;
        Camera uiCam = UICamera.mainCamera;
        // Disabling the UI camera keeps the interface out of the shot; it is enabled again right
        // after the capture call.
        uiCam.enabled = false;
        // The watermark is a 100 by 60 rectangle; e.g. on a 1280 by 720 screen it starts at (1160,
        // 640).
        var drawPosition = new Rect (Screen.width - 120, Screen.height - 80, 100, 60);
        // Drawing after WaitForEndOfFrame puts the watermark onto the rendered frame that
        // CaptureScreenshot saves.
        yield return new WaitForEndOfFrame ();
        Graphics.DrawTexture (drawPosition, watermark);
        startHorz = Screen.width > Screen.height;
        // On mobile a relative name is written under persistentDataPath, where filePath points;
        // the file appears later, hence the polling loop below.
        Application.CaptureScreenshot (fileName);
        uiCam.enabled = true;

        Debug.Log ("Capture");

        while (!System.IO.File.Exists (filePath)) {
            yield return null;
        }
        Debug.Log ("Loading");
        // The initial size is replaced when the PNG is loaded into the texture.
        Texture2D tex2D = new Texture2D (Screen.width, Screen.height);

        var www = new WWW ("file://" + filePath);
        while (!www.isDone) {
            yield return null;
        }
        www.LoadImageIntoTexture (tex2D);
        screenshotPreviewObjectRend.material.mainTexture = tex2D;

        Debug.Log ("Finish Screen Capture");
        iTween.Stop (gameObject);
        // Slides the panel to local y 0 so the finished preview is on screen.
        iTween.MoveTo (gameObject, iTween.Hash ("position", transform.localPosition.WithY (0), "time", 1, "islocal", true));

        imageProcessing.SetActive (false);
    }

    bool startHorz;

    void LateUpdate () {
        // If orientation now differs from capture time, the preview is turned and its percentages
        // scaled by the aspect ratio. E.g. a landscape capture viewed at 720 by 1280 gives
        // percentWidth 0.075 * 1280 / 720 ≈ 0.133 and percentHeight 0.075 * 720 / 1280 ≈ 0.042.
        if (startHorz) {
            if (Screen.width < Screen.height) {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler (0, -90, 90);
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentWidth = .075f * Screen.height / Screen.width;
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentHeight = .075f * Screen.width / Screen.height;
            } else {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler (90, 180, 0);
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentWidth = .075f;
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentHeight = .075f;
            }
        } else {
            if (Screen.width < Screen.height) {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler (90, 180, 0);
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentWidth = .075f;
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentHeight = .075f;
            } else {
                screenshotPreviewObject.transform.localRotation = Quaternion.Euler (0, -90, 90);
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentWidth = .075f * Screen.height / Screen.width;
                screenshotPreviewObject.GetComponent<ResizeByScreen> ().percentHeight = .075f * Screen.width / Screen.height;
            }
        }
    }
}
