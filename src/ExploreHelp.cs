/*
 * Each time it is enabled, shows either the digital help or the AR help, chosen by
 * MainController's digitalModeActive.
 */
using UnityEngine;

public class ExploreHelp : MonoBehaviour 
{
	public GameObject digitalHelp;
	public GameObject arHelp;
		
	void OnEnable () 
	{
		digitalHelp.SetActive(MainController.instance.digitalModeActive);
		arHelp.SetActive(!MainController.instance.digitalModeActive);
	}
}
