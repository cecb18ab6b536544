/*
 * One mail entry in the phone list: shows its subject, picks the opened or unopened icon on each
 * enable, and on click marks itself read and asks the phone to show it.
 */
using UnityEngine;

public class GameMailObject : MonoBehaviour 
{
	public UILabel myText;
	public GameObject unopenedIcon;
	public GameObject openedIcon;
	public GamePhone phoneObject;
	public int myMessageNumber;

	private bool messageRead;

	void OnEnable()
	{
		if (messageRead)
		{
			unopenedIcon.SetActive (false);
			openedIcon.SetActive (true);
		}
		else
		{
			unopenedIcon.SetActive(true);
			openedIcon.SetActive (false);
		}

	}

	public void SetText(string _text)
	{
		myText.text = "Subject: " +_text;
	}

	void OnClick()
	{
		messageRead = true;
		phoneObject.ViewMessage (this.gameObject);
	}
}
