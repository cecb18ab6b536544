using UnityEngine;
/// <summary>
/// Adds nothing to Node yet; both empty methods do no work.
/// </summary>
public class CaveNode : Node
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
