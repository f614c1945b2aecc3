/*
 * Keeps one depth-sorted list of drawable objects per EDrawOt layer. It runs the Update,
 * LateUpdate and Draw passes over the layers in ascending index order. Draw skips any object whose
 * GetVisibleFlag returns false. Clear empties every layer except the three enemy effect layers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawManager
{
	private List<DrawObj>[] m_aDrawList;

	public DrawManager()
	{
		m_aDrawList = new List<DrawObj>[(int)EDrawOt.MAX];
		for(int i = 0; i < (int)EDrawOt.MAX; i++)
		{
			m_aDrawList[i] = new List<DrawObj>();
		}
	}

	public void Update()
	{
		for(int i = 0; i < m_aDrawList.Length; i++)
		{
			foreach(DrawObj draw in m_aDrawList[i])
			{
				draw.Update();
			}
		}
	}

	public void LateUpdate()
	{
		for(int i = 0; i < m_aDrawList.Length; i++)
		{
			foreach(DrawObj draw in m_aDrawList[i])
			{
				draw.LateUpdate();
			}
		}
	}

	public void Draw()
	{
		for(int i = 0; i < m_aDrawList.Length; i++)
		{
			foreach(DrawObj draw in m_aDrawList[i])
			{
				if(draw.GetVisibleFlag())
				{
					draw.Draw();
				}
			}
		}
	}

	public void Add(DrawObj drawObj, EDrawOt ot)
	{
		for(int i = 0; i < m_aDrawList[(int)ot].Count; i++)
		{
			// The new object goes before the first entry with a greater depth, so equal depths
			// keep their insertion order; for example, depths 1,3,5 plus a new 3 give 1,3,new,5.
			if( m_aDrawList[(int)ot][i].GetDepth() > drawObj.GetDepth())
			{
				m_aDrawList[(int)ot].Insert(i, drawObj);
				return;
			}
		}

		m_aDrawList[(int)ot].Add(drawObj);
	}

	public void Add(DrawObj drawObj)
	{
		// Objects added here are in the NORMAL layer, so Remove must be given NORMAL to find them.
		Add(drawObj, EDrawOt.NORMAL);
	}

	public bool Remove(DrawObj drawObj, EDrawOt ot)
	{
		return m_aDrawList[(int)ot].Remove(drawObj);
	}
	
	public void Clear()
	{
		for(int i=0; i<(int)EDrawOt.MAX; i++)
		{
			switch((EDrawOt)i)
			{
				case EDrawOt.EFFECT_ENEMY_BOSS:
				case EDrawOt.EFFECT_ENEMY:
				case EDrawOt.EFFECT_ENEMY_BACK:
				{	// エネミー側のエフェクトはとっておく
				}
				break;
				default:
					m_aDrawList[i].Clear();
				break;
			}
		}
	}

}
