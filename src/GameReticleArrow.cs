using UnityEngine;

/// <summary>
/// Spins the circle around this object's up axis at spinSpeed degrees per second.
/// </summary>
public class GameReticleArrow : MonoBehaviour 
{
	public Transform spinningCircle;
	public float spinSpeed;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		spinningCircle.Rotate (transform.up, Time.deltaTime*spinSpeed, Space.World);
	}
}
