/*
 * Switches a pause panel between two content sets. Every image and text object is hidden first,
 * then element 0 of each array is shown for "Puzzle" and element 1 for any other value.
 */
using UnityEngine;

public class PauseContentManager : MonoBehaviour {
    public GameObject[] imageObjects;
    public GameObject[] textObjects;

    public string currentContent = "Puzzle";

    void ChangeContent () {
        foreach (var item in imageObjects) {
            item.SetActive (false);
        }
        foreach (var item in textObjects) {
            item.SetActive (false);
        }
        // Any value other than "Puzzle", including "DemoSheet", selects index 1, so both arrays
        // need at least two entries.
        if (currentContent == "Puzzle") {
            imageObjects [0].SetActive (true);
            textObjects [0].SetActive (true);
        } else {
            imageObjects [1].SetActive (true);
            textObjects [1].SetActive (true);
        }
    }

    public void SetPuzzle () {

        currentContent = "Puzzle";
        ChangeContent ();
    }

    public void SetDemo () {

        currentContent = "DemoSheet";
        ChangeContent ();
    }
}
