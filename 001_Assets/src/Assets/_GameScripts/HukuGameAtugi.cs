/*
 * Drives a layered clothing sprite with base, pattern and number parts plus an optional Animation
 * child. Init finds the parts under the root and remembers which are visible in a bitmask.
 * setVisible uses that bitmask to restore only the parts that were shown. Setters change sprite
 * names, colours, depths and scale per part. Leave and the per-call Update steer the root toward a
 * target while shrinking it, in the same way as the other HukuBase flight code. Callers poll state
 * or IsLeaveFinish for the result.
 */
using UnityEngine;

public class HukuGameAtugi : HukuBase {
	//服タイプ
	public enum eType {
		Big,		//アトゥギー
		Normal,		//通常
	}
	public enum eState {
		Main,
		Leave,
		LeaveFinish,
		Wait,
	}
	public enum eAnim {
		TakeOff,
		Stretch,

		Max,
	}
	public enum eParts {
		Base,
		Pattern,
		Number,

		Max,
	}
	///アニメーション名前テーブル
	private static readonly string[] kAnimNameTbl = {
		"chara_huku_touch",						//脱ぐアニメ
		"chara_huku_touch_2",					//タップで引っ張るアニメ
	};

	private const float kSpeed = 2500.0f;           //移動スピード
	private const float kRotSpeed = 1300.0f;        //回転
	private const float kScaleTime = 0.5f;          //拡大縮小時間

	private Transform m_hukuRoot;
	private Animation m_anim;
	/// <summary>
	/// Bit i is set while part i is requested visible, for example Base 1, Pattern 2, Number 4.
	/// Hiding the whole object leaves these bits alone.
	/// </summary>
	private int m_bitPartsVisible;
	private Vector3 m_targetPos;
	private Vector3 m_startScale;
	private Vector3 m_endScale;
	private float m_timer;
	private Vector3 m_initDir;
	private eState m_state;
	/// <summary>
	/// Indexed by eParts. A slot stays null when Init cannot find its child, and the accessors
	/// below do not check for that.
	/// </summary>
	private UISprite[] m_aryParts = new UISprite[(int)eParts.Max];
	private eType m_type;


	public eState state { get { return m_state; } }

	//パーツを取得
	private UISprite getParts( eParts type ) {
		return m_aryParts[ (int)type ];
	}

	//種類
	public eType type {
		get { return m_type; }
		set {
			// Only Normal recenters the two parts. An undefined enum value returns before m_type
			// is stored.
			switch( value ) {
			case eType.Big:
				getParts( eParts.Base ).spriteName = "atugiusa_1";
				getParts( eParts.Pattern ).spriteName = "atugiusa_2";
				break;
			case eType.Normal:
				getParts( eParts.Base ).spriteName = "atugiusa_3";
				getParts( eParts.Pattern ).spriteName = "atugiusa_4";
				getParts( eParts.Base ).transform.localPosition = Vector3.zero;
				getParts( eParts.Pattern ).transform.localPosition = Vector3.zero;
				break;
			default: return;
			}
			m_type = value;
		}
	}
	public Vector3 localScale {
		get { return m_hukuRoot.localScale; }
		set { m_hukuRoot.localScale = value; }
	}

	//初期化
	public bool Init( Transform hukuRoot ) {
		m_hukuRoot = hukuRoot;	//服のオブジェクト
		m_bitPartsVisible = 0;
		//パーツ
		string[] aryName = { "anim/base", "anim/pattern", "anim/num_0" };
		GameObject go;
		for( int i = 0; i < (int)eParts.Max; ++i ) {
			go = Common.Utility.FindChild( m_hukuRoot.gameObject, aryName[i] );
			if( go != null ) {
				m_aryParts[i] = go.GetComponent<UISprite>();
				m_aryParts[i].gameObject.active = false;
				// Each part is deactivated first and then shown through SetPartsVisible, so its
				// visibility bit is set along with its active flag.
				SetPartsVisible( (eParts)i, true );
			}
		}
		//アニメーション
		go = Common.Utility.FindChild( m_hukuRoot.gameObject, "anim" );
		if( go != null ) {
			m_anim = go.animation;
		}
		m_initDir = Vector3.right;
		return true;
	}
	//スタート
	public override void Start() {
		//アニメーションを描画の親に合わせる
		m_anim.transform.localPosition = Vector3.zero;
		m_anim.transform.localRotation = Quaternion.identity;
		m_anim.transform.localScale = Vector3.one;
		m_state = eState.Main;
		// In the Main state this Update call changes nothing.
		Update();
	}
	//更新
	public override void Update() {
		switch( m_state ) {
		case eState.Main:
			break;
		case eState.Leave:
			{
				float deltaTime = Time.deltaTime;
				Vector3 currentPos = m_hukuRoot.localPosition;
				currentPos.y += Screen.height;
				Vector3 targetPos = m_targetPos;
				targetPos.y += Screen.height;
				Vector3 toTargetPos = targetPos - currentPos;
				//回転
				Quaternion qt = Quaternion.FromToRotation( m_initDir, toTargetPos );
				Vector3 direction = m_hukuRoot.rotation * m_initDir;			//方向
				float angle = Vector3.Angle( direction,  toTargetPos );
				// The frame's turn is limited to this angle. A smaller remaining error snaps
				// straight to the target rotation.
				float maxAngle = kRotSpeed * Time.deltaTime;
				if( angle <= maxAngle ) {
					m_hukuRoot.transform.rotation = qt;
				}else {
					float per = maxAngle / angle;
					m_hukuRoot.transform.rotation = Quaternion.Slerp( m_hukuRoot.rotation, qt, per );
				}
				//移動
				m_hukuRoot.localPosition += direction * kSpeed * deltaTime;
				//拡大
				m_timer += deltaTime;
				float scalePer = m_timer / kScaleTime;
				if( scalePer > 1.0f ) {
					scalePer = 1.0f;
				}
				m_hukuRoot.localScale = Vector3.Lerp( m_startScale, m_endScale, scalePer );

				// The state stays LeaveFinish until some other call changes it, because Update has
				// no work in that state.
				if( toTargetPos.magnitude <= 128.0f ) {
					m_state = eState.LeaveFinish;
				}
			}
			break;
		case eState.LeaveFinish:
			break;
		case eState.Wait:
			break;
		}
	}
	/**
	 * 旅立ち開始
	 */
	public override void Leave( Vector3 targetPos, Transform newParent, UsakoreBase.eDirection dirType ) {
		//アトゥギーはコーナー座標が直接入る
		m_targetPos = targetPos;
		// No scale reset happens here, so the shrink starts from whatever scale the localScale
		// property last set and ends at 0.2.
		m_startScale = m_hukuRoot.localScale;
		m_endScale = new Vector3( 0.2f, 0.2f, 1.0f );
		m_timer = 0.0f;
		if( dirType == UsakoreBase.eDirection.Right ) {
			m_initDir = Vector3.left;
		}else {
			m_initDir = Vector3.right;
		}

		m_state = eState.Leave;
	}
	/**
	 * ローカル座標取得
	 */
	public override Vector3 GetLocalPos() {
		//ベースパーツの表示座標だけ補正
		Vector3 basePos = m_hukuRoot.transform.rotation *
  						  getParts( eParts.Base ).transform.localPosition;
		return m_hukuRoot.localPosition + basePos;
	}
	/**
	 * ローカル座標設定
	 */
	public void SetLocalPos( Vector3 pos ) {
		m_hukuRoot.localPosition = pos;
	}
	/**
	 * ローカル回転設定
	 */
	public void SetLocalRotation( Quaternion q ) {
		m_hukuRoot.localRotation = q;
	}
	/**
	 * アニメーション取得
	 */
	public Animation GetAnim() {
		return m_anim;
	}
	/**
	 * アニメーションステート取得
	 */
	public AnimationState GetAnimState() {
		return GetAnimState( eAnim.TakeOff );
	}
	/**
	 * アニメーションステート取得
	 * @param type アニメーションの種類
	 */
	public AnimationState GetAnimState( eAnim type ) {
		if( m_anim == null ) {
			//見つからない
			return null;
		}
		// A name missing from the animation returns the indexer's result, which may be null.
		return m_anim[ kAnimNameTbl[ (int)type ] ];
	}
	/**
	 * 任意のアニメーションの再生
	 * @param type アニメーションの種類
	 */
	public void PlayAnim( eAnim type ) {
		// This guards against enum values cast from out-of-range ints before the table is indexed.
		if( type < 0 || type >= eAnim.Max ) {
			return;		//範囲外
		}
		m_anim.Play( kAnimNameTbl[ (int)type ] );
	}
	/**
	 * パーツ色指定
	 */
	public void SetPartsColor( eParts parts, Color color ) {
		if( parts < 0 || parts >= eParts.Max ) {
			return;		//範囲範囲外
		}
		getParts( parts ).color = color;
	}
	/**
	 * パーツの可視設定
	 */
	public void SetPartsVisible( eParts parts, bool visible ) {
		if( parts < 0 || parts >= eParts.Max ) {
			return;		//範囲範囲外
		}
		getParts( parts ).gameObject.active = visible;
		if( visible ) {
			m_bitPartsVisible |= 1 << (int)parts;
		}else {
			m_bitPartsVisible &= ~ (1 << (int)parts );
		}
	}
	/**
	 * 番号割り当て
	 */
	public void SetNumber( int number ) {
		// The sprite name is built by appending the decimal number, so 3 gives "temi_num_3".
		getParts( eParts.Number ).spriteName = "temi_num_" + number;
	}
	/**
	 * サイズ調整
	 */
	public void SetScale( float scal ) {
		//アトゥギーのサイズを調整
		getParts(eParts.Base).transform.localScale = new Vector3(256.0f * scal, 256.0f * scal, 1.0f);
		getParts(eParts.Pattern).transform.localScale = new Vector3(256.0f * scal, 256.0f * scal, 1.0f);
	}
	/**
	 * 深度設定
	 */
	public void SetDepth( int depth ) {
		// Each slot gets three consecutive depths, so depth 2 uses 6, 7 and 8 and neighbouring
		// slots never overlap.
		depth *= 3;
		getParts(eParts.Base).depth = depth;
		getParts(eParts.Pattern).depth = depth + 1;
		getParts(eParts.Number).depth = depth + 2;
	}
	/**
	 * 可視状態設定
	 */
	protected override void setVisible( bool visible ) {
		if( visible ) {
			for( int i = 0; i < (int)eParts.Max; ++i ) {
				//消したもの以外は見えるようにする
				if( ( m_bitPartsVisible & ( 1 << i ) ) != 0 ) {
					SetPartsVisible( (eParts)i, true );
				}
			}
			m_hukuRoot.gameObject.active = visible;
			m_anim.gameObject.active = visible;
		}else {
			// Recursive deactivation hides every part without touching the bitmask, so the next
			// show restores the earlier selection.
			m_hukuRoot.gameObject.SetActiveRecursively( visible );
		}
	}
	/**
	 * 旅立ち終了したか
	 */
	public override bool IsLeaveFinish() {
		return (m_state == eState.LeaveFinish);
	}
}
