/*
 * Sets local y every frame, in edit mode too, from the angle between this object's up axis and
 * world up.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ViewerObjectTiltYPosition : MonoBehaviour {

    public float offset1;
    public float offset = 80f;
    public float offset2 = 50f;

    void Start () {
    }

    void Update () {
        Vector3 newLocalPos = transform.localPosition;
        float tiltAngle = Vector3.Angle (Vector3.up, transform.up) % 90f;
        // E.g. a 30 degree tilt with offset 80 gives 40; below x scale 1.1 that becomes 80 - 40 +
        // offset1, otherwise 40 + offset2. The modulo makes a 100 degree tilt act like 10.
        newLocalPos.y = offset * Mathf.Abs (tiltAngle) / 60f;
        if (transform.localScale.x < 1.1f) {
            newLocalPos.y = offset - newLocalPos.y;
            newLocalPos.y += offset1;
        } else {
            newLocalPos.y += offset2;
        }
        transform.localPosition = newLocalPos;
    }
}
