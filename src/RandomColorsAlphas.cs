/*
 * Fades the material colour between random entries of colors, and alpha between random values from
 * 0.2 to 0.35. A new target is picked every 0.5 to 1.5 seconds.
 */
using UnityEngine;

public class RandomColorsAlphas : MonoBehaviour {
	
	public Color[] colors;
	
	float alphaTo, alphaFrom;
	Color colorTo,colorFrom;
	
	float timerCache;
	float nextTime = 0.5f;
	
	void Start () {
		// Set as the target, which RandomizeStuff moves into colorFrom.
		colorTo = colors[0];
		RandomizeStuff();
	}
	
	void Update () {
		
		// The fraction is elapsed time over nextTime; Lerp clamps it at 1 until RandomizeStuff
		// restarts the timer.
		renderer.material.color = (Color.Lerp(colorFrom,colorTo,(Time.time - timerCache)/nextTime).WithAlpha(Mathf.Lerp(alphaFrom,alphaTo,(Time.time - timerCache)/nextTime)));
		
		if(Time.time - timerCache > nextTime)
			RandomizeStuff();
		
	}
	
	void RandomizeStuff() {
		
		timerCache = Time.time;
		nextTime = Random.Range(0.5f,1.5f);
		
		colorFrom = colorTo;
		colorTo = colors[Random.Range(0,colors.Length)];
		
		alphaFrom = alphaTo;
		alphaTo = Random.Range(0.2f,0.35f);
	}
}
