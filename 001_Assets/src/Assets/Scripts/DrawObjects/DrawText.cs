/*
 * Draws text through Unity's immediate-mode GUI as a DrawObj, with an optional shadow pass and a
 * four-way outline pass drawn under the main text. The first line of text is kept in m_Style.name
 * and any further lines in m_StringList. SetString and AddString fill these, and Draw renders the
 * first line as a TextArea and each extra line below it. Every pass scales the GUI around the
 * text's corner by the screen-to-base ratio times the font factor and the object's scale, converts
 * offsets and the inherited scissor rect into that scaled space, then resets GUI.matrix to
 * identity. Setters only store values that the next Draw reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawText : DrawObj
{
	/// <summary>
	/// One style per instance; Draw swaps its textColor for each pass and leaves it set to the main
	/// text color.
	/// </summary>
	protected GUIStyle m_Style;
	/// <summary>
	/// Once SetColorToNoChange sets it, SetColor has no effect; nothing in this class clears it.
	/// </summary>
	private bool m_bNoChangeColor;
	protected Color m_Color;			// 色　最後に画面に表示される色＝描画するものの色＊ユーザー色
	protected Color m_UserColor;		// ユーザー色
	protected Vector2 m_vOffset;		// 起動した際に調整された値
	protected Vector2 m_vOffsetSave;	// 保存しておいた値
	protected Vector2 m_vScale;
	protected bool m_bEdge;
	protected float m_fEdgeMargin;		// 縁をとるずらす場所
	protected Color m_EdgeColor;
	protected Vector2 m_vEdgeOffset;
	protected Vector2 m_vEdgeScale;
	protected bool m_bShadow;
	protected Color m_ShadowColor;
	protected Vector2 m_vShadowOffset;
	protected Vector2 m_vShadowScale;
	protected List<string> m_StringList;
	protected bool m_bEnableInput;		// ForInputTypeの入り用
	protected float	m_fHeightMargin;	// 行間
	/// <summary>
	/// Holds the screen-to-base ratio times s_m_fDefScale, computed once in the static constructor,
	/// so outside the editor a later resolution change is not reflected.
	/// </summary>
	private static readonly Vector2 s_m_vScreenRate;
	private static readonly string	s_m_Font00Path = "UI/font/kurokaneFont_0";
	private static readonly string	s_m_Font01Path = "UI/font/kurokaneFont_0";
	private static readonly Font	s_m_Font00;
	private static readonly Font	s_m_Font01;
	private static readonly float	s_m_fFontSize = 13.0f;
	/// <summary>
	/// The nominal font size over 15, about 0.867, folded into every GUI scale.
	/// </summary>
	private static readonly float	s_m_fDefScale = s_m_fFontSize/15.0f;

	static DrawText()
	{
		s_m_Font00 = SystemIO.ResourceLoad(s_m_Font00Path) as Font;
		s_m_Font01 = SystemIO.ResourceLoad(s_m_Font01Path) as Font;
		// Example: on a screen twice the base size on both axes, the rate is 2 × 0.867 ≈ 1.73 per
		// axis.
		s_m_vScreenRate = new Vector2(Common.Utility.GetBaseScreenWidthRate((float)Screen.width), Common.Utility.GetBaseScreenHeightRate((float)Screen.height))*s_m_fDefScale;
	}

	public DrawText()
	{
		m_Style = new GUIStyle();
		m_Style.normal.textColor = Color.white;
		m_Style.font = s_m_Font00;

		m_vOffset = Vector2.zero;
		m_vOffsetSave = Vector2.zero;
		m_vScale = new Vector2(1.0f, 1.0f);
		m_Color = Color.white;
		m_UserColor = Color.white;
		m_bEdge = false;
		m_fEdgeMargin = 0.0f;
		m_EdgeColor = Color.white;
		m_vEdgeOffset = Vector2.zero;
		m_vEdgeScale = new Vector2(1.0f, 1.0f);
		m_bShadow = false;
		m_ShadowColor = Color.white;
		m_vShadowOffset = Vector2.zero;
		m_vShadowScale = new Vector2(1.0f, 1.0f);
		m_bEnableInput = false;

		m_StringList = new List<string>();
	}
	

	// 表示の追加
	public override void Draw()
	{
		// Drawing happens only on Repaint events unless input is enabled, in which case the
		// TextArea also has to receive layout and input events to be editable.
		if ((Event.current.type == EventType.Repaint) || m_bEnableInput)
		{
			// Skipping near-zero scales also keeps the 1/rate factors below finite.
			if((m_vScale.x <= 0.01f) || (m_vScale.y <= 0.01f))
			{	// 大きさ小さすぎる
				return;
			}
			Vector2 vScreenRate = s_m_vScreenRate;
			// In the editor the rate is recomputed on every draw because the game view can be
			// resized.
			if(Application.isEditor)
			{
				vScreenRate = new Vector2(Common.Utility.GetBaseScreenWidthRate((float)Screen.width), Common.Utility.GetBaseScreenHeightRate((float)Screen.height))*s_m_fDefScale;
			}

			// 影の追加
			if(m_bShadow)
			{
				Vector2 vRateShadow = vScreenRate;
				vRateShadow.x *= m_vScale.x * m_vShadowScale.x;
				vRateShadow.y *= m_vScale.y * m_vShadowScale.y;
				// ScaleAroundPivot multiplies GUI.matrix, so the rect below is in scaled units:
				// the screen-pixel m_vOffset is divided by the rate, while m_vShadowOffset is
				// added as it stands.
				GUIUtility.ScaleAroundPivot(vRateShadow, new Vector2(m_Rect.x, m_Rect.y));

				Rect rectShadow = m_Rect;
				Vector2 vInvRateShadow = new Vector2(1.0f/vRateShadow.x, 1.0f/vRateShadow.y);
				rectShadow.x += m_vOffset.x * vInvRateShadow.x + m_vShadowOffset.x;
				rectShadow.y += m_vOffset.y * vInvRateShadow.y + m_vShadowOffset.y;

				if(m_bScissor)
				{
					Rect sRect = m_ScissorRect;
					// The scissor rect is mapped into the scaled space around the text's corner,
					// and the text rect is made relative to it because BeginGroup moves the origin
					// to the group's corner.
					sRect.x = (sRect.x - rectShadow.x)*vInvRateShadow.x + rectShadow.x;
					sRect.y = (sRect.y - rectShadow.y)*vInvRateShadow.y + rectShadow.y;
					sRect.width = sRect.width*vInvRateShadow.x;
					sRect.height = sRect.height*vInvRateShadow.y;
					rectShadow.x -= sRect.x;
					rectShadow.y -= sRect.y;
					GUI.BeginGroup(sRect);
				}

				rectShadow.width *= vInvRateShadow.x;
				rectShadow.height *= vInvRateShadow.y;
				Color colorTmp = m_Style.normal.textColor;
				m_Style.normal.textColor = m_ShadowColor;
				// Only the first line is shadowed; lines in m_StringList get no shadow or outline.
				GUI.TextArea(rectShadow, m_Style.name, m_Style);
				GUI.matrix = Matrix4x4.identity;
				m_Style.normal.textColor = colorTmp;

				if(m_bScissor)
				{
					GUI.EndGroup();
				}
			}

			//フチの追加
			if(m_bEdge)
			{
				Vector2 vRateEdge = vScreenRate;
				vRateEdge.x *= m_vScale.x * m_vEdgeScale.x;
				vRateEdge.y *= m_vScale.y * m_vEdgeScale.y;
				GUIUtility.ScaleAroundPivot(vRateEdge, new Vector2(m_Rect.x, m_Rect.y));

				Rect rectEdge = m_Rect;
				Vector2 vInvRateEdge = new Vector2(1.0f/vRateEdge.x, 1.0f/vRateEdge.y);
				rectEdge.x += m_vOffset.x * vInvRateEdge.x + m_vEdgeOffset.x;
				rectEdge.y += m_vOffset.y * vInvRateEdge.y + m_vEdgeOffset.y;

				if(m_bScissor)
				{
					Rect sRect = m_ScissorRect;
					sRect.x = (sRect.x - rectEdge.x)*vInvRateEdge.x + rectEdge.x;
					sRect.y = (sRect.y - rectEdge.y)*vInvRateEdge.y + rectEdge.y;
					sRect.width = sRect.width*vInvRateEdge.x;
					sRect.height = sRect.height*vInvRateEdge.y;
					rectEdge.x -= sRect.x;
					rectEdge.y -= sRect.y;
					GUI.BeginGroup(sRect);
				}

				rectEdge.width *= vInvRateEdge.x;
				rectEdge.height *= vInvRateEdge.y;
				Color colorTmp = m_Style.normal.textColor;
				m_Style.normal.textColor = m_EdgeColor;
				// Four copies shifted by the margin left, right, up and down form the outline, and
				// each shift is undone so the rect ends where it began; with a margin of 1, x goes
				// to -1, then +1, back to 0, then y goes to -1 and +1.
				rectEdge.x -= m_fEdgeMargin;
				GUI.TextArea(rectEdge, m_Style.name, m_Style);
				rectEdge.x += m_fEdgeMargin*2.0f;
				GUI.TextArea(rectEdge, m_Style.name, m_Style);
				rectEdge.x -= m_fEdgeMargin;
				rectEdge.y -= m_fEdgeMargin;
				GUI.TextArea(rectEdge, m_Style.name, m_Style);
				rectEdge.y += m_fEdgeMargin*2.0f;
				GUI.TextArea(rectEdge, m_Style.name, m_Style);
				GUI.matrix = Matrix4x4.identity;
				m_Style.normal.textColor = colorTmp;

				if(m_bScissor)
				{
					GUI.EndGroup();
				}
			}


			// The main pass folds the object's scale into the rate first, so one vInvRate serves
			// both the scissor rect and the line height.
			vScreenRate.x *= m_vScale.x;
			vScreenRate.y *= m_vScale.y;

			Rect rect = m_Rect;
			Vector2 vInvRate = new Vector2(1.0f/vScreenRate.x, 1.0f/vScreenRate.y);
			rect.x += m_vOffset.x;
			rect.y += m_vOffset.y;
			if(m_bScissor)
			{
				Rect sRect = m_ScissorRect;
				sRect.x = (sRect.x - rect.x)*vInvRate.x + rect.x;
				sRect.y = (sRect.y - rect.y)*vInvRate.y + rect.y;
				sRect.width = sRect.width*vInvRate.x;
				sRect.height = sRect.height*vInvRate.y;
				rect.x -= sRect.x;
				rect.y -= sRect.y;
				GUI.BeginGroup(sRect);
			}

			// Scaling after BeginGroup puts the pivot at the rect's position inside the group.
			GUIUtility.ScaleAroundPivot(vScreenRate, new Vector2(rect.x, rect.y));
			// 色の追加
			Color color = m_Color;
			// The drawn color is m_Color times the user color per channel, and half-tone then
			// halves red, green and blue but leaves alpha.
			color.r *= m_UserColor.r;
			color.g *= m_UserColor.g;
			color.b *= m_UserColor.b;
			color.a *= m_UserColor.a;
			if(IsHalfTone())
			{
				color.r *= 0.5f;
				color.g *= 0.5f;
				color.b *= 0.5f;
			}
			m_Style.normal.textColor = color;


			// Only the height is converted back into scaled units; the width stays as given.
			rect.height *= vInvRate.y;
			// Assigning the returned text back keeps any edit made while input is enabled.
			m_Style.name = GUI.TextArea(rect, m_Style.name, m_Style);
			Rect prect = rect;

			GUI.matrix = Matrix4x4.identity;
			float fHeightRate = Common.Utility.GetBaseScreenHeightRate((float)Screen.height);
			// Line step in screen pixels is (font size × scale.y + m_fHeightMargin) × height rate;
			// with scale 1, margin 2 and a height rate of 2 this is (13 + 2) × 2 = 30.
			float fAddHeight = s_m_fFontSize * m_vScale.y * fHeightRate + m_fHeightMargin * fHeightRate;
			foreach(string str in m_StringList)
			{
				prect.y += fAddHeight;
				// Lines lying wholly above the screen are skipped, and drawing stops at the first
				// line that starts at or below the bottom edge.
				if(((prect.y + fAddHeight) < 0.0f))
				{
					continue;
				}
				if(prect.y >= Screen.height)
				{
					break;
				}
				GUIUtility.ScaleAroundPivot(vScreenRate, new Vector2(prect.x, prect.y));
				GUI.TextArea(prect, str, m_Style);
				GUI.matrix = Matrix4x4.identity;
			}

			if(m_bScissor)
			{
				GUI.EndGroup();
			}
		}
	}

	public Vector2 GetOffset()
	{
		// Returns the base-resolution offset passed to SetOffset, not the screen value that Draw
		// uses.
		return m_vOffsetSave;
	}

	public void SetOffset(Vector2 vOffset)
	{
		m_vOffsetSave = vOffset;
		// Draw adds the screen-scaled copy, so the text keeps its relative position at any
		// resolution.
		m_vOffset = Common.Utility.GetScreenPosition(vOffset);
	}


	public void SetString(string str)
	{
		// Example: A, B and C separated by newlines put A on the first line and B and C in the
		// list, replacing all earlier lines; an empty string leaves an empty first line and an
		// empty list.
		string[] ss = str.Split('\n');
		m_Style.name = ss[0];
		
		m_StringList.Clear();

		for(int i = 1; i < ss.Length; i++)
		{
			m_StringList.Add(ss[i]);
		}	
		return;
	}

	public void AddString(string str)
	{
		string[] ss = str.Split('\n');
		// 改行が入って居たらそれぞれ
		if(ss.Length > 1)
		{
			// When a first line already exists, every piece, the first included, becomes a new
			// line rather than being joined to the last one; with first line X, adding A and B
			// separated by a newline gives X, A, B.
			if(m_Style.name.Length > 0)
			{	// すでに何かが入っていたら
				for(int i = 0; i < ss.Length; i++)
				{
					m_StringList.Add(ss[i]);
				}
			}
			else
			{	// 何も設定がなければ
				SetString(str);
			}
			return;
		}

		// リストが既にあれば、そちらに追加
		if(m_StringList.Count > 0)
		{
			// Once extra lines exist, single-line text becomes another line; otherwise it is
			// appended to the first line.
			m_StringList.Add(str);
			return;
		}
		
		// リストはなく改行もなければ、そもそもにそのまま報告
		m_Style.name += str;
	}

	public string GetString()
	{
		return m_Style.name;
	}

	public void SetEnableInput(bool bEnable)
	{
		m_bEnableInput = bEnable;
	}

	public bool IsEnableInput()
	{
		return m_bEnableInput;
	}

	public void SetAnchor(TextAnchor anchor)
	{
		switch(anchor)
		{
		case TextAnchor.LowerLeft:
		case TextAnchor.MiddleLeft:
		case TextAnchor.UpperLeft:
			// Vertical alignment is always forced to the top and the horizontal part is kept, so
			// MiddleCenter becomes UpperCenter and LowerRight becomes UpperRight.
			anchor = TextAnchor.UpperLeft;
			break;
		case TextAnchor.LowerCenter:
		case TextAnchor.MiddleCenter:
		case TextAnchor.UpperCenter:
			anchor = TextAnchor.UpperCenter;
			break;
		case TextAnchor.LowerRight:
		case TextAnchor.MiddleRight:
		case TextAnchor.UpperRight:
			anchor = TextAnchor.UpperRight;
			break;
		default:
			break;
		}

		m_Style.alignment = anchor;
	}

	public void SetColor(Color color)
	{
		if(m_bNoChangeColor)
		{
			return;
		}

		m_Color = color;
	}

	public void SetColorToNoChange(Color color)
	{
		m_Color = color;
		m_bNoChangeColor = true;
	}

	public Color GetUserColor()
	{
		return m_UserColor;
	}

	public void SetUserColor(Color color)
	{
		m_UserColor = color;
	}


	public void SetScale(Vector2 scale)
	{
		m_vScale = scale;
	}

	public void SetScale(float fScaleX, float fScaleY)
	{
		m_vScale.x = fScaleX;
		m_vScale.y = fScaleY;
	}

	public void SetScale(float fScale)
	{
		SetScale(fScale, fScale);
	}

	public Color GetColor()
	{
		// Returns the style's current color: after a Draw this is the combined and possibly
		// half-toned main color, not m_Color, and before any Draw it is white.
		return m_Style.normal.textColor;
	}

	public void SetEdge(float fMargin, Vector2 scale, Color color, Vector2 offset)
	{
		m_bEdge = true;
		m_fEdgeMargin = fMargin;
		m_vEdgeScale = scale;
		m_EdgeColor = color;
		m_vEdgeOffset = offset;
	}

	public void SetEdge(float fMargin, float fScaleX, float fScaleY, Color color, Vector2 offset)
	{
		m_bEdge = true;
		m_fEdgeMargin = fMargin;
		m_vEdgeScale.x = fScaleX;
		m_vEdgeScale.y = fScaleY;
		m_EdgeColor = color;
		m_vEdgeOffset = offset;
	}

	public void SetEdge(float fMargin, float fScale, Color color, Vector2 offset)
	{
		SetEdge(fMargin, fScale, fScale, color, offset);
	}

	public void SetShadow(Vector2 scale, Color color, Vector2 offset)
	{
		m_bShadow = true;
		m_vShadowScale = scale;
		m_ShadowColor = color;
		m_vShadowOffset = offset;
	}

	public void SetShadow(float fScaleX, float fScaleY, Color color, Vector2 offset)
	{
		m_bShadow = true;
		m_vShadowScale.x = fScaleX;
		m_vShadowScale.y = fScaleY;
		m_ShadowColor = color;
		m_vShadowOffset = offset;
	}

	public void SetShadow(float fScale, Color color, Vector2 offset)
	{
		SetShadow(fScale, fScale, color, offset);
	}

	public void SetFontTypeA()
	{
		m_Style.font = s_m_Font00;
	}
	
	public void SetFontTypeB()
	{
		m_Style.font = s_m_Font01;
	}

	public float GetFontWidth()
	{
		// Size in base units without the screen rate, 13 at scale 1.
		return s_m_fFontSize * m_vScale.x;
	}

	public float GetFontHeight()
	{
		return s_m_fFontSize * m_vScale.y;
	}

	public void SetHeightMargin(float fHeightMargin)
	{
		m_fHeightMargin = fHeightMargin;
	}

	public float GetHeightMargin()
	{
		return m_fHeightMargin;
	}

	public void SetFontSize(int iSize)
	{
		m_Style.fontSize = iSize;
	}
}
