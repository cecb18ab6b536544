/*
 * Plays a full-screen video when this object's collider is tapped or StartPlay is called. A path
 * without "Video" becomes "Video/<path>.m4v". When streamingAssetsPath contains ":/", CopyVideoCo
 * first copies the file to persistentDataPath and playback uses that copy.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class VideoHandler : MonoBehaviour {

    public string path;

    bool isPlaying = false;
    public float defaultVolume = .35f;

    void OnEnable () {
        FingerGestures.OnTap += TestHittingMe;
    }

    void OnDisable () {
        FingerGestures.OnTap -= TestHittingMe;
    }

    void TestHittingMe (Vector2 pos) {
        // Each camera casts a ray from the current mouse or touch position rather than the tap
        // position passed in. The first camera whose nearest hit is this collider starts playback.
        foreach (Camera cam in FindObjectsOfType(typeof(Camera)) as Camera[]) {
            Ray ray = cam.ScreenPointToRay (Input.mousePosition);
            RaycastHit hitInfo;
            if (Physics.Raycast (ray, out hitInfo)) {
                // test if this collider is the one we hit
                if (hitInfo.collider == collider) {
                    // this is the code that gets executed when this mesh gets hit
                    StartPlay ();
                    return;
                }
            }
        }
    }

    public void StartPlay () {
        StartCoroutine (PlayVideoCo ());
    }

    IEnumerator PlayVideoCo () {
        isPlaying = true;
        yield return null;
        if (path != string.Empty) {
            // Only paths without "Video" get the prefix and extension, so the rewritten path is
            // left alone on later plays.
            if (!path.Contains ("Video")) {
                path = "Video/" + path + ".m4v";
            }
            if (Application.streamingAssetsPath.Contains (":/")) {
                // Waits for the copy; if it timed out, path is unchanged and the relative path is
                // played.
                yield return StartCoroutine (CopyVideoCo ());
            }
            Debug.Log ("Video Path: " + path);
            Handheld.PlayFullScreenMovie (path, Color.black, FullScreenMovieControlMode.CancelOnInput);
        }
        isPlaying = false;
    }

    IEnumerator CopyVideoCo () {
        string oldPath = path;
        string newPath = Path.Combine (Application.persistentDataPath, oldPath);
        // A file already at the copy location ends the copy at once.
        if (File.Exists (newPath)) {
            yield break;
        }
        if (!Directory.Exists (Application.persistentDataPath + "/Video/")) {
            Directory.CreateDirectory (Application.persistentDataPath + "/Video/");
        }
        string existPath = Path.Combine (Application.streamingAssetsPath, oldPath);

        WWW www = new WWW (existPath);
        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone) {
            // Abandons the read after 5 seconds of real time and disposes of the request.
            if (Time.realtimeSinceStartup - startTime > 5f) {
                Debug.Log ("timed out");
                www.Dispose ();
                yield break;
            }
            yield return null;
        }
        // path switches to the local copy only after a successful read, so playback then uses the
        // persistentDataPath file.
        path = newPath;
        File.WriteAllBytes (newPath, www.bytes);
        www.Dispose ();
    }
}
