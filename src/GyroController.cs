/*
 * Turns the object it sits on to follow the device gyroscope. OnEnable switches the gyro on and
 * calibrates in a fixed order: base orientation, a horizontal-only calibration from the current
 * attitude, a yaw-only base from the object's forward, and finally the reference rotation built
 * from the first two. Update then eases the local rotation each frame toward that base times the
 * converted, referenced attitude. ResetOrientation, reached by message, re-zeros the heading by
 * turning CameraPivot rather than this object.
 */
using UnityEngine;
using System.Collections;

/*  GyroController
	Modified for our purposes

    This object is to be attached to a Camera; the child of another object placed in the centre of the scene.
*/
public class GyroController : MonoBehaviour {
    private readonly Quaternion baseIdentity = Quaternion.Euler(90, 0, 0);

	public GameObject CameraPivot;
    private Quaternion cameraBase = Quaternion.identity;
    private Quaternion calibration = Quaternion.identity;
    private Quaternion baseOrientation = Quaternion.Euler(90, 0, 0);
    private Quaternion baseOrientationRotationFix = Quaternion.identity;

    private Quaternion referenceRotation = Quaternion.identity;

    protected void OnEnable()
    {
        Input.gyro.enabled = true;

        AttachGyro();
    }

    protected void Update()
    {
        // Moves 35% of the remaining way each frame, smoothing sensor jitter at a
        // frame-rate-dependent speed.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, cameraBase * (ConvertRotation(referenceRotation * Input.gyro.attitude) * Quaternion.identity), 0.35f);
    }

    /// <summary>
    /// Attaches gyro controller to the scene.
    /// </summary>
    private void AttachGyro()
    {
        ResetBaseOrientation();
        UpdateCalibration(true);
        UpdateCameraBaseRotation(true);
        // Must run last, as it reads the baseOrientation and calibration set by the calls above.
        RecalculateReferenceRotation();
    }

    private void UpdateCalibration(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fw = (Input.gyro.attitude) * (-Vector3.forward);
            // Only the direction in the x-y plane is kept; if nothing is left, calibration falls
            // back to identity.
            fw.z = 0;
            if (fw == Vector3.zero)
            {
                calibration = Quaternion.identity;
            }
            else
            {
                calibration = (Quaternion.FromToRotation(baseOrientationRotationFix * Vector3.up, fw));
            }
        }
        else
        {
            calibration = Input.gyro.attitude;
        }
    }

    private void UpdateCameraBaseRotation(bool onlyHorizontal)
    {
        if (onlyHorizontal)
        {
            var fw = transform.forward;
            // Only yaw is kept; a forward pointing straight up or down gives identity.
            fw.y = 0;
            if (fw == Vector3.zero)
            {
                cameraBase = Quaternion.identity;
            }
            else
            {
                cameraBase = (Quaternion.FromToRotation(Vector3.forward, fw));
            }
        }
        else
        {
            cameraBase = transform.localRotation;
        }
    }

    private static Quaternion ConvertRotation(Quaternion q)
    {
        // Negating z and w mirrors the attitude's handedness to suit Unity's coordinates.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    private void ResetBaseOrientation()
    {
        baseOrientationRotationFix = Quaternion.identity;
        baseOrientation = baseOrientationRotationFix * baseIdentity;
    }
    
    private IEnumerator ResetOr() {
    	// Waits until the gyro is on, then one more frame before reading its attitude.
    	while (!Input.gyro.enabled) {
    		yield return null;
    	}
    	
        yield return null;
		// Cancels the current converted attitude at the pivot, then the LookAt below levels the
		// pivot toward a point at its own height, keeping only its yaw.
		CameraPivot.transform.localRotation = Quaternion.Inverse(ConvertRotation(referenceRotation * Input.gyro.attitude));
        Vector3 lookPoint = CameraPivot.transform.position + CameraPivot.transform.forward;
        lookPoint.y = CameraPivot.transform.position.y;
        CameraPivot.transform.LookAt(lookPoint);
    }

    /// <summary>
    /// Recalculates reference system.
    /// </summary>
    private void ResetOrientation()
    {
    	StartCoroutine(ResetOr());
    }

    private void RecalculateReferenceRotation()
    {
        referenceRotation = Quaternion.Inverse(baseOrientation) * Quaternion.Inverse(calibration);
    }
}
