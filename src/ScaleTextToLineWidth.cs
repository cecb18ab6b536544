using UnityEngine;

public class ScaleTextToLineWidth : MonoBehaviour {

    public float maxScale;
    public float maxScaleChars;
    public float minScale;

    public float minScaleChars;

    void Start () {
        myLabel = GetComponent<UILabel> ();
        oldText = myLabel.text;
    }

    UILabel myLabel;
    string oldText;

    // Update is called once per frame
    void Update () {
        if (myLabel.text != oldText) {
            ResizeText ();
            oldText = myLabel.text;
        }
    }

    /// <summary>
    /// Scale is interpolated between minScale and maxScale from the text length, then clamped.
    /// </summary>
    void ResizeText () {
        Vector3 newScale = transform.localScale;
        // Lerp clamps its t to 0..1, so the later clamps only guard reversed min/max settings.
        float scaleToSet = Mathf.Lerp (minScale, maxScale, ((myLabel.text.Length - minScaleChars) / (maxScaleChars - minScaleChars)));
        if (scaleToSet > maxScale) {
            scaleToSet = maxScale;
        }
        if (scaleToSet < minScale) {
            scaleToSet = minScale;
        }
        // Only x and y change; z is kept.
        newScale.x = newScale.y = scaleToSet;
        transform.localScale = newScale;
    }


}
