// Stand-in for NGUI 2's UIWidget (NGUI, not available here): colour, depth and material of a widget; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	int mDepth = 0;
	Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Never null: a blank widget gets a material of its own on first use.
	public virtual Material material
	{
		get
		{
			if (mMat == null) mMat = new Material((Material)null);
			return mMat;
		}
		set { mMat = value; }
	}

	public virtual Texture mainTexture { get { return material.mainTexture; } }

	// NGUI 2 widgets are sized by their transform's scale; the size of the widget itself is one unit.
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	// True when the widget changed and needs redrawing; nothing is drawn here.
	public virtual bool OnUpdate() { return false; }

	// Whole pixels: position and scale rounded.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		transform.localPosition = pos;

		Vector3 scale = transform.localScale;
		scale.x = Mathf.RoundToInt(scale.x);
		scale.y = Mathf.RoundToInt(scale.y);
		transform.localScale = scale;
	}
}
