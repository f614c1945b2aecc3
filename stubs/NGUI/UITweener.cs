// Stand-in for NGUI 2's UITweener (NGUI, not available here): runs a factor 0..1 over `duration` while enabled.
using System;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,		// plays once, then disables itself
		Loop,		// starts over at the end
	}

	public Style style = Style.Once;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;	// 1 forward, -1 back

	// While enabled (as NGUI: an enabled tween plays), moves the factor and applies it.
	protected virtual void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += step * mDirection;

		bool finished = false;
		switch (style)
		{
		case Style.Once:
			if (mFactor >= 1f) { mFactor = 1f; finished = mDirection > 0f; }
			else if (mFactor <= 0f) { mFactor = 0f; finished = mDirection < 0f; }
			break;
		case Style.Loop:
			if (mFactor > 1f || mFactor < 0f) mFactor -= (float)Math.Floor(mFactor);
			break;
		}

		OnUpdate(mFactor);
		if (finished) enabled = false;
	}

	// Plays forward (factor to 1) or back (to 0) from where it is.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the current direction.
	public void Reset()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor);
	}

	// Applies the factor (the tweens below); a blank tweener only keeps time.
	protected virtual void OnUpdate(float factor)
	{
	}
}
