/*
 * Each time this object becomes active, it deactivates every object in hideThese.
 */
using UnityEngine;

public class DisableOthersOnEnable : MonoBehaviour {

    public GameObject[] hideThese;

    void OnEnable () {
        foreach (GameObject g in hideThese) {
            g.SetActive (false);
        }
    }
}
