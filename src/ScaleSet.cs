/*
 * Each late update, also in the editor, copies the chosen axis of the local scale to all three
 * axes, so with X (2,5,1) becomes (2,2,2).
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleSet: MonoBehaviour {
	public Axis setAxisTo = Axis.X;
	public enum Axis
	{
		X,Y,Z
	}

	private void LateUpdate()
	{
		float value = 0;
		switch(setAxisTo) {
		case Axis.X:
			value = transform.localScale.x;
			break;
		case Axis.Y:
			value = transform.localScale.y;
			break;
		case Axis.Z:
			value = transform.localScale.z;
			break;
		}
		
		transform.localScale = Vector3.one * value;
	}
}
