using UnityEngine;
public class GyroController1 : MonoBehaviour
{
	Quaternion anchorRotation;
	// Use this for initialization
	void Start () {

		Input.gyro.enabled = true;  //Grabs gyro data
		// Identity leaves the gyro rotation unchanged until the first re-centre.
		anchorRotation = Quaternion.identity;  //Resets anchor rotation
	}

	// Update is called once per frame
	void Update () {

		//assigns object rotation to gryo rotation + anchor
		transform.rotation = GetRot() * anchorRotation;
		// The Android back key arrives as Escape, so it re-centres.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			SetAnchor ();
		}

	}
	//converts gyro rotation to the right facing,does needed checks to convert data from right to left handed coords
	Quaternion GetRot()
	{

		Quaternion Holder = Input.gyro.attitude;
		// Flips z and w of the raw attitude, then turns -90 degrees about the forward axis.
		return new Quaternion (Holder.x, Holder.y, -Holder.z, -Holder.w) * Quaternion.AngleAxis (-90, Vector3.forward);
	}

	//lets user set initial anchor rotation, to be used when calibrating figiure
	void SetAnchor()
	{
		anchorRotation = Quaternion.Inverse (GetRot());   //sets anchor as the inverse of gyro, so therfore object will match with user.
	}
}
