/*
 * Keeps exactly one of a set of objects active, picking a random one on each enable. It rerolls so
 * the same object is not picked twice in a row when there is more than one.
 */
using UnityEngine;

public class RandomlyActivateOneOnEnable : MonoBehaviour {

    public GameObject[] objectsToRandomize;
    GameObject lastObject;

    void Start () {
        // Start runs after the first OnEnable, so this second pass repicks with element 0 excluded
        // whenever there are two or more entries.
        lastObject = objectsToRandomize [0];
        OnEnable ();
    }

    void OnEnable () {
        foreach (GameObject g in objectsToRandomize) {
            g.SetActive (false);
        }
        GameObject nextObject = objectsToRandomize [Random.Range (0, objectsToRandomize.Length)];
        while (nextObject == lastObject && objectsToRandomize.Length > 1) {
            nextObject = objectsToRandomize [Random.Range (0, objectsToRandomize.Length)];
        }

        nextObject.SetActive (true);
        lastObject = nextObject;
    }
}
