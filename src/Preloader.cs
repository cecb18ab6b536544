/*
 * On Android, copies each listed data set's .xml and .dat from streaming assets into a QCAR folder
 * under persistent storage before loading scene 1 asynchronously; other platforms load at once.
 * StartTheMachine is the one place the load begins, and UpdateProgress mirrors it on the slider.
 */
using UnityEngine;
using System.Collections;

public class Preloader : MonoBehaviour
{
	public UISlider progressBar;
	public GameObject startButton;
	
	AsyncOperation loadingScene;
	
	// Use this for initialization
	void Start ()
	{
		if ( Application.platform == RuntimePlatform.Android )
		{
			StartCoroutine(CopyDataSets());			
		}
		else
		{
			StartTheMachine();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	void StartTheMachine ()
	{
		startButton.SetActive(false);
		progressBar.gameObject.SetActive(true);
		
		loadingScene = Application.LoadLevelAsync(1);
		StartCoroutine(UpdateProgress());

	}
	
	IEnumerator UpdateProgress ()
	{
		while ( !loadingScene.isDone )
		{
			progressBar.sliderValue = loadingScene.progress;
			
			yield return null;
		}
		// The loop exits without writing the final progress, so the bar is filled here.
		progressBar.sliderValue = 1f;
	}

	IEnumerator CopyDataSets()
	{
		// Ends in a slash because file names are appended directly, e.g. destination +
		// "MotW_Final.xml".
		string destination = Application.persistentDataPath + "/QCAR/";
		if (!System.IO.Directory.Exists(destination))
		{
			System.IO.Directory.CreateDirectory(destination);
		}

		string[] dataSetNames = new string[] {"MotW_Final"};

		foreach (string trackPack in dataSetNames)
		{
			string filePath = System.IO.Path.Combine (Application.streamingAssetsPath, "QCAR/" + trackPack + ".xml");
			
			// Read through WWW and awaited frame by frame, since on Android streaming assets sit
			// inside the package rather than as plain files.
			WWW www = new WWW(filePath);
			while (!www.isDone) {
				yield return null;
			}
			System.IO.File.WriteAllBytes(destination + trackPack + ".xml", www.bytes); 
			
			filePath = System.IO.Path.Combine (Application.streamingAssetsPath, "QCAR/" + trackPack + ".dat");
			
			www = new WWW(filePath);
			while (!www.isDone) {
				yield return null;
			}
			System.IO.File.WriteAllBytes(destination + trackPack + ".dat", www.bytes); 
			
			Debug.Log("copied from " + filePath + " to " + destination);
		}

		// The load starts only once every data set is written.
		StartTheMachine();
	}
}
