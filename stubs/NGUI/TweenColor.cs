// Stand-in for NGUI 2's TweenColor (NGUI, not available here): tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;

	protected override void OnUpdate(float factor)
	{
		if (mWidget == null) mWidget = GetComponent<UIWidget>();
		if (mWidget == null) return;
		float f = 1f - factor;
		mWidget.color = new Color(from.r * f + to.r * factor, from.g * f + to.g * factor,
			from.b * f + to.b * factor, from.a * f + to.a * factor);
	}
}
