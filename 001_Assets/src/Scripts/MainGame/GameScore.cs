/*
 * Tracks the running score and the rank it reaches, and drives the score label, a two-layer gauge,
 * the rank-up banner sequence and a per-rank character animation. AddScore is the entry point: it
 * updates score and rank at once, redraws the label and the upper gauge layer, and arms the banner
 * state machine when the rank changes. Each frame myUpdate lets the lower gauge layer catch up
 * after a one-second pause, then steps updateRank and updateNigiUsa. myInit must run before
 * myStart, since it looks up every sprite, label, animation and effect the other methods use.
 */
using UnityEngine;
using Common;

namespace MainGame
{
	public class GameScore : MainGameBase
	{
		/////////////////////////////////////////////////////////////////
		//!< テーブル
		/////////////////////////////////////////////////////////////////

		private static readonly string[] kAnimNameTbl = {
			              "gauge_charge"		// アニメ番号 0:ゲージ加算
			,             "rank_in"			 	// アニメ番号 1:ランクアップ演出開始
			,             "rank_change"	 		// アニメ番号 2:ランクアップ演出中
			,             "rank_out"	 		// アニメ番号 3:ランクアップ演出終了
		} ;
		
		/// <summary>
		/// Rows follow eNigiUsa (S, A, B) and columns follow eNigiUsaAnim (In, Wait), so
		/// playNigiUsaAnim reads a clip as kNigiUsaAnimNameTbl[type][anim]; both orders must stay
		/// in step with those enums.
		/// </summary>
		private static readonly string[][] kNigiUsaAnimNameTbl = {
			new string[]{ "nigiusa_inS", "nigiusa_waiwaiS" },
			new string[]{ "nigiusa_inA", "nigiusa_waiwaiA" },
			new string[]{ "nigiusa_in", "nigiusa_waiwai" },
		} ;
		
		/////////////////////////////////////////////////////////////////
		//!< 列挙
		/////////////////////////////////////////////////////////////////

		//!< ルート
		private enum eRoot {
			RootGauge,
			RootRank,
			RootScore,

			Max
		}
		
		//!<  スプライト
		private enum eSprite {
			GaugeNow,
			GaugeAfter,
			GaugeFace,

			RankNow,
			RankNext,
			RankBG,

			Max
		}
		
		//!< ランク査定ステータス
		private enum eRankStep {
			None,
			/// <summary>
			/// Set by AddScore on a rank change; updateRank then moves through Rank_In,
			/// Rank_Change, Rank_Wait and Rank_Out, one step per finished animation or timer, and
			/// back to None.
			/// </summary>
			Rank_In_Strat,
			Rank_In,
			
			Rank_Change,
			
			Rank_Wait,
			Rank_Out
		}
		
		//!< アニメ
		private enum eAnim {
			/// <summary>
			/// Values index kAnimNameTbl in playAnim, so this order must match that table's
			/// entries.
			/// </summary>
			ScoreAdd,
			
			RankUp_In,
			RankUp_Change,
			RankUp_Out,
			
			Max
		}
		
		//!< にぎうさアニメ
		private enum eNigiUsaAnim {
			In,
			Wait,
			
			Max
		}
		
		//!< にぎうさ
		private enum eNigiUsa {
			RankS,
			RankA,
			RankB,
			
			Max
		}
		
		//!< にぎうさ
		private enum eNiguUsaStep {
			/// <summary>
			/// Set to In on a rank-up, moved to Wait once the entry clip stops, then to Finish on
			/// the next frame, where it stays until the next rank-up.
			/// </summary>
			None,
			In,
			Wait,
			Finish
		}
		
		//!< 加算スコアの結果
		public enum eAddScoreResult
		{
			None,

			RankUp
		}
		
		/////////////////////////////////////////////////////////////////
		//!< 定数
		/////////////////////////////////////////////////////////////////
		const float kGaugeMax		= 405.0f;
		
		//!< ランク
		const float kRankUpWait		= 2.0f;					// ランクアップ後の停止
		
		//!< ゲージ
		const float kGaugeUpWaitTime = 1.0f;				// ゲージ加算の開始時間
		/// <summary>
		/// Each frame the lower gauge rises by ceil(gap × deltaTime × 5) points, where gap is the
		/// whole distance set when the fill began, so a fill takes about 0.2 s; a 300-point gap at
		/// 0.02 s per frame moves about 30 points a frame.
		/// </summary>
		const float kGaugeUpSpeed	= 5.0f; 				// ゲージ加算のスピード
		
		
		/////////////////////////////////////////////////////////////////
		//!< ランク査定関連
		/////////////////////////////////////////////////////////////////
		private eRankStep 		m_stepRank;					// ランク査定ステータス
		
		/// <summary>
		/// Seconds spent in Rank_Wait; zeroed on entering that step and compared with kRankUpWait.
		/// </summary>
		private float 			m_timerRank;				// ランク査定タイマー
		
		/// <summary>
		/// Thresholds indexed by ERank. getRank returns the first rank, counting from S, whose
		/// threshold the score meets, and getRankRate treats index nowRank - 1 as the next rank up.
		/// Entries the constructor does not fill stay zero.
		/// </summary>
		private int[]			m_rankTable = new int[(int)ERank.MAX];	// ランク査定テーブル
		
		/// <summary>
		/// Kept so myDestroy can release the camera created in myInit.
		/// </summary>
		private int 			m_effCamID;					// キラッカメラID
		private EffectObj		m_rankUpEff;				// キラーエフェクト
		
		/////////////////////////////////////////////////////////////////
		//!< GUI
		/////////////////////////////////////////////////////////////////
		private GameObject[]	m_aryRoot = new GameObject[(int)eRoot.Max];
		private UISprite[]		m_arySprite = new UISprite[(int)eSprite.Max];
		private UILabel			m_scoreLabel;
		
		
		/////////////////////////////////////////////////////////////////
		//!< スコア
		/////////////////////////////////////////////////////////////////
		
		private int				m_nowScore;					// 現在のスコア
		/// <summary>
		/// Score the lower gauge fills from; it moves to m_nowScore only when the fill ends, so
		/// each step in updateGauge stays based on the full gap.
		/// </summary>
		private int				m_prevScore;				// ひとつ前のスコア
		private int				m_dispPrevScore;			// 表示中のスコア
		/// <summary>
		/// Zeroed by every AddScore, so the lower gauge stays still until kGaugeUpWaitTime seconds
		/// after the latest addition.
		/// </summary>
		private float			m_gaugeWaitTimer;			// ゲージ動き出すタイマー
		
		/// <summary>
		/// Rank before the latest AddScore; shown as the outgoing rank in the banner.
		/// </summary>
		private ERank		m_prevRank;					// ひとつ前のランク
		private ERank		m_nowRank;					// 現在のランク
		
		
		/////////////////////////////////////////////////////////////////
		//!< にぎうさ関連
		/////////////////////////////////////////////////////////////////
		
		private eNiguUsaStep	m_nigiUsaStep;				// にぎうさステータス
		
		private GameObject		m_nigiUsaRoot;				// にぎうさ親
		
		private Animation[]		m_aryNigiUsa;				// にぎうさ
		
		/////////////////////////////////////////////////////////////////
		//!< プライベート
		/////////////////////////////////////////////////////////////////
		private GameObject getRoot(eRoot type)
		{
			return m_aryRoot[(int)type];
		}
		
		private UISprite getSprite(eSprite type)
		{
			return m_arySprite[(int)type];
		}

		/////////////////////////////////////////////////////////////////
		//!< プロパティ
		/////////////////////////////////////////////////////////////////
		public int nowScore
		{
			get{ return m_nowScore ; }
		}

		public ERank nowRank
		{
			get{ return m_nowRank ; }
		}

		/////////////////////////////////////////////////////////////////
		//!< ゲーム制御関連
		/////////////////////////////////////////////////////////////////
		
		public GameScore( int[] rankNormaTbl  )
		{
			// m_rankTable is already allocated by its field initializer, so an early return leaves
			// it all zeros; getRank then returns S for any score of zero or more, since the first
			// threshold it checks is zero.
			if( rankNormaTbl == null )
			{
				Debug.LogWarning( "rankNormaTbl NULL !!" ) ;
				return ;
			}
			
			int len = rankNormaTbl.Length ;
			if( len <= 0 )
			{
				Debug.LogWarning("rankNormaTbl Size 0 !!") ;
				return ;
			}
			
			int rankTableLen = m_rankTable.Length  ;
			// Copies only as many thresholds as both arrays hold: five given for a four-entry
			// table drops the fifth; three given leaves the last entry zero.
			int loopNum = (rankTableLen < len) ? rankTableLen : len  ;
			for(int i = 0; i < loopNum; ++i) {
				m_rankTable[i] = rankNormaTbl[i]  ;
			}
		}
		
		//---------------------------------------------------------
		//!< 初期化
		//---------------------------------------------------------
		
		private Animation getNigiusa(eNigiUsa type)
		{
			return m_aryNigiUsa[(int)type]  ;
		}
		
		/// <summary>
		/// Finds the gauge, rank and score roots and their children by name, the three character
		/// animations, and creates the effect camera and star effect; it always returns true.
		/// </summary>
		protected override bool myInit()
		{
			UIMainGame uiMainGame = m_parentDirector.GetUIMainGame()  ;
			m_aryRoot[(int)eRoot.RootGauge] = uiMainGame.GetRootObj(UIMainGame.eRootType.Gauge) ;
			m_aryRoot[(int)eRoot.RootRank]  = uiMainGame.GetRootObj(UIMainGame.eRootType.Rankup) ;
			m_aryRoot[(int)eRoot.RootScore] = uiMainGame.GetRootObj(UIMainGame.eRootType.TotalScore) ;
			
			GameObject rootGauge = getRoot(eRoot.RootGauge);
			m_arySprite[(int)eSprite.GaugeNow]    = Utility.FindChild( rootGauge, "bar_1" ).GetComponent<UISprite>();
			m_arySprite[(int)eSprite.GaugeAfter]  = Utility.FindChild( rootGauge, "bar_2"  ).GetComponent<UISprite>();
			m_arySprite[(int)eSprite.GaugeFace]   = Utility.FindChild( rootGauge, "face_1"   ).GetComponent<UISprite>();
			
			GameObject rootRank = getRoot(eRoot.RootRank);
			m_arySprite[(int)eSprite.RankNow] = Utility.FindChild( rootRank, "rank_now"  ).GetComponent<UISprite>();
			m_arySprite[(int)eSprite.RankNext] = Utility.FindChild( rootRank, "rank_next"  ).GetComponent<UISprite>();
			m_arySprite[(int)eSprite.RankBG]  = Utility.FindChild( rootRank, "ita"  ).GetComponent<UISprite>();
			
			GameObject rootScore = getRoot(eRoot.RootScore);
			m_scoreLabel = Utility.FindChild( rootScore, "txt_num" ).GetComponent<UILabel>();
			
			m_nigiUsaRoot = uiMainGame.GetRootObj( UIMainGame.eRootType.Nigiusa ) ;
			string[] nigiUsaRootName = {
				 "anim_S"
				,"anim_A"
				,"anim_B"
			};
			// The index follows eNigiUsa, so nigiUsaRootName must list the S, A and B objects in
			// that order.
			m_aryNigiUsa = new Animation[(int)eNigiUsa.Max] ;
			for(int i = 0; i < m_aryNigiUsa.Length; ++i)
			{
				GameObject obj = Utility.FindChild( m_nigiUsaRoot, nigiUsaRootName[i]  ) ;
				m_aryNigiUsa[i] = obj.animation  ;
			}
	
			EffectManager effMng = SystemManager.GetCoreGameManager().GetEffectManager();
			
			// カメラ取得
			m_effCamID   = effMng.CreateEffectCamera(EObjectLayer.Effect_12);
			
			// エフェクト生成
			m_rankUpEff   = effMng.CreateEffectObj(EEffectType.Star);
			
			// Only the banner background depends on language: Japanese uses the plain sprite, any
			// other language the _EN one.
			if ( SystemManager.GetLanguage() == ELanguage.JAPANESE){
				getSprite(eSprite.RankBG).spriteName = "gauge_rank_1";
			}else{
				getSprite(eSprite.RankBG).spriteName = "gauge_rank_1_EN";
			}
			return true;
		}

		
		/// <summary>
		/// Resets score, rank and both steps, hides the banner and characters, and redraws label
		/// and gauge so a restart shows a cleared state.
		/// </summary>
		protected override void myStart()
		{
			getRoot(eRoot.RootGauge).SetActiveRecursively(true);
			getRoot(eRoot.RootRank).SetActiveRecursively(false);
			
			m_nigiUsaStep = eNiguUsaStep.None ;
			m_nigiUsaRoot.SetActiveRecursively( false  ) ;
			
			//--------------------------
			// ランク査定関係
			//--------------------------
			m_stepRank 		   = eRankStep.None ;
			
			//--------------------------
			// スコア関係
			//--------------------------
			m_nowScore = 0;
			m_prevScore = 0;
			m_dispPrevScore = 0;
			m_gaugeWaitTimer = 0.0f;
			
			//--------------------------
			// ランク関係
			//--------------------------
			m_prevRank = m_nowRank = ERank.C ;
			
			//--------------------------
			// 表示
			//--------------------------
			setDispScore(m_nowScore) ;
			updateDisplayGauge() ;
		}
		
		protected override void myUpdate()
		{
			//--------------------------
			// ゲージ更新
			//--------------------------
			if( m_gaugeWaitTimer < kGaugeUpWaitTime )
			{
				m_gaugeWaitTimer += Time.deltaTime ;
			}
			
			// Tested apart from the increment so that, once the pause is over, the fill runs every
			// frame until the next AddScore resets the timer.
			if( m_gaugeWaitTimer >= kGaugeUpWaitTime )
			{
				updateGauge() ;
			}
			
			
			//--------------------------
			// ランク更新
			//--------------------------
			updateRank() ;

			
			//--------------------------
			// にぎうさ演出更新
			//--------------------------
			updateNigiUsa() ;
		}
		
		protected override void myDestroy()
		{
			SystemManager.GetCoreGameManager().GetEffectManager().ReleaseEffectCamera(m_effCamID);
			m_rankUpEff.Destroy();
		}
		
		protected override void setVisible( bool visible  )
		{
			// Only hiding acts here; showing leaves the characters off until a rank-up switches
			// one on.
			if( visible == false )
			{
				m_nigiUsaRoot.SetActiveRecursively( false ) ;
			}
		}

		//---------------------------------------------------------
		//!< 更新
		//---------------------------------------------------------
		private void updateGauge()
		{
			// Idle once the lower gauge has caught up; otherwise adds one step and, on reaching or
			// passing m_nowScore, snaps both m_dispPrevScore and m_prevScore to it, ending the
			// fill. CeilToInt keeps each step at least one point while gap and deltaTime are
			// positive.
			if( m_prevScore < m_nowScore )
			{
				int diffScore = m_nowScore - m_prevScore ;
				diffScore = Mathf.CeilToInt(diffScore * Time.deltaTime * kGaugeUpSpeed) ;
				m_dispPrevScore += diffScore ;

				if( m_dispPrevScore >= m_nowScore )
				{
					m_prevScore = m_nowScore ;
					m_dispPrevScore = m_prevScore ;
				}
				
				updateDisplayGauge() ;
			}
		}
		
		/////////////////////////////////////////////////////////////////
		//!< メインゲーム用関数
		/////////////////////////////////////////////////////////////////

		//---------------------------------------------------------
		//!< スコアを加算する
		//---------------------------------------------------------
		public eAddScoreResult AddScore( int score )
		{

			m_nowScore += score ;
			// Restarts the pause, so quick successive scores keep the lower gauge still until one
			// second after the last.
			m_gaugeWaitTimer = 0.0f ;
			
			//---------------------------
			// ランク計算
			//---------------------------
			m_prevRank = m_nowRank ;
			// The rank follows the new total at once, while the lower gauge is still catching up.
			m_nowRank = getRank( m_nowScore ) ;
			
			//---------------------------
			// 表示
			//---------------------------
			setDispScore( m_nowScore ) ;
			updateDisplayGauge();

			//---------------------------
			// アニメ
			//---------------------------
			playAnim( eAnim.ScoreAdd, true ) ;
			
			//---------------------------
			// サウンド
			//---------------------------
			SystemManager.GetSoundManager().PlaySE(ESEId.SEID_015);

			//---------------------------
			// リザルトを返す
			//---------------------------
			eAddScoreResult result = eAddScoreResult.None;
			// Any change of rank counts, and it restarts the banner from Rank_In_Strat even if one
			// is running.
			if( m_prevRank != m_nowRank )
			{
				m_stepRank = eRankStep.Rank_In_Strat  ;
				result = eAddScoreResult.RankUp  ;
			}

			return result;
		}

		//---------------------------------------------------------
		//<! ランク演出
		//---------------------------------------------------------
		private void updateRank()
		{
			// Moves at most one step per frame; the In, Change and Out steps poll isPlayAnim,
			// which checks the rank root's whole Animation component.
			switch( m_stepRank )
			{
			// Shows the previous rank as the current sprite and the new rank as the next one,
			// swaps the gauge face, and starts the star effect, sound and the new rank's character
			// entry clip.
			case eRankStep.Rank_In_Strat:
				getRoot( eRoot.RootRank ).SetActiveRecursively( true ) ;
				playAnim( eAnim.RankUp_In ) ;
				
				getSprite( eSprite.RankNow ).spriteName = getRankSpriteName( m_prevRank ) ;
				getSprite( eSprite.RankNext ).spriteName =  getRankSpriteName( m_nowRank ) ;
				
				getSprite( eSprite.GaugeFace ).spriteName = "gauge_face_2" ;
				
				m_stepRank = eRankStep.Rank_In ;
				
				m_rankUpEff.Play();

				SystemManager.GetSoundManager().PlaySE(ESEId.SEID_014);
				
				//---------------------------
				// にぎうさ歌（開始）
				//---------------------------
				m_nigiUsaStep = eNiguUsaStep.In ;
				playNigiUsaAnim( m_nowRank, eNigiUsaAnim.In  ) ;
				break ;
			
			case eRankStep.Rank_In:
			{
				if( isPlayAnim( eAnim.RankUp_In ) == true )
				{
					break ;
				}
				
				playAnim( eAnim.RankUp_Change ) ;
				m_stepRank = eRankStep.Rank_Change ;
			break;
			}
			
			case eRankStep.Rank_Change:
			{
				if( isPlayAnim( eAnim.RankUp_Change ) == true )
				{
					break ;
				}
				
				//---------------------------
				// 待ち時間開始
				//---------------------------
				m_timerRank = 0.0f ;
				m_stepRank = eRankStep.Rank_Wait ;
				break;
			}
			
			// Holds the banner kRankUpWait seconds after the change clip ends.
			case eRankStep.Rank_Wait:
				
				m_timerRank += Time.deltaTime ;
				if( m_timerRank < kRankUpWait )
				{
					break ;
				}
				
				playAnim( eAnim.RankUp_Out  ) ;
				m_stepRank = eRankStep.Rank_Out ;
				break ;
			
			case eRankStep.Rank_Out:
				getSprite( eSprite.RankNext ).OnUpdate() ;//<! 移動中に点滅しなくなるので、更新しておく
				if( isPlayAnim( eAnim.RankUp_Out ) == true )
				{
					break ;
				}

				// Hides the banner and restores the normal gauge face, ending the sequence.
				getRoot( eRoot.RootRank ).SetActiveRecursively(false) ;
				getSprite( eSprite.GaugeFace ).spriteName = "gauge_face_1" ;
				m_stepRank = eRankStep.None ;
				break ;
			}
			
		}
		
		//---------------------------------------------------------
		//!< ゲージ表示更新
		//---------------------------------------------------------
		private void updateDisplayGauge()
		{
			//---------------------------
			// 計算
			//---------------------------
			float afterRate = getRankRate( m_nowScore, m_nowRank ) ;
			
			//---------------------------
			// ゲージ
			//---------------------------
			Vector3 scale = getSprite( eSprite.GaugeAfter ).transform.localScale ;
			// A negative rate leaves the upper layer at its last height.
			if( afterRate >= 0.0f )
			{
				scale.y = kGaugeMax * afterRate ;
				getSprite( eSprite.GaugeAfter ).transform.localScale = scale ;
			}
			
			//---------------------------
			// ゲージ
			//---------------------------
			float prevRate = getRankRate( m_dispPrevScore, m_nowRank ) ;
			// The lower layer is measured against the current rank, so right after a rank-up
			// m_dispPrevScore lies below the new threshold and gives a negative rate; clamped to
			// zero, the lower bar starts empty and fills within the new rank.
			if( prevRate < 0.0f )
			{
				prevRate = 0.0f ;
			}
			
			scale = getSprite( eSprite.GaugeNow ).transform.localScale ;
			if( prevRate >= 0.0f )
			{
				scale.y = kGaugeMax * prevRate ;
				getSprite( eSprite.GaugeNow ).transform.localScale = scale ;
			}
		}
		
		//---------------------------------------------------------
		//!< スコアの文字
		//---------------------------------------------------------
		private void setDispScore( int score )
		{
			m_scoreLabel.text = score.ToString() ;
		}
		
		//---------------------------------------------------------
		//!< にぎうさ演出
		//---------------------------------------------------------
		
		private void        updateNigiUsa()
		{
			// Waits for the current rank's entry clip to stop, then plays its Wait clip.
			switch( m_nigiUsaStep )
			{
			case eNiguUsaStep.In:
				if( isPlayNigiUsaAnim( m_nowRank) == true )
				{
					break ;
				}
				
				playNigiUsaAnim( m_nowRank, eNigiUsaAnim.Wait ) ;
				m_nigiUsaStep = eNiguUsaStep.Wait ;
				break ;
			
			case eNiguUsaStep.Wait:
				m_nigiUsaStep = eNiguUsaStep.Finish ;
				break ;
			
			case eNiguUsaStep.Finish:
				break ;
			}
		}
		
		/////////////////////////////////////////////////////////////////
		//!< プライベートファンクション
		/////////////////////////////////////////////////////////////////
		
		//---------------------------------------------------------
		//!< スコアから、現在のランクを取得
		//---------------------------------------------------------
		private ERank getRank( int score )
		{
			// With a table of 3000, 2000, 1000, 0 from S onward, a score of 1500 first meets 1000
			// and returns that rank; if nothing is met, C is returned.
			for( ERank r = ERank.S ;	r < ERank.MAX ; r++ )
			{
				if( m_rankTable[(int)r] <= score )
				{
					return r ;
				}
			}
			
			//---------------------------
			// 存在しない
			//---------------------------
			return ERank.C ;
		}

		//---------------------------------------------------------
		//!< スコアから、現在のランク地味のレートを取得
		//!< 次の値を掛け算してください。
		//---------------------------------------------------------
		private float getRankRate( int score, ERank nowRank )
		{
			// S has nothing above it, so the gauge is full and index nowRank - 1 is never read for
			// it.
			if( nowRank == ERank.S )
			{
				return 1.0f ;
			}

			int topRankScore = m_rankTable[(int)nowRank] ;
			int diffTopScore = score - topRankScore ;
			
			int diffRankScore = m_rankTable[ (int)nowRank - 1 ] - topRankScore ;
			
			// With 1000 for the current rank and 2000 above it, a score of 1500 gives 500 / 1000 =
			// 0.5, a gauge height of 405 × 0.5 = 202.5. Scores below the threshold give a negative
			// rate; equal thresholds make the float division give infinity or NaN instead of
			// throwing.
			return (float)diffTopScore / (float)diffRankScore ;
		}
		
		//---------------------------------------------------------
		//!< 現在のランクを取得
		//---------------------------------------------------------
		private string getRankSpriteName( ERank rank )
		{
			switch( rank )
			{
			case ERank.S:	return "gauge_rank_S" ;
			case ERank.A:	return "gauge_rank_A" ;
			case ERank.B:	return "gauge_rank_B" ;
			case ERank.C:	return "gauge_rank_C" ;
			default :
				// Unknown ranks use the C sprite, warning only in debug builds.
				if( Debug.isDebugBuild )
				{
					Debug.LogWarning( "Unknow Rank = " + rank ) ;
				}
				return "gauge_rank_C" ;
			}
		}
		
		//---------------------------------------------------------
		//!< アニメ取得
		//---------------------------------------------------------
		private Animation getAnim( eAnim type )
		{

			switch( type )
			{
			case eAnim.ScoreAdd:
				return getRoot(eRoot.RootGauge).animation ;
			// All three RankUp values share the rank root's Animation, so isPlayAnim for any of
			// them reports on whichever clip that component is playing.
			case eAnim.RankUp_In :
			case eAnim.RankUp_Change:
			case eAnim.RankUp_Out:
				return getRoot(eRoot.RootRank).animation;
			default:
				if( Debug.isDebugBuild )
				{
					Debug.Log( "Return NULL ! type = " + type ) ;
				}
				return null ;
			}
		}
		
		private void playAnim( eAnim type, bool playTimeZero = false )
		{
			Animation anim = getAnim( type  ) ;
			string name = kAnimNameTbl[(int)type] ;
			
			if( playTimeZero == true )
			{
				// Rewinding makes a repeated ScoreAdd restart the gauge clip from its start.
				anim[name].time = 0.0f ;
			}
			
			anim.Play( name ) ;
		}
		
		private bool isPlayAnim( eAnim type  )
		{
			Animation anim = getAnim( type  );
			return anim.isPlaying  ;
		}
		
		//-----------------------------------
		// にぎうさ演出
		//-----------------------------------
		private eNigiUsa getNigiUsaType( ERank rank )
		{
			// C and any unlisted rank fall back to the B character, which isPlayNigiUsaAnim then
			// polls.
			eNigiUsa type = eNigiUsa.RankB ;
			switch( rank )
			{
			case ERank.S:
				return eNigiUsa.RankS ;
			case ERank.A:
				return eNigiUsa.RankA ;
			case ERank.B:
				return eNigiUsa.RankB ;
			}
			
			return type ;
		}
		
		private void playNigiUsaAnim( ERank rank, eNigiUsaAnim anim )
		{
			//---------------------------
			// ユルユル時には出ない
			//---------------------------
			if( rank == ERank.C )
			{
				return ;
			}
			
			eNigiUsa type = getNigiUsaType( rank ) ;
			
			string animName = kNigiUsaAnimNameTbl[(int)type][(int)anim] ;

			// The character object is switched on first, since myStart and setVisible switch them
			// off.
			getNigiusa(type).gameObject.SetActiveRecursively(true) ;
			getNigiusa(type).Play(animName) ;
		}
		
		private bool isPlayNigiUsaAnim( ERank rank  )
		{
			eNigiUsa type = getNigiUsaType( rank ) ;
			Animation animation = getNigiusa(type) ;
			
			return animation.isPlaying ;
		}
	}
}
