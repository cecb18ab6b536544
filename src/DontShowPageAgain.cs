/*
 * Stores a "don't show again" checkbox in PlayerPrefs, keyed by the checkbox object's name. On
 * enable it restores the box, and if the box was checked it shows the alternative object in place
 * of this page. On disable it saves the box state.
 */
using System.Collections;
using UnityEngine;

public class DontShowPageAgain : MonoBehaviour {
    public UICheckbox dontShowCheckbox;

    public GameObject showThisInstead;

    void OnEnable () {
        StartCoroutine ("EnableCoroutine");
    }

    IEnumerator EnableCoroutine () {
        yield return new WaitForSeconds (0.01f);
        var shouldIShow = PlayerPrefs.GetInt (dontShowCheckbox.name, 0) == 0;
        dontShowCheckbox.isChecked = !shouldIShow;
        if (!shouldIShow) {
            showThisInstead.SetActive (true);
            // Deactivating this page runs OnDisable, which writes the still-checked state back, so
            // the stored value stays 1.
            gameObject.SetActive (false);
        }
        StopCoroutine ("EnableCoroutine");
    }

    void OnDisable () {
        StopAllCoroutines ();
        PlayerPrefs.SetInt (dontShowCheckbox.name, dontShowCheckbox.isChecked ? 1 : 0);
        PlayerPrefs.Save ();
    }
}
