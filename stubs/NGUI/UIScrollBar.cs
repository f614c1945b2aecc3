// Stand-in for NGUI 2's UIScrollBar (NGUI, not available here): bar size and scroll position, both 0..1.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	float mScroll = 0f;

	// Part of the content in view; the panel's content has no size here, so all of it (1).
	public float barSize { get { return 1f; } }

	// 0 top, 1 bottom.
	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}

	// The thumb's place on the screen.
	internal override string Describe() { return "scroll:" + mScroll.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture); }
}
