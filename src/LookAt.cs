/*
 * Turns this object toward target every frame, also in the editor. An unset target falls back to
 * the main camera, and the frame is skipped while none exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{

    public Transform target;
    public bool useTargetUp;

    void Start()
    {


    }

    void Update()
    {
        if (target == null)
        {
            if (Camera.main)
            {
                target = Camera.main.gameObject.transform;
            }
            else
            {
                return;
            }
        }

        // With useTargetUp, the object's up follows target.up instead of world up.
        if (useTargetUp)
        {
            transform.LookAt(target, target.up);

        }
        else
        {
            transform.LookAt(target);
        }

    }
}
