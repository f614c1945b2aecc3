/*
 * Gives GameUsakore one removable huku by filling its hooks. A drag scrubs the body and huku touch
 * clips; once the drag goes far enough the clips play on by themselves, leave effects, sound and
 * HukuLeaveStart fire, and HukuGame carries the huku away. HukuGame is updated from
 * hukuAlwaysUpdate, and the score message is sent once when its leave ends. HukuLeave runs the
 * whole leave at once, without a drag.
 */
using UnityEngine;
using MainGame;

public class GameUsakoreNormal : GameUsakore
{
	private const float kAnimEndDistance = 80.0f;
	private const float kBestHukuReleaseEffTime = 1.0f;

	/// <summary>
	/// Both effect objects are created in hukuStart only while still null, so they are reused on
	/// later starts.
	/// </summary>
	private EffectObj		m_effObj;
	private EffectObj		m_effBestObj;
	private HukuGame		m_huku;
	private int				m_hukuNum;
	private bool			m_addScoreFinish;
	
	protected override int getNowHukuNum(){ return m_hukuNum; }

	protected override void hukuInit()
	{
		m_huku = new HukuGame();
		m_huku.Init( getParts( eParts.Anim ).transform, getParts( eParts.RootHuku ).transform );
		
		SetPartsVisible( eParts.Acce, false );
		SetPartsVisible( eParts.Shadow, false );
		
		CoreGameManager ma = SystemManager.GetCoreGameManager();
		// Effect camera for BG_Effect_06, the layer the Nugashi effects below are created on.
		ma.GetEffectManager().CreateEffectCamera( EObjectLayer.BG_Effect_06 );
	}

	protected override void hukuStart()
	{
		if( IsPartsVisible( eParts.Huku ) )
		{
			m_stateHuku = eHukuState.Equip;
		}
		else
		{
			m_stateHuku = eHukuState.NoEquip;
		}

		m_hukuJudge = eHukuJudge.None;

		getParts( eParts.RootBody ).transform.localScale = Vector3.one;
		getParts( eParts.RootHuku ).transform.localScale = Vector3.one;

		m_huku.Start();

		// Reset so the take-off score can be sent again after a restart.
		m_addScoreFinish = false;

		if( m_effObj == null )
		{
			m_effObj = SystemManager.GetCoreGameManager().GetEffectManager().CreateEffectObj( EEffectType.Nugashi, EObjectLayer.BG_Effect_06 );
		}

		if( m_effBestObj == null )
		{
			m_effBestObj = SystemManager.GetCoreGameManager().GetEffectManager().CreateEffectObj( EEffectType.Nugashi_Best, EObjectLayer.BG_Effect_06 );
		}

		// One huku per character. Leaving drops the count to 0, which GameUsakore reports if the
		// character falls.
		m_hukuNum = 1;
	}

	protected override void hukuUpdate()
	{
		switch( m_stepHuku )
		{
		case eStepHuku.Main:
			break;
		
		case eStepHuku.TouchMove:
			// Maps the drag onto clip time 0 to 0.3, so a rate of 0.5 shows time 0.15. At rate 1
			// the time reaches 0.3, and the clips then play on at kDefaultAnimSpeed in AutoAnim.
			float time = m_animRate * 3.0f / 10.0f;

			for ( eAnim i = eAnim.Body; i < eAnim.Max; i++ )
			{
				if ( getTouchAnim( i ) != null )
				{
					getTouchAnimState( i ).time = time;
					if ( time >= ( 3.0f / 10.0f ) )
					{
						getTouchAnimState( i ).speed = kDefaultAnimSpeed;
						m_stepHuku = eStepHuku.AutoAnim;
					}
					else if ( time <= 0.0f )
					{
						m_stepHuku = eStepHuku.Main;
						getTouchAnimState( i ).time = 0.0f;
					}
				}
			}
			// Leave effects start once, after both clips are checked.
			if ( m_stepHuku == eStepHuku.AutoAnim )
			{
				hukuBodyLeaveStart();
			}
			break;

		case eStepHuku.AutoAnim:
			// The leave finishes when the huku clip stops.
			if ( getTouchAnim( eAnim.Huku ) != null && getTouchAnim( eAnim.Huku ).isPlaying == false )
			{
				hukuBodyLeaveFinish();
			}
			break;
		}
	}

	protected override void hukuAlwaysUpdate()
	{
		if( m_huku == null ){ return; }
		
		m_huku.Update();
		
		// The flag limits the award to one send per start. With point 15 and scoreRate 0.5, it
		// sends (int)7.5 = 7.
		if ( m_addScoreFinish == false && m_huku.IsLeaveFinish() == true )
		{
			m_addScoreFinish = true;
			
			UsakoreManager.eMSG msg = UsakoreManager.eMSG.HukuTakeOff;
			switch( m_hukuJudge )
			{
			case eHukuJudge.Best:	msg = UsakoreManager.eMSG.HukuTakeOff_Best;	break;
			case eHukuJudge.Normal:
			default:				msg = UsakoreManager.eMSG.HukuTakeOff;		break;
			}

			int addPoint = (int)( gameParam.point * m_scoreRate );

			m_callback( msg, paramData.id, addPoint );
			
			m_huku.visible = false;
		}
	}

	protected override void hukuDestroy()
	{
		if( m_stateHuku == eHukuState.TakeOff )
		{
			// RootHuku is destroyed only after take-off.
			Object.Destroy( getParts( eParts.RootHuku ) );
		}
	}

	protected override void setHukuVisible( bool visible )
	{
		if( m_huku != null ){
			m_huku.visible = visible;
		}
	}

	private void hukuBodyLeaveStart()
	{
		Vector3 effectPos = getParts( eParts.Anim ).transform.position;
		switch( m_hukuJudge )
		{
		case eHukuJudge.Best:
			SystemManager.GetSoundManager().PlaySE( ESEId.SEID_007 );
			
			m_effBestObj.transform.position = effectPos;
			m_effBestObj.Play();

			m_director.PlayAnimHukuLeaveEffect( effectPos, GameHukuLeaveEffect.eType.Best );

			break;
		case eHukuJudge.Normal:
		default:
			SystemManager.GetSoundManager().PlaySE( ESEId.SEID_006 );
			
			m_effObj.transform.position = effectPos;
			m_effObj.Play();

			m_director.PlayAnimHukuLeaveEffect( effectPos, GameHukuLeaveEffect.eType.Normal );
			
			break;
		}

		m_callback( UsakoreManager.eMSG.HukuLeaveStart, paramData.id, 0 );

		m_hukuNum--;
		// Clamped so that a repeated leave never goes below 0.
		if( m_hukuNum < 0 ){ m_hukuNum = 0; }
	}

	private void hukuBodyLeaveFinish()
	{
		m_stepHuku = eStepHuku.Main;
		m_stateHuku = eHukuState.TakeOff;

		// The huku flies toward x = -(half the screen width), y 128, in the root's parent space.
		Vector3 targetPos = new Vector3( -(UserDefine.kScreenWidth * 0.5f), 128.0f, 0.0f );
		m_huku.Leave( targetPos, m_root.transform.parent, direction );

		switch( m_hukuJudge )
		{
		case eHukuJudge.Best:
			SetFace( eFace.Happiness );
			break;
		case eHukuJudge.Normal:
		default:
			SetFace( eFace.Happy );
			break;
		}
	}

	public override bool HukuAnimMove( float len, eHukuJudge judge, float scoreRate )
	{
		// Base checks and Miss handling run first. Only an accepted drag starts the clips, whose
		// time hukuUpdate then sets.
		if( base.HukuAnimMove( len, judge, scoreRate ) == false ) return false;

		for ( eAnim i = eAnim.Body; i < eAnim.Max; i++ )
		{
			if ( getTouchAnim( i ) != null )
			{
				getTouchAnim( i ).Play();
			}
		}
		
		return true;
	}

	public override bool HukuAnimReturn()
	{
		if ( base.HukuAnimReturn() == false ) return false;

		for ( eAnim i = eAnim.Body; i < eAnim.Max; i++ )
		{
			if ( getTouchAnim( i ) != null )
			{
				// Plays the clips backward at 1.3 times speed, from the dragged point back toward
				// the start.
				getTouchAnimState( i ).speed = -1.3f;
				getTouchAnim( i ).Play();
			}
		}

		return true;
	}

	public override void HukuLeave( eHukuJudge judge )
	{
		m_hukuJudge = judge;
		
		// Running start and finish back to back fires the effects, face and flight without the
		// touch animation.
		hukuBodyLeaveStart();
		hukuBodyLeaveFinish();
	}
}
