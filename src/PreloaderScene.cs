/*
 * Shows a loading bar while opening mainSceneName. On Android it first copies each listed data
 * set's .xml and .dat files from StreamingAssets to a folder on external storage, skipping files
 * already present. Both steps run as coroutines that update loadingBar.sliderValue each frame, and
 * the copy starts the scene load only after its last file is written.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PreloaderScene : MonoBehaviour
{

    public string mainSceneName;
    public UISlider loadingBar;

    private AsyncOperation loadingOp;
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(CopyDataSets());
        }
        else
        {
            StartCoroutine(LoadScene());
        }
    }

    IEnumerator CopyDataSets()
    {
        var dataSetNames = new string[]{
            "BoxArt",
            "Planets_Poster",
            "MapOfTheWorld",
            "StonesAndChips"
        };

        string appPath = "/sdcard/com.telranix.solarchart/";

        // The two extensions are checked separately, so a set whose .xml exists but whose .dat is
        // missing copies only the .dat.
        for (int x = 0; x < dataSetNames.Length; ++x)
        {
            var fileName = dataSetNames[x];

            if (Directory.Exists("/mnt/" + appPath) == false)
            {
                Directory.CreateDirectory("/mnt/" + appPath);
            }

            var filePath = string.Empty;
            WWW www;

            if (File.Exists(appPath + fileName + ".xml") == false)
            {
                Debug.Log("Copying " + fileName + ".xml");
                // StreamingAssets are read through WWW rather than File because on Android they
                // sit inside the package.
                filePath = Path.Combine(Application.streamingAssetsPath, "QCAR/" + fileName + ".xml");
                www = new WWW(filePath);

                // The bar shows each file's own progress, so it restarts near 0 for every file
                // that is copied.
                while (!www.isDone)
                {
                    loadingBar.sliderValue = www.progress;
                    yield return null;
                }
                File.WriteAllBytes(appPath + fileName + ".xml", www.bytes);
            }
            else
            {
                Debug.Log("Found " + fileName + ".xml");
            }

            if (File.Exists(appPath + fileName + ".dat") == false)
            {
                Debug.Log("Copying " + fileName + ".dat");
                filePath = Path.Combine(Application.streamingAssetsPath, "QCAR/" + fileName + ".dat");
                www = new WWW(filePath);

                while (!www.isDone)
                {
                    loadingBar.sliderValue = www.progress;
                    yield return null;
                }
                File.WriteAllBytes(appPath + fileName + ".dat", www.bytes);
            }
        }
        StartCoroutine(LoadScene());
    }
    IEnumerator LoadScene()
    {
        // The bar then tracks the scene load's progress until the operation reports done.
        loadingOp = Application.LoadLevelAsync(mainSceneName);

        while (!loadingOp.isDone)
        {
            loadingBar.sliderValue = loadingOp.progress;
            yield return null;
        }
    }

    void Update()
    {

    }
}
