using UnityEngine;

public class SendMessageOnClick : MonoBehaviour {
	public GameObject target;
	public string messageToSend;
	public bool TriggerOnEscape = false;
	
	private void Update()
	{
		// GetKeyDown fires once per press, so holding Escape sends the message once.
		if (TriggerOnEscape && Input.GetKeyDown(KeyCode.Escape)) {
			OnClick();
		}
	}
	
	private void OnClick () {
		if (target)
			target.SendMessage(messageToSend, SendMessageOptions.DontRequireReceiver);
	}
}
