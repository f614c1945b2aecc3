/*
 * Runs a countdown shown as two digit sprites, starting at 30 seconds and moving only after
 * StartTimer. myUpdate subtracts frame time, clamps at zero and steps a small state machine: Main
 * turns to Warning with looping tweens at 10 seconds or less, and AddTime pauses the countdown
 * while the digits play an enlarge tween. AddTime clears any running tweens, starts that tween,
 * and Main resumes when it ends.
 */
using UnityEngine;
using Common;

namespace MainGame
{
	public class GameTime : MainGameBase
	{
		//!< 定数
		private const float kWarningTime = 10.0f ;		// 警告エフェクト開始時間
		
		//!< ルート
		private GameObject m_root ;
		
		//!< ステップ
		private enum eStep{
			Main,
			
			Warnig,
			
			AddTime,
		}
		/// <summary>
		/// Main counts down and watches the threshold; Warnig keeps the looping tweens and is left
		/// only through AddTime; AddTime pauses the count until the scale tweens end.
		/// </summary>
		private eStep m_nowStep ;
		
		//!< スプライト
		private enum eSprite {
			TimerIcon,
			
			Max
		}
		private UISprite[] m_arySprite ;
		
		//!< 最小か、十の位か
		private enum eNumber
		{
			n_0X,
			n_X0,
			
			Max
		}
		private class TimeNumber{
			public UISprite sprite ;
			public TweenColor tweenColor ;
			public TweenScale tweenScale ;
		}
		/// <summary>
		/// Index 0 is the ones digit, index 1 the tens, matching numberTbl in myInit.
		/// </summary>
		private TimeNumber[] m_aryNumber ;
		
		//!< タイマー
		private bool  m_updateTimer ;
		private float m_timeSecond  ;
		
		//!< アニメ
		private enum eAnim{
			AddTimeIn,
			AddTimeOut,
			
			Warning
		}
		
		//!< 数字
		private UISprite getSprite( eSprite type ) {
			return m_arySprite[(int)type] ;
		}
		
		private TimeNumber getNumber( eNumber type ) {
			return m_aryNumber[(int)type] ;
		}
		
		//!< プロパティ
		public int timeSecond {
			// Truncates: 0.4 s left reads as 0.
			get{ return (int)m_timeSecond ; }
		}
		
		//-----------------------------------------
		//!< 初期化
		//-----------------------------------------
		protected override bool myInit()
		{
			m_root = m_parentDirector.GetUIMainGame().GetRootObj( UIMainGame.eRootType.TimeObj ) ;
			// Without the root nothing else can be found, so initialisation reports failure.
			if( m_root == null )
			{
				return false ;
			}
			
			//---------------------------
			// スプライト
			//---------------------------
			string[] spriteTbl = {
				 "clock"
			};
			m_arySprite = new UISprite[ (int)eSprite.Max ] ;
			for( int i = 0; i < m_arySprite.Length; ++i )
			{
				m_arySprite[i] = Utility.FindChild( m_root, spriteTbl[i] ).GetComponent<UISprite>() ;
			}
			
			//---------------------------
			// 最少か、十の桁か
			//---------------------------
			string[] numberTbl = {
				 "num_0"		// 最小の桁
				,"num_1"		// 十の桁
			};
			m_aryNumber = new TimeNumber[(int)eNumber.Max] ;
			for( int i = 0; i < m_aryNumber.Length; ++i )
			{
				TimeNumber num = new TimeNumber()  ;
				num.sprite = Utility.FindChild( m_root, numberTbl[i] ).GetComponent<UISprite>()  ;
				num.tweenColor = num.sprite.gameObject.transform.GetComponent<TweenColor>() ;
				num.tweenScale = num.sprite.gameObject.transform.GetComponent<TweenScale>() ;
				m_aryNumber[i] = num ;
			}
			
			return true ;
		}
		
		//---------------------------------------------------------
		//!< ゲーム開始
		//---------------------------------------------------------
		protected override void myStart()
		{
			m_root.SetActiveRecursively(true) ;
			// Each start resets to 30 seconds with the timer stopped and clears tweens left from a
			// previous run.
			m_timeSecond = 30.0f ;
			updateDisplay() ;
			m_updateTimer = false ;
			
			stopAnimNumber() ;
			
			m_nowStep = eStep.Main ;
		}

		//---------------------------------------------------------
		//!< ゲーム更新
		//---------------------------------------------------------
		protected override void myUpdate()
		{
			if( m_updateTimer == false )
			{
				return ;
			}
			
			//------------------------
			// タイマー更新
			//------------------------
			if( m_nowStep != eStep.AddTime )
			{
				// Time is not taken while the add-time tween plays, and never drops below zero.
				m_timeSecond -= Time.deltaTime ;
				if( m_timeSecond < 0.0f )
				{
					m_timeSecond = 0.0f ;
				}
			}

			
			switch( m_nowStep )
			{
			
			case eStep.Main:
				// Checked again on the frame after an add-time tween ends, so a clock still at or
				// under 10 seconds goes straight back to Warning.
				if( m_timeSecond <= kWarningTime )
				{
					playAnimNumber( eAnim.Warning ) ;
					m_nowStep = eStep.Warnig  ;
				}
				break ;
			
			case eStep.Warnig:
				break ;
			
			
			case eStep.AddTime:
				
				//------------------------
				// アニメ待ち
				//------------------------
				if( isPlayingAnim( eAnim.AddTimeIn ) == true )
				{
					break ;
				}

				//------------------------
				// メインへ
				//------------------------
				m_nowStep = eStep.Main ;
				// Runs the scale tween back from where the in tween left it, without a reset.
				playAnimNumber( eAnim.AddTimeOut ) ;
				break ;
			}
			
			//------------------------
			// 表示更新
			//------------------------
			updateDisplay() ;
		}
		
		//---------------------------------------------------------
		//!< 表示設定
		//---------------------------------------------------------
		protected override void setVisible( bool visible )
		{
			m_root.SetActiveRecursively(visible) ;
		}
		
		//---------------------------------------------------------
		//!< アニメ関連
		//---------------------------------------------------------
		private void playAnimNumber( eAnim type )
		{
			switch( type )
			{
			case eAnim.AddTimeIn:
				foreach( TimeNumber num in m_aryNumber )
				{
					// Reset then Play restarts the enlarge each time; isPlayingAnim counts it as
					// running while any TweenScale is enabled.
					num.tweenScale.style = UITweener.Style.Once ;
					num.tweenScale.Reset() ;
					num.tweenScale.Play(true);
				}
				break ;
				
			case eAnim.AddTimeOut :
				foreach( TimeNumber num in m_aryNumber )
				{
					num.tweenScale.style = UITweener.Style.Once;
					num.tweenScale.Play(false);
				}
				break ;
				
			case eAnim.Warning :
				foreach( TimeNumber num in m_aryNumber )
				{

					num.tweenScale.style = UITweener.Style.Loop ;
					num.tweenScale.Play(true) ;

					num.tweenColor.style = UITweener.Style.Loop ;
					num.tweenColor.Play(true) ;
				}
				break ;
			}
		}
		
		private void stopAnimNumber()
		{
			foreach( TimeNumber num in m_aryNumber )
			{
				// Restores each digit to its tweens' start colour and scale before disabling them,
				// so it does not freeze mid-tween.
				num.sprite.color = num.tweenColor.from ;
				num.sprite.transform.localScale = num.tweenScale.from ;
				
				num.tweenColor.enabled = false ;
				num.tweenScale.enabled = false ;
			}
		}
		
		private bool isPlayingAnim( eAnim type )
		{
			switch( type )
			{
			case eAnim.AddTimeIn :
			case eAnim.AddTimeOut:
				foreach( TimeNumber num in m_aryNumber )
				{
					if( num.tweenScale.enabled == true )
					{
						return true ;
					}
				}
				break ;
			
			case eAnim.Warning:
				foreach( TimeNumber num in m_aryNumber )
				{
					if( num.tweenColor.enabled == true )
					{
						return true ;
					}
				}
				break ;
			}
			return false ;
		}
		
		//---------------------------------------------------------
		//!< タイマー関連
		//---------------------------------------------------------
		public void SetTime( int second  )
		{
			// Negative values become zero; the step and running flag are untouched.
			if( second < 0 )
			{
				second = 0 ;
			}
			
			m_timeSecond = second ;
			
			//表示更新
			updateDisplay() ;
		}
		
		public void AddTime( int addSecond  )
		{
			m_timeSecond += addSecond ;
			updateDisplay() ;
			
			
			// Also ends Warning: the looping tweens are stopped and reset before the enlarge
			// starts.
			m_nowStep = eStep.AddTime ;
			stopAnimNumber() ;
			playAnimNumber( eAnim.AddTimeIn ) ;
		}
		                   
		public void StartTimer( int second )
		{
			SetTime( second );
			m_updateTimer = true ;
		}
		
		public void StartTimer(  )
		{
			m_updateTimer = true ;
		}
		
		public void StopTimer( )
		{
			m_updateTimer = false ;
		}
		
		//--------------------------------------
		// 更新
		//--------------------------------------
		private void updateDisplay()
		{
			// 29.7 seconds gives ones 9 and tens 2; at 100 or more the tens value is 10 or above
			// and goes into the sprite name as is.
			int num_0x = (int)m_timeSecond % 10 ;
			int num_x0 = (int)(m_timeSecond * 0.1f) ;
			
			getNumber(eNumber.n_0X).sprite.spriteName = getNumberSpriteName( num_0x ) ;
			getNumber(eNumber.n_X0).sprite.spriteName = getNumberSpriteName( num_x0 ) ;
		}
		
		private string getNumberSpriteName( int num )
		{
			return "temi_num_" + num ;
		}
	}
}
