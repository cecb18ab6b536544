using UnityEngine;

public class ScalePulse : MonoBehaviour {
	public float shift;
	public float startScale = 20;
	public float endScale = 25;
	public float speed = 1;

	// Update is called once per frame
	void Update () {
		// shift is kept in 0..1; it offsets the phase by 2*shift seconds before scaling by speed.
		shift = Mathf.Clamp01(shift);
		// pulse oscillates in 0..1; with the defaults the scale runs between 20 and 25.
		float pulse = Mathf.Sin((Time.timeSinceLevelLoad + 2 * shift) * Mathf.PI * speed)/2 + 0.5f;
		float difference = endScale - startScale;
		transform.localScale = Vector3.one * (startScale + difference * pulse);
	}
}
