// Stand-in for NGUI 2's UILabel (NGUI, not available here): a text widget; `show` lists its text.
public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	// One line on the screen listing: line breaks written as \n.
	internal override string Describe() { return "label:\"" + mText.Replace("\r", "").Replace("\n", "\\n") + "\""; }
}
