// Stand-in for NGUI 2's UIAtlas (NGUI, not available here): only its sprite entry type is used.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect inner;	// the sprite's area in the atlas, border excluded
	}
}
