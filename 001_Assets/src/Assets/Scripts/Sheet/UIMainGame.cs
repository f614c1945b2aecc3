/*
 * Loads the main-game UI scene additively, finds its root object by name and caches one child
 * object per eRootType entry, then switches those objects on and off. Load only starts the
 * asynchronous load, so Init must run once the scene is present; it fills m_aryGameObj, which
 * GetRootObj and SetVisible index into. Init leaves every cached object inactive.
 */
using UnityEngine;

namespace MainGame {
public class UIMainGame {
	public enum eRootType {
		Atugi = 0,	// アツギ
		HukuNiji,	// 服の虹
		Announce,	// アナウンス
		Barrier,	// バリア
		Gauge,		// ゲージ
		KotoriAnim,	// 鳥アニメ
		Nigiusa,	// にぎうさ
		Noren,		// のれん
		Pose_button,// ポーズ.ボタン・イベント
		Rankup,		// ランクアップ
		Shibuki,	// しぶき
		Bubble,		// ソープ.気泡
		TimeObj,	// 時間
		Ryuki,		// リュウキ
		Nugashi,	// ヌガシ
		TotalScore,	// タイトルコール.トータルスコア・色
		GuideArrow,	// ガイド矢印
		Result,		// リザルト
		
		/// <summary>
		/// Max is the slot count; Init's path table needs one path per entry, in this enum's order.
		/// </summary>
		Max,
	}
	
	// アタッチ
	public GameObject m_root;
	public GameObject[] m_aryGameObj;
	
	public UIMainGame() {
	}

	public void Load() {
		Application.LoadLevelAdditiveAsync(UISceneName.kMainGame);
	}

	public bool Init() {
		// ハンドル取得
		m_root = GameObject.Find("UI maingame");
		if(m_root == null) {
			Debug.Log("UI maingame = NULL !!");
			return false;
		}
		
		// ゲームオブジェクト取得
		m_aryGameObj = new GameObject[(int)eRootType.Max];
		
		// Index i here matches eRootType value i, so index 0 is Atugi and index 17 is Result.
		string[] tbl = {
			"03_camera/Anchor/Panel/atugi",
			"03_camera/Anchor/Panel/niji",
			"07_camera/Anchor/Panel/anno",
			"07_camera/Anchor/Panel/barrier",
			"07_camera/Anchor/Panel/gauge",
			"07_camera/Anchor/Panel/kotori_anim",
			"07_camera/Anchor/Panel/nigiusa",
			"07_camera/Anchor/Panel/noren",
			"07_camera/Anchor/Panel/button",
			"07_camera/Anchor/Panel/rankup",
			"07_camera/Anchor/Panel/shibuki",
			"07_camera/Anchor/Panel/solp",
			"07_camera/Anchor/Panel/time",
			"07_camera/Anchor/Panel/ryuki",
			"07_camera/Anchor/Panel/nugashi",
			"07_camera/Anchor/Panel/usadoru",
			"07_camera/Anchor/Panel/yajirushi",
			"08_camera/Anchor/Panel/result",
		};
		
		for(int i = 0;i < (int)eRootType.Max;i++) {
			m_aryGameObj[i] = Common.Utility.FindChild(m_root, tbl[i]);
			m_aryGameObj[i].SetActiveRecursively(false);
		}
		
		return true;
	}
	
	public GameObject GetRootObj(eRootType rootType) {
		// Rejects out-of-range casts such as -1 or 18 instead of indexing past the array.
		if(rootType < 0 || rootType >= eRootType.Max) {
			return null;
		}
		
		return m_aryGameObj[(int)rootType];
	}

	public void SetVisible(eRootType rootType, bool visible) {
		if(rootType < 0 || rootType >= eRootType.Max) {
			return;
		}
		
		m_aryGameObj[(int)rootType].SetActiveRecursively(visible);
	}

	/// <summary>
	/// Activation recurses, so showing these groups also re-enables elements hidden individually.
	/// </summary>
	public void SetVisibleMain(bool visible){
		Common.Utility.FindChild(m_root, "03_camera").SetActiveRecursively(visible);
		Common.Utility.FindChild(m_root, "07_camera").SetActiveRecursively(visible);
	}
	
	/// <summary>
	/// The result panel sits under 08_camera, so this switches it apart from SetVisibleMain.
	/// </summary>
	public void SetVisibleResult(bool visible){
		Common.Utility.FindChild(m_root, "08_camera").SetActiveRecursively(visible);
	}
}
}
