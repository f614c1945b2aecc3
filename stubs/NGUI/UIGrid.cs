// Stand-in for NGUI 2's UIGrid (NGUI, not available here): lays its active children out, one under another.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow = false;

	// The scene's grid settings are not written: one column of 200-pixel cells (the game's grids are vertical lists).
	float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Each active child in order at (0, -cellHeight * index), keeping its z.
	public void Reposition()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.active) continue;
			child.localPosition = new Vector3(0f, 0f - cellHeight * index, child.localPosition.z);
			index++;
		}
	}
}
