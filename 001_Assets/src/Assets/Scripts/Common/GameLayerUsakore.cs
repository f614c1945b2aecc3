/*
 * Runs a character that wears up to nine stacked layers of clothing, built by cloning one shared
 * template object, and strips them one at a time through touch-driven animation. hukuStart builds
 * the layers once and re-arms them on each start, then makes the top layer in play the front and
 * the one beneath it the back. While dragging, hukuUpdate keeps the body, the front TakeOff and
 * the back Stretch animations at the same time; past the threshold they play on their own, and the
 * front layer is then sent away. hukuAlwaysUpdate counts each finished layer once and reports it
 * through m_callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using MainGame;

/// <summary>
/// ゲーム用うさこクラス(レイヤータイプ).
/// </summary>
public class GameLayerUsakore : GameUsakore
{
	private const float kAnimEndDistance = 80;		/// アニメーション終了距離.
	private const float kHukuRadius = 170;				/// 服のタッチ判定半径.
	/// <summary>
	/// Sets how many layers are cloned; the nine-entry colour table and the 32-bit
	/// m_bitHukuLeaveFinish mask both cover this count.
	/// </summary>
	private const int kMaxLayerNum = 9;					/// 最大レイヤー数.

	private UISprite[] m_aryHukuSpr;					/// 服画像確認(確認用)

	private List<GameObject> m_hukuResList;			/// 服リソースリスト.
	private List<HukuGameAtugi> m_hukuList;			/// 服リスト.
	private HukuGameAtugi m_frontHuku;					/// 現在前にある服.
	private HukuGameAtugi m_backHuku;					/// 現在後ろにある服.
	/// <summary>
	/// After setFrontHuku this is the list index of the back layer; it is -1 once list[0], the
	/// innermost layer, is the front.
	/// </summary>
	private int m_hukuIndex;							/// 服インデックス.
	/// <summary>
	/// One bit per m_hukuList index, so each layer's removal is counted only once.
	/// </summary>
	private int m_bitHukuLeaveFinish;					/// 服脱げ終了ビット.
	private int m_nowHukuNum;							/// 現在の服枚数.
	private bool m_firstStart;							/// 開始処理初回かどうか.
	private EffectObj m_effObj;						/// エフェクトゲームオブジェクト.

	/// <summary>
	/// 確認用.
	/// </summary>
	private enum eHukuObj
	{
		Normal,
		Atugi,
		Max
	}

	/// <summary>
	/// デバッグ確認用の画像を取得.
	/// </summary>
	/// <param name="type">Type.</param>
	private UISprite getHukuSpr(eHukuObj type)
	{
		return m_aryHukuSpr[(int)type];
	}

	/// <summary>
	/// 今の服枚数を取得.
	/// </summary>
	/// <returns>The now huku number.</returns>
	protected override int getNowHukuNum()
	{
		// Because setFrontHuku has already decremented m_hukuIndex, this equals the front layer's
		// list index, which is the number of layers beneath it. For example, with hukuNum 3 the
		// front is list[2], m_hukuIndex is 1, and this returns 2.
		return m_hukuIndex + 1;
	}

	/// <summary>
	/// 服初期処理.
	/// </summary>
	protected override void hukuInit()
	{
		// 服リスト初期化.
		m_hukuResList = new List<GameObject>();

		// 服リスト初期化.
		m_hukuList = new List<HukuGameAtugi>();

		// デバッグ用服画像確認.
		m_aryHukuSpr = new UISprite[(int)eHukuObj.Max];

		m_firstStart = false;

		CoreGameManager pCore = SystemManager.GetCoreGameManager();

		// The layer passed here is the same one the Nugashi_Best effect is created on in
		// hukuStart.
		pCore.GetEffectManager().CreateEffectCamera(EObjectLayer.BG_Effect_06);
	}

	/// <summary>
	/// 服開始処理.
	/// </summary>
	protected override void hukuStart()
	{
		// Layers are built only on the first start. Later starts reuse the clones and only reset
		// their state below.
		if (!m_firstStart)
		{
			// リソース取得.
			GameObject objNormal = MainGameDirector.GetInstance().GetUIMainGame().GetRootObj(MainGame.UIMainGame.eRootType.Atugi);

			int baseColorIndex = 0;

			// 追加する色.
			Color[] aryAddColor =
			{
				Utility.ConvertColor(0, 0, 0),
				Utility.ConvertColor(85, 17, 136),
				Utility.ConvertColor(0, 102, 187),
				Utility.ConvertColor(51, 187, 238),
				Utility.ConvertColor(17, 170, 51),
				Utility.ConvertColor(170, 204, 0),
				Utility.ConvertColor(255, 238, 0),
				Utility.ConvertColor(255, 170, 0),
				Utility.ConvertColor(238, 0, 17),
			};

			for (int i = 0; i < kMaxLayerNum; i++)
			{
				GameObject objHuku = Object.Instantiate(objNormal) as GameObject;

				objHuku.transform.parent = objNormal.transform.parent;
				objHuku.transform.localPosition = Vector3.zero;
				objHuku.transform.localScale = Vector3.one;
				// Names follow the form "atugiHuku_<id>_<layer>", with the layer counted from 1.
				objHuku.name = "atugiHuku_" + paramData.id + "_" + (i + 1);

				if (objHuku == null)
				{
					continue;
				}
				m_hukuResList.Add(objHuku);

				HukuGameAtugi cHuku = new HukuGameAtugi();

				cHuku.Init(objHuku.transform);
				cHuku.SetPartsColor(HukuGameAtugi.eParts.Base, aryAddColor[baseColorIndex]);

				baseColorIndex++;

				// The index wraps so the colours cycle whenever there are more layers than
				// colours. With nine of each, every layer gets a different colour.
				if (baseColorIndex >= aryAddColor.Length)
				{
					baseColorIndex = 0;
				}

				// とりあえず白.
				cHuku.SetPartsColor(HukuGameAtugi.eParts.Pattern, Color.white);

				// 上から2枚目以降は腰ひも表示.
				if (i == 0)
				{
					cHuku.type = HukuGameAtugi.eType.Normal;
					cHuku.SetPartsVisible(HukuGameAtugi.eParts.Number, false);
				}
				else
				{
					cHuku.type = HukuGameAtugi.eType.Big;
					cHuku.SetNumber(i + 1);
					// Outer layers are drawn slightly larger. For example, i = 8 gives a scale of
					// 1 + 8 × 0.03 = 1.24.
					cHuku.SetScale(1.0f + i * 0.03f);
				}
				
				cHuku.SetDepth(i);
				cHuku.visible = false;

				m_hukuList.Add(cHuku);
			}

			m_firstStart = true;
		}

		int count = 0;
		foreach (HukuGameAtugi huku in m_hukuList)
		{
			huku.Start();
			huku.visible = false;
			setTransformHuku(huku);
			
			// The number badge is turned on again for every layer except list[0], because
			// fallOnsenHuku may have hidden the badges.
			if (count == 0)
			{
				huku.SetPartsVisible(HukuGameAtugi.eParts.Number, false);
			}
			else
			{
				huku.SetPartsVisible(HukuGameAtugi.eParts.Number, true);
			}
			
			count++;
		}

		// If hukuNum is 0 or less, no front layer is chosen here, so m_frontHuku keeps its earlier
		// value.
		m_nowHukuNum = gameParam.hukuNum;

		if (m_nowHukuNum > 0)
		{
			m_hukuIndex = m_nowHukuNum - 1;
			// The outermost layer in play becomes the front. For example, with hukuNum 3, front =
			// list[2], and setFrontHuku then moves m_hukuIndex to 1, so back = list[1].
			setFrontHuku(m_hukuList[m_hukuIndex]);
		}

		if (m_effObj == null)
		{
			m_effObj = SystemManager.GetCoreGameManager().GetEffectManager().CreateEffectObj(EEffectType.Nugashi_Best, EObjectLayer.BG_Effect_06);
		}

		SetPartsVisible(eParts.Huku, false);

		m_stateHuku = eHukuState.Equip;
		m_bitHukuLeaveFinish = 0x00;
	}

	/// <summary>
	/// 服更新処理.
	/// </summary>
	protected override void hukuUpdate()
	{
		switch (m_stepHuku)
		{
			case eStepHuku.Main:
				// The back layer is only shown while it plays its Stretch animation. Once the
				// front animation stops, for example after a return, the back layer is hidden
				// again.
				if (m_frontHuku.GetAnim() != null && !m_frontHuku.GetAnim().isPlaying && m_backHuku != null)
				{
					m_backHuku.visible = false;
				}
				break;

			case eStepHuku.TouchMove:
				// 服アニメーション進める.
				Animation frontHukuAnim = m_frontHuku.GetAnim();
				AnimationState frontHukuState = m_frontHuku.GetAnimState(HukuGameAtugi.eAnim.TakeOff);

				// うさこアニメーション進める.
				if (frontHukuAnim != null)
				{
					float animTime = m_animRate;
					
					AnimationState usaAnimState = getTouchAnimState(GameUsakore.eAnim.Body);

					// The drag rate is scaled to the first 0.3 seconds of the clips. For example,
					// m_animRate 0.5 gives time 0.15, and a rate of 1 or more reaches 0.3, which
					// starts the automatic leave.
					animTime *= 0.3f;
					usaAnimState.time = animTime;
					frontHukuState.time = animTime;

					if (m_backHuku != null)
					{
						m_backHuku.GetAnimState(HukuGameAtugi.eAnim.Stretch).time = animTime;
					}

					if (animTime >= 0.3f)
					{
						hukuBodyLeaveStart(frontHukuState);
					}
					else if (animTime <= 0.0f)
					{
						// When the drag is pulled back to zero, control returns to Main and both
						// clips are reset to their start.
						m_stepHuku = eStepHuku.Main;
						getTouchAnimState(GameUsakore.eAnim.Body).time = 0.0f;
						frontHukuState.time = 0.0f;
					}
				}

				break;

			case eStepHuku.AutoAnim:
				if (m_frontHuku.GetAnim() != null && !m_frontHuku.GetAnim().isPlaying)
				{
					// This waits for the sped-up TakeOff clip to finish before the layer is sent
					// away.
					hukuBodyLeaveFinish();
				}
				break;
		}
	}

	/// <summary>
	/// 服常時更新処理.
	/// </summary>
	protected override void hukuAlwaysUpdate()
	{
		int count = 0;
		foreach (HukuGameAtugi huku in m_hukuList)
		{
			huku.Update();

			switch(huku.state)
			{
				case HukuGameAtugi.eState.Main:
					setTransformHuku(huku);
					break;

				case HukuGameAtugi.eState.LeaveFinish:
					// The bit index is the layer's position in m_hukuList, so a layer that stays
					// in LeaveFinish across frames is counted only once.
					if ((m_bitHukuLeaveFinish & (1 << count)) == 0x00)
					{
						// 脱いだ服フラグ立てる.
						m_bitHukuLeaveFinish |= (1 << count);
						huku.visible = false;

						m_nowHukuNum--;

						if (m_nowHukuNum < 0)
						{
							m_nowHukuNum = 0;
						}

						int point = 0;
						if (m_nowHukuNum <= 0)
						{
							// The last layer removed reports lastPoint instead of point.
							point = gameParam.lastPoint;
						}
						else
						{
							point = gameParam.point;
						}

						m_callback(UsakoreManager.eMSG.HukuTakeOff, paramData.id, point);
					}
					break;
			}

			count++;
		}
	}

	/// <summary>
	/// 服破棄処理.
	/// </summary>
	protected override void hukuDestroy()
	{
		if (m_stateHuku == eHukuState.TakeOff)
		{
			// The RootHuku part is destroyed only when every layer has been removed.
			UnityEngine.Object.Destroy(getParts(eParts.RootHuku));
		}

		m_hukuList.Clear();

		foreach(GameObject obj in m_hukuResList)
		{
			UnityEngine.Object.Destroy(obj);
		}

		m_hukuResList.Clear();
	}

	/// <summary>
	/// 服表示設定.
	/// </summary>
	/// <param name="visible">If set to <c>true</c> visible.</param>
	protected override void setHukuVisible(bool visible)
	{
		// This may be called before hukuInit has created the list, so a null list is skipped.
		if (m_hukuList == null)
		{
			return;
		}

		foreach (HukuGameAtugi huku in m_hukuList)
		{
			huku.visible = visible;
		}
	}

	protected override void fallOnsenHuku()
	{
		foreach (HukuGameAtugi huku in m_hukuList)
		{
			huku.SetPartsVisible(HukuGameAtugi.eParts.Number, false);
		}
	}

	/// <summary>
	/// デバッグ描画.
	/// </summary>
	protected override void drawScreenGizmos()
	{
		base.drawScreenGizmos();

		// アクティブ状態判定.
		if (!m_activeFlg)
		{
			return;
		}

		Gizmos.color = Color.red;
		// Draws the same circle that IsTouch accepts around the front layer.
		Vector2 localPos = m_frontHuku.GetLocalPos();
		Gizmos.DrawWireSphere(new Vector3(localPos.x, localPos.y, 0.0f), kHukuRadius);
	}

	/// <summary>
	/// 一番前の服を設定.
	/// </summary>
	/// <param name="frontHuku">Front huku.</param>
	private void setFrontHuku(HukuGameAtugi frontHuku)
	{
		m_frontHuku = frontHuku;
		m_frontHuku.visible = true;

		m_hukuIndex--;

		// When the new front is list[0], there is no layer beneath it, so the back becomes null
		// and m_hukuIndex becomes -1.
		if (m_hukuIndex >= 0)
		{
			m_backHuku = m_hukuList[m_hukuIndex];
		}
		else
		{
			m_backHuku = null;
		}
	}
	
	/// <summary>
	/// 服座標設定.
	/// </summary>
	/// <param name="huku">Huku.</param>
	private void setTransformHuku(HukuGameAtugi huku)
	{
		Transform animTrans = getParts(eParts.Anim).transform;

		// 回転.
		Quaternion rot = m_root.transform.localRotation * animTrans.localRotation;
		// The layer copies the character's root rotation combined with the animated part's
		// rotation, so it turns with the body.
		huku.SetLocalRotation(rot);

		// 拡縮.
		Vector3 scaleVec = Vector3.Scale(m_root.transform.localScale, animTrans.localScale);
		huku.localScale = scaleVec;

		// 座標設定(拡縮、角度を考慮.)
		Vector3 localPosition = Vector3.Scale(animTrans.localPosition, scaleVec);
		Vector3 posVector = m_root.transform.localPosition + localPosition;
		huku.SetLocalPos(posVector);
	}

	/// <summary>
	/// 服脱ぎ開始にうさこのボディアニメーション以外変化させる.
	/// </summary>
	/// <param name="hukuAnimSt">Huku animatio.</param>
	private void hukuBodyLeaveStart(AnimationState hukuAnimSt)
	{
		// The same speed is applied to the body, the front TakeOff and the back Stretch clips so
		// that they stay in step while playing without a drag.
		float bodyAnimSpeed = 2.6f;

		getTouchAnimState(GameUsakore.eAnim.Body).speed = bodyAnimSpeed;
		
		hukuAnimSt.speed = bodyAnimSpeed;

		if (m_backHuku != null)
		{
			m_backHuku.GetAnimState(HukuGameAtugi.eAnim.Stretch).speed = bodyAnimSpeed;
		}

		m_stepHuku = eStepHuku.AutoAnim;

		// エフェクト再生.
		Vector3 pos = getParts(eParts.Anim).transform.position;

		// A negative index means the front is list[0], so this removal is the last one and plays
		// the extra sounds and the Best effects.
		if (m_hukuIndex < 0)
		{
			// 最後の服脱ぎ.
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_008);
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_007);

			m_effObj.transform.position = pos;
			m_effObj.Play();

			m_director.PlayAnimHukuLeaveEffect(pos, GameHukuLeaveEffect.eType.Best);
		}
		else
		{
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_006);
		}

		m_callback(UsakoreManager.eMSG.HukuLeaveStart, paramData.id, 0);
	}
	
	/// <summary>
	/// 服脱ぎ終了にうさこのボディアニメーション以外変化させる.
	/// </summary>
	private void hukuBodyLeaveFinish()
	{
		m_stepHuku = eStepHuku.Main;

		Vector3 goalPos = new Vector3(-UserDefine.kScreenWidth * 0.5f, 128.0f, 0.0f);
		// The layer is sent to half a screen width left of centre, at height 128, in the
		// coordinate space of the root's parent.
		m_frontHuku.Leave(goalPos, m_root.transform.parent, direction);
		
		if (m_hukuIndex < 0)
		{
			// とりあえず全部脱げた.
			m_stateHuku = eHukuState.TakeOff;
			SetFace(UsakoreBase.eFace.Happiness);
		}
		else
		{
			// setFrontHuku decrements m_hukuIndex again, so the layer beneath becomes the next
			// back.
			setFrontHuku(m_backHuku);
		}
	}

	/// <summary>
	/// タッチ判定.
	/// </summary>
	/// <param name="touchPos">Touch position.</param>
	public override bool IsTouch(Vector2 touchPos)
	{
		if (!touchEnable)
		{
			return false;
		}

		bool touchBody = base.IsTouch(touchPos);
		bool touchHuku = false;

		if (m_frontHuku != null)
		{
			Vector3 localPos = m_frontHuku.GetLocalPos();
			Vector2 pos = new Vector2(localPos.x, localPos.y);

			// The test includes the edge: a touch exactly 170 units from the front layer's
			// position still counts.
			touchHuku = (pos - touchPos).magnitude <= kHukuRadius;
		}

		return touchBody || touchHuku;
	}
	
	/// <summary>
	/// 服脱ぎアニメーション移動.
	/// </summary>
	/// <param name="len">Length.</param>
	public override bool HukuAnimMove(float len, eHukuJudge judge, float scoreRate)
	{
		if (!base.HukuAnimMove(len, judge, scoreRate))
		{
			return false;
		}

		// 服接続アニメーション.
		if (getTouchAnim(eAnim.Body) != null)
		{
			getTouchAnim(eAnim.Body).Play();
		}

		if (m_frontHuku.GetAnim() != null)
		{
			m_frontHuku.PlayAnim(HukuGameAtugi.eAnim.TakeOff);
		}

		if (m_backHuku != null)
		{
			// The back layer is made visible here so it shows through while the front stretches
			// off. hukuUpdate hides it again in Main once the front stops.
			m_backHuku.visible = true;
			m_backHuku.PlayAnim(HukuGameAtugi.eAnim.Stretch);
		}

		return true;
	}
	
	/// <summary>
	/// 服脱ぎアニメーション戻り.
	/// </summary>
	public override bool HukuAnimReturn()
	{
		if (!base.HukuAnimReturn())
		{
			return false;
		}

		// 服の戻りアニメーション設定.
		if (getTouchAnim(eAnim.Body) != null)
		{
			// A negative speed plays the body clip backward toward its start. hukuUpdate's
			// TouchMove branch then returns to Main when the time reaches zero.
			getTouchAnimState(eAnim.Body).speed = -1.3f;
			getTouchAnim(eAnim.Body).Play();
		}

		if (m_frontHuku.GetAnim() != null)
		{
			m_frontHuku.GetAnimState(HukuGameAtugi.eAnim.TakeOff).speed = -1.3f;
			m_frontHuku.PlayAnim(HukuGameAtugi.eAnim.TakeOff);
		}

		return true;
	}

	/// <summary>
	/// 服脱げ
	/// </summary>
	public override void HukuLeave(eHukuJudge judge)
	{
		if (m_frontHuku == null)
		{
			return;
		}

		// The leave starts and finishes in the same call, so the AutoAnim wait is skipped and the
		// step ends as Main.
		hukuBodyLeaveStart(m_frontHuku.GetAnimState(HukuGameAtugi.eAnim.TakeOff));
		hukuBodyLeaveFinish();
	}
}
