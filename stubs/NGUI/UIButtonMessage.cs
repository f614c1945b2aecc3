// Stand-in for NGUI 2's UIButtonMessage (NGUI, not available here): on a click, sends `functionName` to `target`.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	// The engine's `click` sends OnClick to the tapped object.
	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	// functionName to target (this object when none), with this object as the argument.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
