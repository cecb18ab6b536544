/*
 * Puts one randomly chosen tip into the label each time the object is enabled.
 */
using UnityEngine;

public class RandomTips : MonoBehaviour {

    public string[] randomTips;

    public UILabel tipLabel;

    void OnEnable () {
        tipLabel.text = randomTips [Random.Range (0, randomTips.Length)];
    }
}
