/*
 * Sets the render queue of this renderer's materials to renderDepth at start, again once when
 * updateOnce is ticked, and every frame while update is ticked.
 */
using UnityEngine;

public class SetRenderQueue: MonoBehaviour {
	public bool update;
	public bool updateOnce;
	
	public int renderDepth = 3100;
	
	private Renderer rend;
	
	// Use this for initialization
	void Start () {	
		rend = GetComponent<Renderer>();
		
		foreach (Material mat in rend.materials) {
			mat.renderQueue = renderDepth;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (updateOnce) {
			updateOnce = false;
			foreach (Material mat in rend.materials) {
				mat.renderQueue = renderDepth;
			}
		}
		if (update) {
			foreach (Material mat in rend.materials) {
				mat.renderQueue = renderDepth;
			}
		}
	}
}
