/*
 * Drives a single slide-in popup announcing unlocks. Update polls the two PlayerPrefs counters;
 * when one changes, the matching check compares it with the Unlockables' maxCount and, on an exact
 * match, fills the icon and labels and slides the panel in. ShowVRModePopup reuses the panel
 * through the static instance, and Dismiss slides it out.
 */
using UnityEngine;

public class UnlockPopup : MonoBehaviour
{
	public UITexture icon;
	public UILabel iconLabel;
	public UILabel descLabel;
	
	public Unlockable Unlock_Scalar;
	public Unlockable Unlock_Solar;
	public Unlockable Unlock_Astro;
	public Unlockable Unlock_Cosmo;
	public Unlockable Unlock_Rocket;
	
	public Texture2D Unlock_Scalar_Texture;
	public Texture2D Unlock_Solar_Texture;
	public Texture2D Unlock_Astro_Texture;
	public Texture2D Unlock_Cosmo_Texture;
	public Texture2D Unlock_Rocket_Texture;
	public Texture2D Unlock_VR_Mode;
	
	/// <summary>
	/// Set in Awake; ShowVRModePopup reads it, so it can't be called before this component has
	/// woken.
	/// </summary>
	public static UnlockPopup i;
	
	int knownAnswers = 0;
	int knownViews = 0;
	
	public bool isShowing = false;
	
	void Awake()
	{
		i = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Seeded at start so thresholds reached in earlier sessions don't show again; a missing
		// key reads as 0.
		knownAnswers = PlayerPrefs.GetInt("QNACorrect");
		knownViews = PlayerPrefs.GetInt("ObjectsViewed");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Polled every frame because the counters are written elsewhere. The equality test means
		// each threshold fires once as the count passes it.
		if (knownViews != PlayerPrefs.GetInt("ObjectsViewed") )
		{
			knownViews = PlayerPrefs.GetInt("ObjectsViewed");
			CheckUnlockViews();
		}
		if (knownAnswers != PlayerPrefs.GetInt("QNACorrect") )
		{
			knownAnswers = PlayerPrefs.GetInt("QNACorrect");
			CheckUnlockAnswers();
		}
	}
	
	void CheckUnlockAnswers()
	{
		// Branches are tried in order, so if Solar and Astro share a maxCount only the Solar popup
		// shows.
		if (knownAnswers == Unlock_Solar.maxCount )
		{
			icon.mainTexture = Unlock_Solar_Texture;
			iconLabel.text = "SOLAR SYSTEM";
			descLabel.text = "Tap the 'EXTRA' menu while in Explore mode to learn More";
		}
		else if (knownAnswers == Unlock_Astro.maxCount )
		{
			icon.mainTexture = Unlock_Astro_Texture;
			iconLabel.text = "ASTRONAUT";
			descLabel.text = "Tap the 'EXTRA' menu while in Explore mode to learn More";
		}
		else
		{
			// A count that isn't exactly a threshold leaves the panel untouched.
			return;
		}
		
		// Sets the icon 150 high, keeping the texture's aspect in integer math: a 300x200 texture
		// gives 150*300/200 = 225 wide.
		icon.transform.localScale = Vector3.one.WithX( 150 * icon.mainTexture.width / icon.mainTexture.height ).WithY(150);
		Show();
	}
	
	void CheckUnlockViews()
	{
		if (knownViews == Unlock_Scalar.maxCount )
		{
			icon.mainTexture = Unlock_Scalar_Texture;
			iconLabel.text = "PLANET SCALING";
			descLabel.text = "Tap the 'EXTRA' menu while in Explore mode to learn More";
		}
		else if (knownViews == Unlock_Cosmo.maxCount )
		{
			icon.mainTexture = Unlock_Cosmo_Texture;
			iconLabel.text = "COSMONAUT";
			descLabel.text = "Tap the 'EXTRA' menu while in Explore mode to learn More";
		}
		else if (knownViews == Unlock_Rocket.maxCount )
		{
			icon.mainTexture = Unlock_Rocket_Texture;
			iconLabel.text = "ROCKET SHIP";
			descLabel.text = "Tap the 'EXTRA' menu while in Explore mode to learn More";
		}
		else
		{
			return;
		}
		
		icon.transform.localScale = Vector3.one.WithX( 150 * icon.mainTexture.width / icon.mainTexture.height ).WithY(150);
		Show();
	}
	
	public static void ShowVRModePopup()
	{
		i.icon.mainTexture = i.Unlock_VR_Mode;
		i.iconLabel.text = "VR MODE";
		i.descLabel.text = "Visit Virtual Reality Mode from the main menu";
		i.Show();
	}
	
	void Show()
	{
		isShowing = true;
		
		// Stops any running tween first so a quick show after a dismiss doesn't compete with it.
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition.WithY(0), "islocal",true));
	}
	
	public void Dismiss()
	{
		isShowing = false;
		
		iTween.Stop(gameObject);
		iTween.MoveTo(gameObject, iTween.Hash("position",transform.localPosition.WithY(-1200),"islocal",true));
	}
}
