/*
 * Latches a pause-button press as a flag that callers poll with GetPushFlg and reset with
 * PushFlgClear.
 */
using UnityEngine;

public class MainGameButtonCallback : MonoBehaviour {
	public enum ePush {
		None,
		Pause,
	}
	private ePush m_pushButton;

	void Start () {
		PushFlgClear();		//初期化
	}

	public void PushFlgClear()
	{
		m_pushButton = ePush.None;
	}

	public ePush GetPushFlg()
	{
		return m_pushButton;
	}

	public void Callback_Pause()
	{
		Debug.Log("Push_Pause");
		// Stays Pause until PushFlgClear runs.
		m_pushButton = ePush.Pause;
	}
}
