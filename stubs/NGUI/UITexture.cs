// Stand-in for NGUI 2's UITexture (NGUI, not available here): a widget showing its material's texture.
using UnityEngine;

public class UITexture : UIWidget
{
	// Pixel perfect: scaled to the texture's size.
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null)
		{
			Vector3 scale = transform.localScale;
			scale.x = tex.width;
			scale.y = tex.height;
			transform.localScale = scale;
		}
		base.MakePixelPerfect();
	}
}
