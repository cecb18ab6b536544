using UnityEngine;

public class SendMessageOnClick : MonoBehaviour {
	public GameObject target;
	public string messageToSend;
	public bool TriggerOnEscape = false;
	
	private void Update()
	{
		// GetKey fires every frame while Escape is held, so the message can be sent repeatedly.
		if (TriggerOnEscape && Input.GetKey(KeyCode.Escape)) {
			OnClick();
		}
	}
	
	private void OnClick () {
		if (target)
			target.SendMessage(messageToSend, SendMessageOptions.DontRequireReceiver);
	}
}
