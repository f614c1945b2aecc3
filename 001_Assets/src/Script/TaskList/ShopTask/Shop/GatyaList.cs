/*
 * Runs a three-slot carousel of gacha banners, with a name label and a completion percentage,
 * inside a plaza sub-window. myInit gathers the root objects and sprites from UIGatya, reads which
 * gacha types are open, and packs them in enum order into m_openGatyaTbl, which m_nowGatyaIndex
 * indexes. GatyaNext and GatyaPrev are accepted only in the Main step; they move the index, refill
 * the slot sprites and new marks, and start the carousel animation. myUpdate then plays the
 * name-out clip, waits for the carousel animation to stop, sets the new name and plays the name-in
 * clip. SetGatya jumps straight to a type without any animation.
 */
using UnityEngine;

namespace Shop{
	public class GatyaList : PlazaSubWindowObjBase {
		private enum eStep{
			Start = 0,			//名前IN開始.
			Main,				//メイン.
			GatyaChange_Start,	//ガチャ切り替わり開始.
			GatyaChange,		//ガチャ切り替わり.
			GatyaChange_Finish,	//ガチャ切り替わり終了.
		}
		//アニメーション.
		private enum eAnim{
			Gatya_Next = 0,
			Gatya_Prev,
			GatyaName_In,
			GatyaName_Out,
			Max,
		}
		//ガチャ.
		private enum eGatya{
			/// <summary>
			/// Carousel slots; the banner the player is looking at sits in Now.
			/// </summary>
			Prev = 0,	//前.
			Now,		//現在.
			Next,		//次.
			Max,
		}
		private enum eRootObj{
			GatyaComp = 0,	//コンプ数.
			Gatya,			//ガチャカルーセル.
			GatyaName,		//ガチャ名.
			Max,
		}

		private eStep m_step;

		/// <summary>
		/// Per-root offsets taken from UIGatya's initial local positions; setLocalPos adds them to
		/// a shared base position.
		/// </summary>
		private Vector3[]	m_aryOffset;
		GameObject[]		m_aryObj;
		UISprite[]			m_arySpr;
		UISprite[]			m_aryNewMark;
		/// <summary>
		/// Indexed by EGatyaType rather than by slot, and set from outside through
		/// SetGatyaNewMarkVisible.
		/// </summary>
		private bool[]		m_aryVisibleNewMark;
		public int			m_nowGatyaIndex;	//現在開示しているガチャ.
		private int			m_maxGatyaNum;		//開示しているガチャ総数.
		private bool[]		m_aryOpenFlg;
		/// <summary>
		/// The open gacha types in enum order. For example, with only A and C open this is [A, C]
		/// and m_maxGatyaNum is 2.
		/// </summary>
		private EGatyaType[] m_openGatyaTbl;

		/// <summary>
		/// Indexed by (int)eAnim, so each eAnim value plays the clip name at its own position in
		/// this list.
		/// </summary>
		private string[] kAnimNameTbl = new string[]{
			"gacya_prev",
			"gacya_next",
			"gacyaname_in",
			"gacyaname_out",
		};

		/// <summary>
		/// Only allocates the arrays; myInit fills them.
		/// </summary>
		public GatyaList(){
			//ルートとなるオブジェクト群.
			m_aryObj = new GameObject[(int)eRootObj.Max];
			//初期位置.
			m_aryOffset = new Vector3[(int)eRootObj.Max];
		}

		private GameObject getObj( eRootObj type ){
			return m_aryObj[ (int)type ];
		}

		private UISprite getSprite( eGatya type ){
			return m_arySpr[ (int)type ];
		}

		private UISprite getNewMark( eGatya type ){
			return m_aryNewMark[ (int)type ];
		}

		public int nowGatyaIndex{
			get {return m_nowGatyaIndex;}
		}

		public int maxGatyaNum{
			get {return m_maxGatyaNum;}
		}

		protected override bool myInit() {
			//UIGatyaを取得.
			UIGatya plazaUI = m_parentDirector.GetUIGatya();

			//リストに入れていく.
			UIGatya.eRootType[] typeList = new UIGatya.eRootType[]{
				UIGatya.eRootType.Comp,
				UIGatya.eRootType.Gatya,
				UIGatya.eRootType.GatyaName,
			};

			//オブジェクト取得.
			for( int ii = 0; ii < (int)eRootObj.Max; ++ii ){
				// typeList follows eRootObj order, so index ii refers to the same root in both
				// arrays.
				m_aryObj[ii] = plazaUI.GetRootObj( typeList[ii] );
				m_aryOffset[ii] = plazaUI.GetInitLocalPos( typeList[ii] );
			}

			//New印の有無表示.
			m_aryVisibleNewMark = new bool[(int)EGatyaType.Max];

			//スプリトと配列.
			string[] spritePathList = new string[]{
				"grid/1/",
				"grid/2/",
				"grid/3/",
			};
			//スプライトを配列に入れてく.
			GameObject gatyaObj = getObj( eRootObj.Gatya );
			m_arySpr = new UISprite[(int)eGatya.Max];
			m_aryNewMark = new UISprite[(int)eGatya.Max];
			for( int ii = 0; ii < (int)eGatya.Max; ++ii ){
				// The paths are built per slot; for ii = 0 they are "grid/1/1" for the banner and
				// "grid/1/new" for its mark.
				m_arySpr[ii] = Common.Utility.FindChild( gatyaObj , spritePathList[ii] + ( ii + 1 ) ).GetComponent<UISprite>();
				m_aryNewMark[ii] = Common.Utility.FindChild( gatyaObj , spritePathList[ii] + "new").GetComponent<UISprite>();
			}
			
			//開示情報を取得.
			CoreGameManager manager = SystemManager.GetCoreGameManager();
			m_aryOpenFlg = new bool[(int)EGatyaType.Max];
			for( EGatyaType type = EGatyaType.A; type < EGatyaType.Max; ++type ){
				m_aryOpenFlg[(int)type] = manager.IsGatyaOpen( type );
			}

			//ガチャ情報を初期化.
			m_nowGatyaIndex = 0;
			m_maxGatyaNum = 0;
			//開示ガチャ総数を更新し、何番目が現在のものかを探す.
			for( int ii = 0; ii < (int)EGatyaType.Max; ++ii ){
				if( m_aryOpenFlg[ii] == true ){
					++m_maxGatyaNum;
				}
			}

			//ガチャ情報をテーブルに入れていく.
			m_openGatyaTbl = new EGatyaType[m_maxGatyaNum];
			int tblIndex = 0;
			for( int ii = 0; ii < (int)EGatyaType.Max; ++ii ){
				if( m_aryOpenFlg[ii] == true ){
					m_openGatyaTbl[tblIndex] = (EGatyaType)ii;
					++tblIndex;
				}
			}

			//全アニメーション停止.
			stopAllAnim();
						
			//ステップを進める.
			m_step = eStep.Start;

			return true;
		}

		protected override void myUpdate() {
			switch( m_step ){
				// Start plays the name-in clip once and settles in Main, where taps are accepted.
				case eStep.Start:
					playAnim( eAnim.GatyaName_In );
					m_step = eStep.Main;
					break;

				case eStep.Main:
					break;

				case eStep.GatyaChange_Start:
					playAnim( eAnim.GatyaName_Out );
					m_step = eStep.GatyaChange;
					break;

				case eStep.GatyaChange:
					// Checks whether the carousel's Animation component is playing anything, not
					// one named clip.
					if( isPlayingAnim( eRootObj.Gatya ) == true ){
						break;
					}

					m_step = eStep.GatyaChange_Finish;
					break;

				case eStep.GatyaChange_Finish:
					// The name changes only after the carousel stops, so the label shows the new
					// gacha as it slides back in.
					setGatyaName( GetGatya() );
					playAnim( eAnim.GatyaName_In );
					m_step = eStep.Main;
					break;
			}
		}
			
		protected override void setMsg( PlazaSubWindowTask.eMsg msg ){
			switch( msg ){
				case PlazaSubWindowTask.eMsg.WillShow:
					break;

				case PlazaSubWindowTask.eMsg.Showed:
					break;

				case PlazaSubWindowTask.eMsg.WillClose:
					// Puts the current gacha's banner in the Now slot as the window closes.
					getSprite( eGatya.Now ).spriteName = getSpriteName( GetGatya() );
					break;
				
				case PlazaSubWindowTask.eMsg.Closed:
					break;
			}
		}

		protected override void setPause( bool pause ){
			
		}

		protected override void setVisible( bool visible ){
			foreach( GameObject obj in m_aryObj ){
				obj.SetActiveRecursively( visible );
			}
		}

		protected override void setLocalPos( Vector3 localPos ){
			for( int ii = 0; ii < (int)eRootObj.Max; ++ii ){
				m_aryObj[ii].transform.localPosition = localPos + m_aryOffset[ii];
			}
		}

		//==================================タッチ系.
		//ガチャリストをNext方向へ移動.
		public void GatyaNext(){
			// Ignored during a change animation; with one or no open gacha there is nothing to
			// move to.
			if( m_step != eStep.Main ){
				return;
			}
			//ガチャ無いなら移動させない.
			if( m_maxGatyaNum <= 1 ){
				return;
			}

			//アニメーション実行.
			playAnim( eAnim.Gatya_Next );

			//ステップを進める.
			m_step = eStep.GatyaChange_Start;

			//テーブルインデックスを進める.
			//１インデックスをプラスしているが配列の長さ指定をガチャ総数としているため
			//mNowGatyaIndex + 1 <= mMaxGatyaNum が引っかかる.
			m_nowGatyaIndex += 1;

			// Clamped at the last entry. With 3 open types and the index at 2, it stays 2, and the
			// slots below show table[1] and table[2].
			if( m_nowGatyaIndex >= m_openGatyaTbl.Length ){
				m_nowGatyaIndex = m_openGatyaTbl.Length - 1;
			}

			//全てのNewObjが非表示の状態になるので、Visibleしておく.
			setVisibleAllNewMark( false );
			
			//スプライト情報を変更.
			EGatyaType type = EGatyaType.A;

			//１つ前.
			type = m_openGatyaTbl[ m_nowGatyaIndex - 1 ];
			// Now gets the previous gacha and Next gets the new current one, so the animation
			// slides from the old banner to the new one.
			getSprite( eGatya.Now ).spriteName = getSpriteName( type );
			//表示情報があれば表示(new表示).
			if( m_aryVisibleNewMark[ (int)type ] == true ){
				getNewMark( eGatya.Now ).gameObject.SetActiveRecursively( true );
			}
			
			//次の情報.
			type = m_openGatyaTbl[ m_nowGatyaIndex ];
			getSprite( eGatya.Next ).spriteName = getSpriteName( type );
			//表示情報があれば表示(new表示).
			if( m_aryVisibleNewMark[ (int)type ] == true ){
				getNewMark( eGatya.Next ).gameObject.SetActiveRecursively( true );
			}
		}

		//ガチャリストをPrev方向へ移動.
		public void GatyaPrev(){
			if( m_step != eStep.Main ){
				return;
			}
			//ガチャ無いなら移動させない.
			if( m_maxGatyaNum <= 1 ){
				return;
			}

			//アニメーション実行.
			playAnim( eAnim.Gatya_Prev );

			//ステップを進める.
			m_step = eStep.GatyaChange_Start;

			//テーブルインデックスを戻す.
			m_nowGatyaIndex -= 1;

			// Clamped at 0. Moving from index 1 to 0, the Now slot shows table[1] and the Prev
			// slot shows table[0].
			if( m_nowGatyaIndex < 0 ){
				m_nowGatyaIndex = 0;
			}
			//全てのNewObjが非表示の状態になるので、Visibleしておく.
			setVisibleAllNewMark( false );

			//スプライト情報を変更.
			EGatyaType type = EGatyaType.A;

			//１つ後ろ.
			type = m_openGatyaTbl[ m_nowGatyaIndex + 1 ];
			getSprite( eGatya.Now ).spriteName = getSpriteName( type );
			//表示情報があれば表示(new表示).
			if( m_aryVisibleNewMark[ (int)type ] == true ){
				getNewMark( eGatya.Now ).gameObject.SetActiveRecursively( true );
			}

			//次の情報.
			type = m_openGatyaTbl[ m_nowGatyaIndex ];
			getSprite( eGatya.Prev ).spriteName = getSpriteName( type );
			//表示情報があれば表示(new表示).
			if( m_aryVisibleNewMark[ (int)type ] == true ){
				getNewMark( eGatya.Prev ).gameObject.SetActiveRecursively( true );
			}
		}

		//ガチャリストを引数のガチャを表示させる.
		public void SetGatya( EGatyaType type ){
			// Resets the carousel position, since no animation runs for a direct jump.
			getObj( eRootObj.Gatya ).transform.localPosition = Vector3.zero;

			//インデックスを設定
			m_nowGatyaIndex = 0;
			// When the type is not open, the index stays 0 and the first open gacha is shown.
			for( int ii = 0; ii < m_openGatyaTbl.Length; ++ii ){
				if( m_openGatyaTbl[ii] == type ){
					m_nowGatyaIndex = ii;
				}
			}

			// Reassigned from the table so a type that is not open falls back to the entry
			// actually shown.
			type = m_openGatyaTbl[m_nowGatyaIndex];
			
			//ガチャ名セット.
			setGatyaName( type );
			//スプライト情報を変更.
			getSprite( eGatya.Now ).spriteName = getSpriteName( type );

			//全てのNewObjが非表示の状態になるので、Visibleしておく.
			setVisibleAllNewMark( false );

			//表示情報があれば表示(new表示).
			if( m_aryVisibleNewMark[ (int)type ] == true ){
				getNewMark( eGatya.Now ).gameObject.SetActiveRecursively( true );
			}
		}

		//現在のガチャを返す.
		public EGatyaType GetGatya(){
			return m_openGatyaTbl[m_nowGatyaIndex];
		}

		//===New印系===
		//new印表示有無を設定.
		public void SetGatyaNewMarkVisible( EGatyaType type , bool visible ){
			m_aryVisibleNewMark[(int)type] = visible;
		}

		//ガチャ切り替え終了，可能？.
		public bool IsGatyaChangeFinish(){
			// False only during the GatyaChange step; GatyaChange_Start and GatyaChange_Finish
			// both report true.
			return ( m_step != eStep.GatyaChange );
		}

		public void SetGatyaCompNum( int num ){
			//コンプ数取得.
			GameObject obj = Common.Utility.FindChild( getObj( eRootObj.GatyaComp ) , "txt_num" );
			if( obj == null ){
				return ;
			}
			UILabel label = obj.GetComponent<UILabel>();
			if( label == null ){
				return ;
			}
			
			//パーセント表示.
			string format = "{0}%";
			// For example, 75 is shown as "75%".
			label.text = string.Format( format, num );
		}

		private Animation getAnimObj(eAnim anim) {
			// Carousel clips map to the Gatya root and name clips to the GatyaName root; unknown
			// values log a warning and fall back to Gatya.
			switch(anim) {
				case eAnim.Gatya_Next:
				case eAnim.Gatya_Prev:
					return getObj(eRootObj.Gatya).animation;
				case eAnim.GatyaName_In:
				case eAnim.GatyaName_Out:
					return getObj(eRootObj.GatyaName).animation;
				default:
					Debug.LogWarning("Unknown eAnim = " + anim);
					return getObj(eRootObj.Gatya).animation;
			}
		}
		private void playAnim( eAnim anim ){
			Animation animObj = getAnimObj(anim);
            animObj.Play(kAnimNameTbl[(int)anim]);
		}

		private void stopAllAnim(){
			//ガチャ名.
			Animation nameAnim = getAnimObj( eAnim.GatyaName_In );
			nameAnim.Stop();
			//ガチャ.
            Animation gatyaAnim = getAnimObj(eAnim.Gatya_Next);
            gatyaAnim.Stop();
		}

		private bool isPlayingAnim( eAnim anim ){
			Animation animObj = getAnimObj( anim );
			// Checks one named clip, unlike the overload below, which reports any clip playing on
			// a root.
			return animObj.IsPlaying( kAnimNameTbl[(int)anim] );
		}

		private bool isPlayingAnim( eRootObj type ){
			return getObj( type ).animation.isPlaying;
		}

		private string getSpriteName( EGatyaType type ){
			//ガチャごとにスプライト名変更.
			switch( type ){
				case EGatyaType.A: return "gacya_1";
				case EGatyaType.B: return "gacya_2";
				case EGatyaType.C: return "gacya_3";
				case EGatyaType.D: return "gacya_4";
			}

			// Any other type gets an empty sprite name.
			return string.Empty;
		}

		private void setGatyaName( EGatyaType type ){
			GameObject nameObj = Common.Utility.FindChild( getObj( eRootObj.GatyaName ) , "txt_name" );
			if( nameObj == null ){
				return ;
			}
			UILabel nameLabel = nameObj.GetComponent<UILabel>();
			if( nameLabel == null ){
				return ;
			}
			Message message = SystemManager.GetMessageManager().GetData( EResourceMessage.PLAZA );
			// For any other type the label keeps its previous text.
			switch( type ){
				case EGatyaType.A:
					nameLabel.text = message.GetString((int)plazaMessage.ELabels.GATYA_NAME_1);
					break;
				case EGatyaType.B:
					nameLabel.text = message.GetString((int)plazaMessage.ELabels.GATYA_NAME_2);
					break;
				case EGatyaType.C:
					nameLabel.text = message.GetString((int)plazaMessage.ELabels.GATYA_NAME_3);
					break;
				case EGatyaType.D:
					nameLabel.text = message.GetString((int)plazaMessage.ELabels.GATYA_NAME_4);
					break;
			}
		}

		//全NewMarkをVisible.
		private void setVisibleAllNewMark( bool visible ){
			// Sets the active state of the new marks in all three slots.
			for( int ii = 0; ii < (int)eGatya.Max; ++ii ){
				getNewMark( (eGatya)ii ).gameObject.SetActiveRecursively( visible );
			}
		}
	}
}

//end of file
