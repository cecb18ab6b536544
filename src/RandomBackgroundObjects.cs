/*
 * Endlessly spawns one random prefab at a time on a circle of radius spawnRange around this
 * object. Each spawn flies straight through the center while spinning and is destroyed once it
 * passes outside the circle. Meanwhile the star background's scroll is eased toward the object's
 * direction. Enabling destroys any leftover child first.
 */
using UnityEngine;
using System.Collections;

public class RandomBackgroundObjects : MonoBehaviour {
	
	public float spawnRange;
	public GameObject[] potentialChildren;
	public GameObject myChild;
	public MaterialScroller starBackground;
	
	void OnEnable () {
		if(myChild != null)
			Destroy(myChild);
		
		StartCoroutine(SpawnObjects());
		
	}
	
	IEnumerator SpawnObjects() {
		
		while(true) {
		
			// Waiting for each cycle to finish keeps only one spawned object moving at a time.
			yield return StartCoroutine(NewObjectCycle());
		}
	}
	
	IEnumerator NewObjectCycle() {
		Vector3 newSpawnPoint = (Vector3.up * spawnRange);
		// The integer overload gives a whole-degree angle from 0 to 359 around the z axis.
		newSpawnPoint = Quaternion.AngleAxis(Random.Range(0,360),Vector3.forward) * newSpawnPoint;
		
		GameObject newGo = Instantiate(potentialChildren[Random.Range(0,potentialChildren.Length)]) as GameObject;
		
		myChild = newGo;
		
		newGo.transform.parent = transform;
		newGo.transform.localPosition = newSpawnPoint;
		
		// Integer overloads again: speed is 200 to 599 and spin is 1 or 2.
		float speed = Random.Range(200,600);
		float rotateSpeed = Random.Range(1,3);
		
		Vector3 floatDirection = -newGo.transform.localPosition.normalized;
		
		while(true) {
		
			newGo.transform.localPosition += floatDirection * speed * Time.deltaTime;
			newGo.transform.RotateAround(Vector3.forward,rotateSpeed * Time.deltaTime);
			
			// An object moving straight left at speed 400 gives a target scroll of (-0.5, 0),
			// approached at a rate of 2 per second.
			if(starBackground != null)
				starBackground.scrollAmount = Vector2.Lerp(starBackground.scrollAmount,new Vector2(floatDirection.x,floatDirection.y) * speed / 800,2.0f * Time.deltaTime);
			
			
			// The object starts on the rim, moves inward, and is removed once its distance exceeds
			// spawnRange on the far side.
			if(newGo.transform.localPosition.magnitude > spawnRange) {
				Destroy(newGo);
				yield break;
			}	
			
			yield return null;
		}
	}
	
	
	void Update () {
		
	}
}
