/*
 * When makeCircle is ticked, also in the editor, the children sorted by name are laid out as a
 * helix around this transform. girth is the radius, loops the number of turns and height the
 * vertical span. The flag clears itself, so the layout runs once per tick. Afterwards each child
 * can be turned toward the center or toward the child before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class MakeCircle : MonoBehaviour {
	
	public float girth = 5;
	public float height = 5;
	public float loops = 1;
	
	public bool makeCircle;
	
	#region Misc Stuff
	
	public PointStyle mPoint = PointStyle.None;
	public enum PointStyle
	{
		None,
		Center,
		Previous
	}
	
	#endregion
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if (makeCircle) {
			DOMATH();
			makeCircle = false;
		}
		
	}
	
	void DOMATH()
	{
		if (transform.childCount == 0)
		{
			Debug.LogWarning("No Childrens :(");
			return;
		} 
		if (transform.childCount == 1)
		{
			Debug.LogWarning("One Childrens. :(");
			return;
		}
		
		List<Transform> orderedByName = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			orderedByName.Add(transform.GetChild(i));
		}
		
		// Placement follows name order, not hierarchy order.
		orderedByName.Sort(delegate(Transform x, Transform y) {
			return x.name.CompareTo(y.name);
		});
		
		for (int i = 0; i < orderedByName.Count; i++) 
		{
			// fraction runs from 0 up to (n-1)/n and never reaches 1, so the last child does not
			// overlap the first; with 4 children it is 0, 0.25, 0.5, 0.75.
			float fraction = (float)i/(float)orderedByName.Count;
			float fade = 1;
			
			Debug.Log(fade);
			
			float x = fade * girth * Mathf.Sin(2 *Mathf.PI * fraction * loops);
			float z = fade * girth * Mathf.Cos(2 *Mathf.PI * fraction * loops);
			
			// y runs from -height/2 to just below height/2; with height 5 and 4 children it is
			// -2.5, -1.25, 0, 1.25.
			float y = height * (fraction - 0.5f);
			orderedByName[i].localPosition = new Vector3(x, y, z);
		}
		
		for (int i = 0; i < orderedByName.Count; i++) {
			switch (mPoint) {
			case PointStyle.Center:
				orderedByName[i].LookAt(transform);
				break;
			case PointStyle.Previous:
				// The first child wraps around to face the last one, which closes the ring.
				int j = i-1;
				if (j < 0)
					j = orderedByName.Count-1;
				orderedByName[i].LookAt(orderedByName[j]);
				break;
			default:
				break;
			}
		}
	}
}
