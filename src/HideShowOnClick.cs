/*
 * On click, deactivates objects in the hide arrays and activates those in the show arrays,
 * skipping nulls; arrays run in declared order, so the last listing decides an object's state.
 */
using UnityEngine;

public class HideShowOnClick : MonoBehaviour 
{
	public GameObject[] HideThese;
	public GameObject[] ShowThese;
	public GameObject[] HideSingle;
	public GameObject[] ShowSingle;

	void OnClick()
	{
		foreach (GameObject go in HideThese)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}

		foreach (GameObject go in ShowThese)
		{
			if (go != null)
			{
				go.SetActive(true);
			}
		}

		foreach (GameObject go in HideSingle)
		{
			if (go != null)
			{
				go.SetActive(false);
			}
		}

		foreach (GameObject go in ShowSingle)
		{
			if (go != null)
			{
				go.SetActive(true);
			}
		}

	}
}
