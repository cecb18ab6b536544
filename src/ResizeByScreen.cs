/*
 * Scales this object so local x and z match a fraction of the screen in UIRoot units, minus
 * padding, every frame and in edit mode too. CheckSize compares the current scale with the target
 * and calls ResizeMe only on a mismatch. ResizeMe writes width to x, and height (or width, when
 * scaleHeightByWidth is set) to z. It can then copy z to y and force z to 1.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResizeByScreen : MonoBehaviour {

    public bool scaleWidth;
    public int widthPadding;
    public bool scaleHeight;
    public int heightPadding;
    public bool zOne;
    public bool scaleHeightByWidth;
    public bool yIsZ;
    public float percentWidth = 1f;

    public float percentHeight = 1f;

    float scaleFactor = 1;

    void OnEnable () {
        CheckSize ();
    }

    // Update is called once per frame
    void Update () {
        CheckSize ();
    }

    UIRoot uiRoot;

    void CheckSize () {
        if (uiRoot == null) {
            uiRoot = FindObjectOfType (typeof(UIRoot)) as UIRoot;
        }

        // Converts pixels to UIRoot units; e.g. activeHeight 720 on a 1440-pixel-high screen gives
        // 0.5, so a 1280-wide screen with percentWidth 1 and widthPadding 20 targets x = 1280 *
        // 0.5 - 20 = 620.
        scaleFactor = (float)uiRoot.activeHeight / (float)Screen.height;
        if (scaleWidth) {
            if (transform.localScale.x != Screen.width * scaleFactor * percentWidth - widthPadding) {
                // Returning early is enough because ResizeMe recomputes every enabled axis, not
                // just the one that differed.
                ResizeMe ();
                return;
            }
        }
        if (scaleHeight) {
            // With zOne set, ResizeMe forces z to 1, so this comparison stays unequal and ResizeMe
            // runs again every frame.
            if (transform.localScale.z != Screen.height * scaleFactor * percentHeight - heightPadding) {
                ResizeMe ();
                return;
            }
        } else if (scaleHeightByWidth) {
            if (transform.localScale.z != Screen.width * scaleFactor * percentWidth - widthPadding) {
                ResizeMe ();
                return;
            }
        }
    }

    void ResizeMe () {
        Vector3 newScale = transform.localScale;
        if (scaleWidth) {
            newScale.x = Screen.width * scaleFactor * percentWidth - widthPadding;
        }
        if (scaleHeight) {
            newScale.z = Screen.height * scaleFactor * percentHeight - heightPadding;
            if (yIsZ) {
                newScale.y = newScale.z;
            }
            if (zOne) {
                newScale.z = 1f;

            }
        } else if (scaleHeightByWidth) {
            newScale.z = Screen.width * scaleFactor * percentWidth - widthPadding;
            if (yIsZ) {
                newScale.y = newScale.z;
            }
            if (zOne) {
                newScale.z = 1f;

            }
        }

        transform.localScale = newScale;
    }
}
