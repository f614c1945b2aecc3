// Stand-in for NGUI 2's UIDraggablePanel and UIDragPanelContents (NGUI, not available here): the panel only holds its vertical scroll bar,
// which the game's own code moves from the finger's drag (staff roll, SNS list, gacha list); a content item only keeps its panel.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	// The scene wires the scroll bar; a blank panel (unwritten scene) gets one on its own object.
	internal override void MakeBlank()
	{
		verticalScrollBar = gameObject.AddComponent<UIScrollBar>();
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
