/*
 * Phone interface holding a mail list built from clues, plus home, mail, GPS and quit menus.
 * NewClue creates one mail entry per Node and maps it in gameNodes, which ViewMessage reads to
 * fill the message text. The hasNewMessage flag that NewClue sets is consumed by PhoneOn, or by
 * Update when the home menu becomes active. Consuming it shows a +1 effect and plays a delayed
 * alert. ShutOff lowers the phone and shows the help page on the first shutdown only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GamePhone : MonoBehaviour 
{
	public GameObject mainMenu;
	public GameObject mailMenu;
	public GameObject gpsMenu;
	public GameObject quitMenu;
	public GameObject helpPage;
    public GameObject viewMailScreen;
    public UILabel mailMessage;

	public GameObject mailPrefab;
	public GameObject mailHolder;

	public GameObject cullField;

	[HideInInspector]
	public bool phoneIsUp;

	public string[] subjectLines;
	public Dictionary<GameObject, Node> gameNodes = new Dictionary<GameObject, Node>();
	public List<GameObject> unreadMessages = new List<GameObject>();
	public GameObject plus1Particles;
	public AudioClip youHaveMailAudio;
	public GameObject newMailObject;
	public GameObject phoneButton;
	public GameObject phoneButton2;

	private bool homeActive;
	private bool hasNewMessage;
	private int messageNum;
	private bool showHelp = true;

	// Use this for initialization
	void Start () 
	{
		mailPrefab.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// If we just switched to the menu screen from the open screen, we want to check for messages
		if (homeActive != mainMenu.activeSelf)
		{
			// The alert is held back while the intro, help or monologue screens are open.
			if (mainMenu.activeSelf && !GameController.instance.introScreen.activeSelf && !GameController.instance.helpScreen.activeSelf && !GameController.instance.monologueScreen.activeSelf)
			{
				if (hasNewMessage)
				{
					plus1Particles.SetActive(true);
					// The alert sound plays one second after the +1 effect appears.
					StartCoroutine(SoundAfterSeconds(1, youHaveMailAudio));
					hasNewMessage = false;
				}
				else
					plus1Particles.SetActive(false);

			}
			// Recorded on every change so the check above runs once per switch, not every frame.
			homeActive = mainMenu.activeSelf;
		}
	}

	public void PhoneOn()
	{
		// Play phone animation
		animation.Play ("PhoneUp");
		cullField.SetActive(true);

		// Stop the alert animations
		phoneButton.animation.Stop();
		phoneButton2.animation.Stop ();

		phoneIsUp = true;
		if (hasNewMessage)
		{
			plus1Particles.SetActive(true);
			StartCoroutine(SoundAfterSeconds(1, youHaveMailAudio));
			hasNewMessage = false;
		}
		else
			plus1Particles.SetActive(false);
	}

	IEnumerator SoundAfterSeconds(float _seconds, AudioClip _sound)
	{
		yield return new WaitForSeconds(_seconds);
		NGUITools.PlaySound(_sound);
	}

	void ShutOff()
	{
		// Play phone animation
		animation.Play ("PhoneDown");

		cullField.SetActive(false);

		phoneIsUp = false;
		plus1Particles.SetActive(false);

		// showHelp starts true, so this happens once.
		if (showHelp)
		{
			helpPage.SetActive(true);
			showHelp = false;
		}
	}

	void BackButton()
	{
		// If we're on the home, close the phone
		if (mainMenu.activeSelf)
		{
			ShutOff();
		}
		// If we're viewing a message, go back to the menu
        else if (viewMailScreen.activeSelf)
        {
            mailMenu.SetActive(true);
            viewMailScreen.SetActive(false);
            GameController.instance.StopHintAudio();
        }
        // Otherwise, go back to the home
		else
		{
			mainMenu.SetActive (true);
			mailMenu.SetActive(false);
			gpsMenu.SetActive(false);
			quitMenu.SetActive(false);
		}
	}

	void SawMessages()
	{
		hasNewMessage = false;
	}

	void HomeButton()
	{
		// Returns every screen to home before closing, so the next PhoneOn opens on the home menu.
		mainMenu.SetActive (true);
		mailMenu.SetActive(false);
		gpsMenu.SetActive(false);
		quitMenu.SetActive(false);
        viewMailScreen.SetActive(false);
        GameController.instance.StopHintAudio();

		ShutOff();
	}

	public void NewClue(Node _node)
	{
		GameObject newMail = Instantiate (mailPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		// Parented under the holder with the local transform reset so the grid lays it out at unit
		// scale.
		newMail.transform.parent = mailHolder.transform;
		newMail.transform.localPosition = Vector3.zero;
		newMail.transform.localRotation = Quaternion.identity;
		newMail.transform.localScale = Vector3.one;

		// Prefixes count down (the first mail gets 10_, the second 09_), so later mails get
		// smaller names.
		newMail.name = (10-(messageNum)).ToString("00") + "_" + newMail.name;

		newMail.GetComponent<GameMailObject> ().SetText (subjectLines[Random.Range(0,subjectLines.Length)]);
		newMail.GetComponent<GameMailObject> ().myMessageNumber = messageNum;

		newMail.SetActive(true);
		messageNum ++;

		// Add throws on a duplicate key; each call instantiates a new object, so keys stay unique.
		gameNodes.Add(newMail, _node);
		mailHolder.GetComponent<UIGrid> ().repositionNow = true;

		phoneButton.animation.Play();
		phoneButton2.animation.Play ();

		newMailObject.SetActive (true);
		hasNewMessage = true;
	}

	public void ViewMessage(GameObject _mailObj)
	{
		mailMenu.SetActive(false);
		viewMailScreen.SetActive(true);
		// Only mail created by NewClue is in gameNodes; any other object throws
		// KeyNotFoundException here.
		mailMessage.text = gameNodes[_mailObj].mNodeData.funFact.ToUpper() + "\n\n[000000]PS - I sent you some other help on your phone, check your GPS!";
		newMailObject.SetActive(false);
		hasNewMessage = false;
	}
}
