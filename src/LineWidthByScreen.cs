/*
 * Fits the attached UILabel's line width to the screen, minus offset, on enable.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LineWidthByScreen : MonoBehaviour {
    public int offset = 40;
    void OnEnable()
    {
        this.GetComponent<UILabel>().lineWidth = Screen.width - offset;
    }
}
