using UnityEngine;

/// <summary>
/// Shows one object of CycleObjects at a time, advancing every cycleTime seconds and wrapping back
/// to the first. Enabling resumes at the current index. A click with dismissOnClick resets to the
/// first object and hides this GameObject.
/// </summary>
public class ObjectCycle : MonoBehaviour {
	
	public GameObject[] CycleObjects;
	public float cycleTime = 1.0f;
	public bool dismissOnClick;
	
	private float cycleTimeCache;
	private int cycleIndex = 0;
	
	void OnEnable () {
		foreach(GameObject go in CycleObjects)
			go.SetActive(false);
		
		CycleObjects[cycleIndex].SetActive(true);
		cycleTimeCache = Time.time;
	}
	
	void Update () {

		// With three objects the index runs 0, 1, 2, 0.
		if(Time.time - cycleTimeCache > cycleTime) {
			
			cycleIndex++;
				
			if(cycleIndex >= CycleObjects.Length)
				cycleIndex = 0;
			
			foreach(GameObject go in CycleObjects)
				go.SetActive(false);
			
			CycleObjects[cycleIndex].SetActive(true);
			
			cycleTimeCache = Time.time;
		}
	}
	
	void OnClick() {
		if(dismissOnClick) {
			foreach(GameObject go in CycleObjects)
				go.SetActive(false);
			
			CycleObjects[0].SetActive(true);
			cycleIndex = 0;
			
			gameObject.SetActive(false);
		}
	}
}
