/*
 * Shrinks this object uniformly from its starting x scale to zero over a quarter second of real
 * time, then destroys it.
 */
using System.Collections;
using UnityEngine;

public class SelectOrb : MonoBehaviour {
    void Start () {
        StartCoroutine (KILLME ());
    }

    IEnumerator KILLME () {
        float fadeTime = .25f;
        float startScale = transform.localScale.x;
        // Real time keeps the shrink running even while Time.timeScale is 0.
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + fadeTime) {
            // E.g. at 0.125 seconds, halfway through, every axis is half the starting x scale.
            transform.localScale = startScale * Vector3.one * (1 - (Time.realtimeSinceStartup - startTime) / fadeTime);
            yield return null;
        }
        Destroy (gameObject);
    }
}
