/*
 * Endlessly types random characters into the label, one per frame. Each character is prepended, so
 * new text appears at the start, and old lines are trimmed from the end.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UILabelGibberish : MonoBehaviour {

    UILabel mLabel;

    public string validCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ          12345678901234567890          !@#$%^&*()_{}|L:<>?";

    void Start () {
        mLabel = GetComponent<UILabel> ();
        StartCoroutine (BeAwesome ());
    }

    IEnumerator BeAwesome () {
        while (true) {
            int lines = 0;
            // Random.Range is rolled again on every check, so the limit is not fixed per batch:
            // each pass compares against a new value from 5 to 24 lines, and likewise 20 to 79
            // characters per line.
            while (lines < UnityEngine.Random.Range (5, 25)) {
                int chars = 0;
                while (chars < UnityEngine.Random.Range (20, 80)) {
                    mLabel.text = GetRandomCharacter () + mLabel.text;
                    yield return null;
                    chars++;
                }
                mLabel.text = "\n" + mLabel.text;

                // Once the last newline sits past index 200, the text is cut at its last newline
                // twice, dropping the oldest lines at the end so the label stays bounded.
                if (mLabel.text.LastIndexOf ("\n") > 200) {
                    mLabel.text = mLabel.text.Substring (0, mLabel.text.LastIndexOf ("\n"));
                    mLabel.text = mLabel.text.Substring (0, mLabel.text.LastIndexOf ("\n"));
                }
                lines++;
            }
            // Appended to the end after each batch of lines, leaving a blank gap behind the older
            // text.
            mLabel.text += "\n\n";
        }
    }

    string GetRandomCharacter () {
        return validCharacters.Substring (UnityEngine.Random.Range (0, validCharacters.Length), 1);
    }
}
