/*
 * Drives the main menu's transition into one of three scenes. Start makes the progress bar and
 * each mode's fade-in objects transparent. A LoadXMode call then runs its mode's coroutine, and
 * startedOperation makes only the first request count. The coroutine fades out the menu and plays
 * the cloud animation, then after one second swaps the menu for that mode's loading screen and
 * fades it and the progress bar in. After another second it starts loading the scene
 * asynchronously and hands off to UpdateProgress, which mirrors load progress on the slider.
 */
using System.Collections;
using Prime31;
using UnityEngine;

public class SceneController : MonoBehaviour {
    public string ExploreSceneName = "ExploreMode";

    public GameObject mainMenuGUI;
    public GameObject cloudAnimation;
    public GameObject[] mainMenuFadeStuff;

    public GameObject ExploreModeLoadGUI;
    public GameObject[] ExploreModeFadeInStuff;
    public GameObject ExploreModeManualFadeInStuff;

    public string SeekAndFindSceneName = "SeekAndFindMode";

    public GameObject SeekAndFindLoadGUI;
    public GameObject[] SeekAndFindFadeInStuff;

    public string VirtualRealitySceneName = "LevelSelectGame";

    public GameObject VirtualRealityLoadGUI;
    public GameObject[] VirtualRealityFadeInStuff;
    public GameObject VirtualRealityManualFadeInStuff;

    public UISlider progressBar;
    public GameObject[] progressBarFadeAssets;

    AsyncOperation loadingScene;
    /// <summary>
    /// Set by the first Load call and never cleared, so any later load request on this instance is
    /// ignored.
    /// </summary>
    bool startedOperation;

    void Start () {
        FingerGestures.ResetAll ();
        foreach (var g in progressBarFadeAssets) {
            // A 0.01 second tween to alpha 0 hides these at once so they can later fade in over
            // one second.
            TweenAlpha.Begin (g, 0.01f, 0f);
        }
        foreach (var g in ExploreModeFadeInStuff) {
            TweenAlpha.Begin (g, 0.01f, 0f);
        }
        foreach (var g in SeekAndFindFadeInStuff) {
            TweenAlpha.Begin (g, 0.01f, 0f);
        }
        foreach (var g in VirtualRealityFadeInStuff) {
            TweenAlpha.Begin (g, 0.01f, 0f);
        }
    }

    void LoadExploreMode () {
        if (startedOperation) {
            return;
        }
        startedOperation = true;
        StartCoroutine (ExploreEnum ());
    }

    IEnumerator ExploreEnum () {

        foreach (var g in mainMenuFadeStuff) {
            TweenAlpha.Begin (g, 1f, 0f);
        }
        cloudAnimation.animation.Play ();
        // The one-second wait matches the one-second fade-out, so the menu is only deactivated
        // once it is transparent.
        yield return new WaitForSeconds (1f);

        mainMenuGUI.SetActive (false);
        ExploreModeLoadGUI.SetActive (true);
        progressBar.gameObject.SetActive (true);
        // Reset to 0 before the bar fades in so a stale value never shows.
        progressBar.sliderValue = 0;
        foreach (var g in ExploreModeFadeInStuff) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        foreach (var g in progressBarFadeAssets) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        ExploreModeManualFadeInStuff.SetActive (true);
        yield return new WaitForSeconds (1f);

        // Loading begins only after the fade-in wait, so the loading screen is fully visible
        // before the new scene takes over.
        loadingScene = Application.LoadLevelAsync (ExploreSceneName);
        StartCoroutine (UpdateProgress ());
    }

    void LoadSeekAndFindMode () {
        if (startedOperation) {
            return;
        }
        startedOperation = true;
        StartCoroutine (SeekAndFindEnum ());
    }

    /// <summary>
    /// Same sequence as ExploreEnum except that this mode has no manually activated object.
    /// </summary>
    IEnumerator SeekAndFindEnum () {
        foreach (var g in mainMenuFadeStuff) {
            TweenAlpha.Begin (g, 1f, 0f);
        }
        cloudAnimation.animation.Play ();
        yield return new WaitForSeconds (1f);

        mainMenuGUI.SetActive (false);
        SeekAndFindLoadGUI.SetActive (true);
        progressBar.gameObject.SetActive (true);
        progressBar.sliderValue = 0;
        foreach (var g in SeekAndFindFadeInStuff) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        foreach (var g in progressBarFadeAssets) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        yield return new WaitForSeconds (1f);

        loadingScene = Application.LoadLevelAsync (SeekAndFindSceneName);
        StartCoroutine (UpdateProgress ());
    }

    void LoadVirtualRealityMode () {
        if (startedOperation) {
            return;
        }
        startedOperation = true;
        StartCoroutine (VirtualRealityEnum ());
    }

    /// <summary>
    /// Same sequence as ExploreEnum, using the virtual reality scene name, loading screen and fade
    /// objects.
    /// </summary>
    IEnumerator VirtualRealityEnum () {
        foreach (var g in mainMenuFadeStuff) {
            TweenAlpha.Begin (g, 1f, 0f);
        }
        cloudAnimation.animation.Play ();
        yield return new WaitForSeconds (1f);

        mainMenuGUI.SetActive (false);
        VirtualRealityLoadGUI.SetActive (true);
        progressBar.gameObject.SetActive (true);
        progressBar.sliderValue = 0;
        foreach (var g in VirtualRealityFadeInStuff) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        foreach (var g in progressBarFadeAssets) {
            TweenAlpha.Begin (g, 1f, 1f);
        }
        VirtualRealityManualFadeInStuff.SetActive (true);
        yield return new WaitForSeconds (1f);

        loadingScene = Application.LoadLevelAsync (VirtualRealitySceneName);
        StartCoroutine (UpdateProgress ());
    }

    IEnumerator UpdateProgress () {
        while (!loadingScene.isDone) {
            // Polled once per frame until the load completes; the bar is set to 1 afterwards
            // because the last progress value seen can be below 1.
            progressBar.sliderValue = loadingScene.progress;
            yield return null;
        }

        progressBar.sliderValue = 1f;
    }
}
