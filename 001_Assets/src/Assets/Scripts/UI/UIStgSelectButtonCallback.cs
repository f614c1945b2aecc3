using UnityEngine;

/// <summary>
/// Records button presses as bits in m_bitPush and as m_pushButton. Callers poll them, and they
/// stay set until PushFlgClear.
/// </summary>
public class UIStgSelectButtonCallback : MonoBehaviour 
{
	private ePush m_pushButton;
	private int m_bitPush;

	public UIStgSelectButtonCallback()
	{
	}
	
	void Start()
	{
		// ボタンフラグのクリア.
		PushFlgClear();
	}

	/// <summary>
	/// ボタンフラグのクリア.
	/// </summary>
	public void PushFlgClear()
	{
		m_pushButton = ePush.None;
		m_bitPush = 0;
	}

	/// <summary>
	/// ボタンフラグの取得.
	/// </summary>
	public ePush GetPushFlg()
	{
		return m_pushButton;
	}

	/// <summary>
	/// ボタン押下フラグ取得.
	/// </summary>
	public bool isPushFlg(int id)
	{
		// id must be 0 to 10 to match a Callback_Button_N method below.
		return (m_bitPush & (1 << id)) != 0;
	}

	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Ranking()
	{
		m_pushButton = ePush.Ranking;
	}

	public enum ePush {
		None = 0,
		Ranking,
	};

	/// <summary>
	/// ボタン押下コールバック.登録
	/// </summary>
	public void CallbackSet(GameObject obj, int id)
	{
		if(obj == null)
		{
			return;
		}

		// UIButtonmessageが無かったら追加.
		UIButtonMessage msg = obj.GetComponent<UIButtonMessage>();
		if(msg == null)
		{
			// An existing UIButtonMessage is reused and its target overwritten, so a button
			// reports to one callback only.
			msg = obj.AddComponent<UIButtonMessage>();
		}

		msg.target = gameObject;
		// The method is called by name, so id needs a matching Callback_Button_N method.
		msg.functionName = "Callback_Button_"+id;
		msg.trigger = UIButtonMessage.Trigger.OnClick;
	}
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_0()
	{
		m_bitPush |= 1 << 0;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_1()
	{
		m_bitPush |= 1 << 1;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_2()
	{
		m_bitPush |= 1 << 2;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_3()
	{
		m_bitPush |= 1 << 3;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_4()
	{
		m_bitPush |= 1 << 4;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_5()
	{
		m_bitPush |= 1 << 5;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_6()
	{
		m_bitPush |= 1 << 6;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_7()
	{
		m_bitPush |= 1 << 7;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_8()
	{
		m_bitPush |= 1 << 8;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_9()
	{
		m_bitPush |= 1 << 9;
	}
	
	/// <summary>
	/// ボタン押下コールバック.
	/// </summary>
	public void Callback_Button_10()
	{
		m_bitPush |= 1 << 10;
	}
}
