/*
 * Switches camera look control between the gyro controller and an on-screen drag pad. In gyro
 * mode, it watches rotation and shows a look-around prompt after five still seconds. A touch on
 * the pad turns the gyro off and hooks move and up handlers that turn the dongle offset into xVal
 * and yVal, which Update applies as yaw and pitch to cInner. EnableGyro switches back and restores
 * the finger-down hook. While ViewerObject is active, cInner is hidden and nothing else runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GyroCameraController : MonoBehaviour
{
	private const float UIRootHeight = 200f;

	// game objects and components:

	public GameObject cInner;
	public GyroController controller;
	public UISprite dPadDongle;
	public GameObject GyroButton;
	public UIWidget dPadBackground;
	public GameObject ViewerObject;
	public GameObject lookAroundPrompt;
	public GameObject lookAroundPromptDeleteChild;

	// cache for certain inputs:

	private float xVal, yVal;

	// usable valules:

	public float dPadRange=90;

	/// <summary>
	/// Euler angles from the previous frame, used to measure gyro motion.
	/// </summary>
	private Vector3 lastVRRotation;

	/// <summary>
	/// Seconds since the last noticeable gyro motion.
	/// </summary>
	private float accelerometerTimer;

	// dPad tracking

	private int activeFingerIndex = -1;


	void OnEnable( )
	{
		// dPad
		
		FingerGestures.OnFingerDown += CheckFingerDown;

		GyroButton.SetActive( false );

		// Gyro control starts on only where the hardware supports it.
		controller.enabled = SystemInfo.supportsGyroscope;

		ColorDpad();
	}

	void ColorDpad( )
	{
		// Red while the gyro drives the camera, green while the pad does.
		dPadBackground.color = ( controller.enabled ) ? Color.red : Color.green;
	}

	void OnDisable( )
	{
		// disable the gesture callbacks 
		
		FingerGestures.OnFingerDown -= CheckFingerDown;
		FingerGestures.OnFingerMove -= CheckFingerMove;
		FingerGestures.OnFingerUp -= CheckFingerUp;
	}


	void CheckFingerDown( int fingerIndex, Vector2 fingerPos )
	{
		// finger down code
		
		RaycastHit hit;
		
		if ( Physics.Raycast( UICamera.mainCamera.ScreenPointToRay( Input.mousePosition ), out hit ) && 
		    hit.collider == dPadDongle.transform.parent.collider )
		{
			// Finger-down is unhooked during a drag so another touch cannot restart it;
			// ResetDPadDongle hooks it back.
			FingerGestures.OnFingerDown -= CheckFingerDown;
			
			FingerGestures.OnFingerUp += CheckFingerUp;
			
			FingerGestures.OnFingerMove += CheckFingerMove;

			controller.enabled = false;

			ColorDpad();

			if ( SystemInfo.supportsGyroscope )
				GyroButton.SetActive( true );
			
			// Looking along forward with world up removes any roll before the pad takes over.
			cInner.transform.LookAt( cInner.transform.position + cInner.transform.forward ,Vector3.up );
			
			// Moves the dongle to the touch point at once, before the first move event.
			CheckFingerMove( fingerIndex, fingerPos );
					
		}
		
		
	}

	void CheckFingerMove( int fingerIndex, Vector2 fingerPos )
	{
		// Offset from screen center divided by half the screen height; on a 1080-pixel-high
		// screen, a touch 270 pixels above center gives y = 0.5.
		Vector2 tempVec = (fingerPos - new Vector2(Screen.width/2,Screen.height/2)) * 2f / Screen.height;

		Vector3 pos = dPadDongle.transform.parent.worldToLocalMatrix.MultiplyPoint(Vector3.up * UIRootHeight + new Vector3(tempVec.x, tempVec.y, dPadDongle.transform.position.z));
		
		// Clamps the dongle to a circle; with a range of 90, (120, 0) becomes (90, 0).
		if ( pos.sqrMagnitude > dPadRange*dPadRange )
			pos =  pos.normalized*dPadRange;
		
		dPadDongle.transform.localPosition = pos;
		
		// xVal and yVal end up in -1 to 1.
		xVal = pos.x / dPadRange;
		
		yVal = pos.y / dPadRange;
		
	}


	void CheckFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
	{
		ResetDPadDongle();
	}

	void ResetDPadDongle()
	{
		dPadDongle.transform.localPosition = Vector3.zero;

		xVal = yVal = .0f;

		FingerGestures.OnFingerMove -= CheckFingerMove;
		FingerGestures.OnFingerUp -= CheckFingerUp;
		// Removed first: the pad may already hold it, when EnableGyro follows a lifted finger.
		FingerGestures.OnFingerDown -= CheckFingerDown;
		FingerGestures.OnFingerDown += CheckFingerDown;
	}

	void Update()
	{
		if ( ViewerObject.activeSelf )
		{
			if ( cInner.activeSelf )
				cInner.SetActive(false);

			return;
		}

		else
		{
			if ( !cInner.activeSelf )
				cInner.SetActive(true);
		}

		if ( !controller.enabled ) 
		{
			// When cInner's up tilts more than 135 degrees from world up, a half roll turns the
			// view upright.
			if ( Vector3.Angle( Vector3.up, cInner.transform.up ) > 135 )
				StartCoroutine( TwistCamera() );


			// Yaw runs at up to 90 degrees a second about world up; pitch below runs at half that
			// about local right and pauses during a twist.
			cInner.transform.Rotate( Vector3.up, xVal * 90  * Time.deltaTime, Space.World );


			if ( isTwisting == false )
				cInner.transform.Rotate(Vector3.right, -yVal * 90 * Time.deltaTime * .5f, Space.Self );

		}


		if ( controller.enabled )
			MeasureAccelerometer();

         // Don't show the prompt
		else if ( lookAroundPrompt.activeSelf )
            lookAroundPrompt.SetActive(false);
	}

	void MeasureAccelerometer()
	{
		// If we're reading gyro inputs
		accelerometerTimer += Time.deltaTime;

		// A change above 2 degrees counts as motion and restarts the stillness timer.
		Vector3 v = lastVRRotation - controller.transform.rotation.eulerAngles;

		if ( v.magnitude > 2 )
		{
			accelerometerTimer = 0;

			if ( lookAroundPrompt.activeSelf )
				lookAroundPrompt.SetActive(false);
		}


		// After five still seconds, the prompt shows for six seconds and the timer restarts.
		if ( accelerometerTimer > 5 )
		{
			accelerometerTimer = 0;

			if ( !lookAroundPrompt.activeSelf )
				StartCoroutine( GyroPrompt() );

		}

		lastVRRotation = controller.transform.rotation.eulerAngles;

	}

	IEnumerator GyroPrompt()
	{
		lookAroundPrompt.SetActive(true);

		yield return new WaitForSeconds( 6 );

		lookAroundPrompt.SetActive( false );

		accelerometerTimer = 0;

	}
	
	void EnableGyro()
	{
		controller.enabled = true;

		ColorDpad();

		GyroButton.SetActive( false );

		ResetDPadDongle();

	}

	bool isTwisting;

	IEnumerator TwistCamera()
	{
		if ( isTwisting == true )
			yield break;

		isTwisting = true;

		yield return null;

		float twistTime = .5f;
		
		// Rolls at 360 degrees a second until less than a frame remains; the remainder is applied
		// after the loop so the total is exactly 180 degrees.
		while ( twistTime > Time.deltaTime ) 
		{
			twistTime -= Time.deltaTime;
			
			cInner.transform.Rotate( Vector3.forward, 360 * Time.deltaTime , Space.Self );
			
			yield return null;
			
		}
		
		cInner.transform.Rotate( Vector3.forward, 360 * twistTime , Space.Self );

		yield return null;

		isTwisting = false;
	}


	public void DeleteLookAroundPrompt()
	{
		Destroy( lookAroundPromptDeleteChild );
	}
}
