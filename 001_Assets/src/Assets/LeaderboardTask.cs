/*
 * Keeps a single persistent component that fronts the Leaderboard object. It forwards login, show
 * and score calls, and maps a stage type to a board ID string. Start initialises the board and
 * registers this GameObject with the method name "callback". Result messages then come back as a
 * numeric string and are handed on to the delegate set by SetCallback.
 */
using UnityEngine;

public class LeaderboardTask : MonoBehaviour {

	public delegate void CallbackLeaderboard(Leaderboard.eMsg msg);
	/// <summary>
	/// Indexed by EStageType value, so stage 0 uses board "2" and stage 3 uses board "5". The sum
	/// over all stages goes to kLeaderboardID_Total.
	/// </summary>
	static readonly string[] kLeaderboardIds = { "2", "3", "4", "5" };
	const string kLeaderboardID_Total = "6";
	const string kMyGameObjName = "LeaderboardTask";
	/// <summary>
	/// The number of levels summed for each stage in SendAllScore.
	/// </summary>
	const int kStageLevelNum = 4;

	// とりあえずSingleton
	static LeaderboardTask s_m_Instance = null;

	Leaderboard m_lb;
	CallbackLeaderboard m_callback;

	void Awake () {
		// A second instance destroys its whole GameObject, and m_lb is assigned only on the first
		// instance.
		if (s_m_Instance == null) {
			s_m_Instance = this;
			GameObject.DontDestroyOnLoad(gameObject);

			m_lb = Leaderboard.GetInstance();
		}
		else {
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		if (Debug.isDebugBuild) {
			Debug.Log("LeaderboardTask Start");
		}
		m_lb.Init();
		m_lb.SetResultDelegate(gameObject, "callback");
	}

	static public LeaderboardTask Create() {
		if (s_m_Instance != null) {
			return s_m_Instance;
		}
		// AddComponent runs Awake at once on the new active object, so s_m_Instance is set before
		// this returns.
		GameObject _obj = new GameObject(kMyGameObjName);
		return _obj.AddComponent<LeaderboardTask>();
	}

	public void Login() {
		m_lb.Login();
	}
	public bool IsLogin() {
		return m_lb.IsLogin();
	}
	public void ShowLeaderboard() {
		m_lb.Show();
	}
	public void ShowLeaderboard(EStageType stgType) {
		// A stage with no board is ignored silently.
		if ((int)stgType < 0 || (int)stgType >= kLeaderboardIds.Length) {
			return;
		}
		m_lb.Show(kLeaderboardIds[(int)stgType]);
	}
	public void SendScore(EStageType stgType, long score) {
		if ((int)stgType < 0 || (int)stgType >= kLeaderboardIds.Length) {
			return;
		}
		m_lb.SendScore(kLeaderboardIds[(int)stgType], score);
	}
	public void SendTotalScore(long score) {
		m_lb.SendScore(kLeaderboardID_Total, score);
	}

	public void SendAllScore(){
		CoreGameManager cgm = SystemManager.GetCoreGameManager();
		long allScore = 0;
		for (EStageType stgType = EStageType.STG_01; (int)stgType < kLeaderboardIds.Length; ++stgType) {
			long stgTypeScore = 0;
			// Sums levels 0 to 3 of one stage as a long before sending. Level scores of 100, 200,
			// 0 and 50 send 350 for that stage and add 350 to the total.
			for (EStageLevel stgLv = EStageLevel.Lv01; (int)stgLv < kStageLevelNum; ++stgLv) {
				stgTypeScore += (long)cgm.GetSaveDataScore(stgType, stgLv);
			}
			this.SendScore(stgType, stgTypeScore);
			allScore += stgTypeScore;
		}
		this.SendTotalScore(allScore);
	}

	public void SetCallback(CallbackLeaderboard callback) {
		m_callback = callback;
	}
	/// <summary>
	/// Called by name through the registration in Start. int.Parse throws on a non-numeric
	/// parameter. If no delegate is set, the message is dropped.
	/// </summary>
	void callback(string param) {
		Leaderboard.eMsg msgNo = (Leaderboard.eMsg)int.Parse(param);
		if( m_callback != null ){
			m_callback(msgNo);
		}
	}
}
