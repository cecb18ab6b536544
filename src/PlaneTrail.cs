/*
 * Draws a curved trail with a LineRenderer along a path between the game controller's last and
 * current destinations. Awake stores this instance in a static field so that the static
 * UpdateTrailWithTime can reach it. Start must size the point buffer and the vertex count before
 * any trail update runs.
 */
using UnityEngine;
using System.Collections;

public class PlaneTrail : MonoBehaviour
{
	public LineRenderer planeTrail;
	public Transform plane;
	
	Vector3[] pointArray;
	int iterations = 25;
	static PlaneTrail p;
	
	void Awake()
	{
		p = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		PrepTrail();
	}
	
	IEnumerator UpdatePlane()
	{
		float startTime = Time.realtimeSinceStartup;
		while( Time.realtimeSinceStartup - startTime < 15f )
		{
			plane.position = Vector3.up*25*(Time.realtimeSinceStartup- startTime)/15;
			UpdateTrail2( (Time.realtimeSinceStartup- startTime)/15 );
			yield return null;
		}
	}
	
	
	
	public static Vector3 PointAtTime(float time)
	{
		Vector3 p1 = Vector3.Lerp(GameController.instance.lastDestination.transform.localPosition,
									GameController.instance.currentDestination.transform.localPosition,
									time
								 );
		// Height rises and falls once along the path: 0 at both ends and 2 at time 0.5.
		p1.y = Mathf.Sin(Mathf.PI*time)*2;
		// Swings sideways, across the line of travel, to one side and then the other; the swing is
		// zero at times 0, 0.5 and 1.
		p1 += 2*Vector3.Cross(GameController.instance.currentDestination.transform.up, 
								(
									GameController.instance.currentDestination.transform.localPosition - 
									GameController.instance.lastDestination.transform.localPosition
								).normalized
								)*Mathf.Sin(2*Mathf.PI*time);
		return p1;
	}
	
	void PrepTrail()
	{
		pointArray = new Vector3[iterations];
		planeTrail.SetVertexCount( iterations );
	}
	
	#region new stuff
	public static void UpdateTrailWithTime(float percTime)
	{
		p.UpdateTrail2(percTime);
	}
	void UpdateTrail(float percTime)
	{
		int t = (int)(percTime*iterations);
		planeTrail.SetVertexCount( t+ 1 );
		int i = 0;
		for(; i < t; i ++)
		{
			planeTrail.SetPosition(i, pointArray[i]);
		}
		
		planeTrail.SetPosition(i, plane.position);
		planeTrail.material.mainTextureScale = new Vector2( t,1);
	}
	
	void UpdateTrail2(float percTime)
	{
		// With percTime 0.5 and 25 points the step is 0.02, so the last point sits at time 0.48.
		float timeStep = percTime/iterations;
		for(int i = 0; i < iterations; i ++)
		{
			planeTrail.SetPosition(i, PointAtTime(i*timeStep));
		}
		// The texture repeats in step with the covered fraction: 0.5 gives 12.5 repeats.
		planeTrail.material.mainTextureScale = new Vector2( percTime*iterations,1);
	}
	
	#endregion
	
}
