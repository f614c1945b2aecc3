/*
 * Keeps one component that is created on first request and survives scene loads. It creates
 * characters of a chosen mode, gives each an ID equal to its list index, and passes bulk
 * visibility, update, activity and callback settings to every character it holds. Create hands
 * each new character the shared callback current at that time, so a callback set earlier reaches
 * later characters, and SetCallbackUsakore also reaches the existing ones. Scrolling moves the two
 * parent roots rather than the characters. DestroyUsakoreAll empties the list, so IDs start again
 * at 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// うさこ管理クラス.
/// モードに合わせたうさこを生成して保持し、まとめて操作・更新する.
/// </summary>
public class UsakoreManager : MonoBehaviour
{
	// 親の種類
	public enum eParent
	{
		Main,		// 通常
		Front,		// 手前
	}

	// うさこからの通知
	public enum eMSG
	{
		HukuTakeOff,		// 服が脱げた
		HukuTakeOff_Best,	// 服が脱げた(ベスト)
		FallToOnsen,		// 温泉に落ちた
		HukuLeaveStart,		// 服を脱がし始めた
	}

	// 一括設定の対象
	public enum eEnableMode
	{
		All,			// 全部
		ActiveOnly,		// アクティブなうさこのみ
	}

	public delegate void CallbackUsakore( eMSG msg, int usaID, int param );

	private static UsakoreManager s_m_Instance = null;

	private List<UsakoreBase> m_usaList = new List<UsakoreBase>();
	private CallbackUsakore m_callback = null;

	public static UsakoreManager GetInstance()
	{
		if( s_m_Instance == null ) {
			GameObject obj = new GameObject( "UsakoreManager" );
			// Kept across non-additive scene loads, so the character list and the callback outlive
			// the scene that first asked for the manager.
			DontDestroyOnLoad( obj );
			s_m_Instance = obj.AddComponent<UsakoreManager>();
		}
		return s_m_Instance;
	}

	// うさこの生成. 戻り値はID
	public int Create( UsakoreBase.eMode mode )
	{
		UsakoreBase usa;
		switch( mode ) {
		case UsakoreBase.eMode.Game:		usa = new GameUsakoreNormal();	break;
		case UsakoreBase.eMode.Game_Atugi:	usa = new GameLayerUsakore();	break;
		default:							usa = new PlazaUsakore();		break;
		}

		UsakoreBase.InitData initData = new UsakoreBase.InitData();
		initData.mode = mode;
		// The ID is the list count before the add, so the third character created gets 2; after
		// DestroyUsakoreAll the next one gets 0 again.
		initData.id = m_usaList.Count;
		initData.baseObj = UICommonManager.GetInstance().GetRootObj( UICommonManager.eRootType.CharaResource );

		m_usaList.Add( usa );
		usa.Init( initData );
		usa.SetCallback( m_callback );
		return initData.id;
	}

	public UsakoreBase GetUsakore( int id )
	{
		// An out-of-range ID gives null, including an ID handed out before DestroyUsakoreAll
		// cleared the list.
		if( id < 0 || id >= m_usaList.Count ) {
			return null;
		}
		return m_usaList[id];
	}

	public void SetCallbackUsakore( CallbackUsakore callback )
	{
		m_callback = callback;
		foreach( UsakoreBase usa in m_usaList ) {
			usa.SetCallback( callback );
		}
	}

	public void SetUsakoreParent( eParent parent, UsakoreBase usa )
	{
		// Any value other than Front goes under the normal scroll root.
		UICommonManager.eRootType root = ( parent == eParent.Front ) ? UICommonManager.eRootType.CharaFrontScrollObj : UICommonManager.eRootType.CharaScrollObj;
		usa.SetParent( UICommonManager.GetInstance().GetRootObj( root ).transform );
	}

	// スクロール位置(うさこの親ごと動かす)
	public void SetPosUsakoreAll( Vector2 pos )
	{
		UICommonManager uiCommon = UICommonManager.GetInstance();
		uiCommon.GetRootObj( UICommonManager.eRootType.CharaScrollObj ).transform.localPosition = pos;
		uiCommon.GetRootObj( UICommonManager.eRootType.CharaFrontScrollObj ).transform.localPosition = pos;
	}

	public void SetVisibleUsakoreAll( bool visible )
	{
		foreach( UsakoreBase usa in m_usaList ) {
			usa.visible = visible;
		}
	}

	public void SetEnableUpdateUsakoreAll( bool enable )
	{
		SetEnableUpdateUsakoreAll( enable, eEnableMode.All );
	}

	public void SetEnableUpdateUsakoreAll( bool enable, eEnableMode mode )
	{
		foreach( UsakoreBase usa in m_usaList ) {
			// With ActiveOnly, inactive characters keep whatever update flag they already had.
			if( mode == eEnableMode.ActiveOnly && !usa.activeFlg ) {
				continue;
			}
			usa.updateFlg = enable;
		}
	}

	public void SetEnableActiveUsakoreAll( bool enable )
	{
		foreach( UsakoreBase usa in m_usaList ) {
			usa.activeFlg = enable;
		}
	}

	public void SetPanelDepthPathEnable( bool enable )
	{
		// パネルの奥行き並べ替えは描画側の設定(ここでは描画を再現しない)
	}

	public void DestroyUsakoreAll()
	{
		foreach( UsakoreBase usa in m_usaList ) {
			usa.Destroy();
		}
		m_usaList.Clear();
	}

	public void Update()
	{
		// Loops over a copy, so a character's Update can call Create or DestroyUsakoreAll without
		// the enumeration throwing; characters already in the copy are still updated this frame.
		foreach( UsakoreBase usa in m_usaList.ToArray() ) {
			usa.Update();
		}
	}
}
