/*
 * Base MonoBehaviour that keeps a list of item objects and shows or hides one of them by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIBase : MonoBehaviour {
	private List<GameObject> m_ItemList;
	
	private void Awake()
	{
		// Created in Awake so that DrawVisible sees an empty list rather than null.
		this.m_ItemList = new List<GameObject>();
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
	private void LateUpdate()
	{
	}
	private void OnDestroy()
	{
	}
	protected virtual void awake() {}
	protected virtual void start() {}
	protected virtual void update() {}
	protected virtual void lateUpdate() {}
	protected virtual void onDestroy() {}

	/// <summary>
	/// Out-of-range indexes, including negatives, are ignored. The change applies to the item and
	/// all of its children.
	/// </summary>
	public void DrawVisible(int index, bool visibleFlg) {
		if (index < 0 || index >= m_ItemList.Count) {
			return; 
		}
		m_ItemList[index].SetActiveRecursively(visibleFlg);
	}
}
