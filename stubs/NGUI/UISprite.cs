// Stand-in for NGUI 2's UISprite and UIFilledSprite (NGUI, not available here): a sprite of an atlas, by name.
using UnityEngine;

public class UISprite : UIWidget
{
	string mSpriteName;
	UIAtlas.Sprite mSprite;

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName == value) return;
			mSpriteName = value;
			mSprite = null;
		}
	}

	// The atlas art is missing: the sprite of that name is a 2 x 2 pixel placeholder (as a blank texture is).
	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mSprite == null)
			{
				mSprite = new UIAtlas.Sprite();
				mSprite.name = mSpriteName;
				mSprite.inner = new Rect(0f, 0f, 2f, 2f);
			}
			return mSprite;
		}
	}

	internal override string Describe() { return "sprite:" + mSpriteName; }
}

public class UIFilledSprite : UISprite
{
	float mFillAmount = 1f;

	// The part shown, 0..1.
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	// `show`: the name and the part shown.
	internal override string Describe() { return base.Describe() + " fill:" + mFillAmount.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }
}
