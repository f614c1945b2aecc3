// Stand-in for NGUI 2's UIInput (NGUI, not available here): a text field typed on the on-screen keyboard.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public int maxChars = 0;	// 0: no limit

	string mText = "";
	bool mSelected;
	TouchScreenKeyboard mKeyboard;

	public string text
	{
		get { return mText; }
		set
		{
			string t = value ?? "";
			if (maxChars > 0 && t.Length > maxChars) t = t.Substring(0, maxChars);
			mText = t;
		}
	}

	// Selecting the field opens the keyboard with its text.
	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			mKeyboard = value ? TouchScreenKeyboard.Open(mText) : null;
		}
	}

	// Takes the keyboard's text; when it is done the field is deselected.
	void Update()
	{
		if (mKeyboard == null) return;
		if (mKeyboard.text != null) text = mKeyboard.text;
		if (mKeyboard.done)
		{
			mKeyboard = null;
			mSelected = false;
		}
	}
}
