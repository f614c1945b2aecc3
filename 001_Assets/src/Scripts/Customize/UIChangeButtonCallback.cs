/*
 * Records UI button presses for other scripts to poll. The named callbacks store the kind of the
 * last press in m_pushButton. CallbackSet points a GameObject's UIButtonMessage at one of
 * Callback_Button_0 to 10, each of which sets its own bit in m_bitPush. Both flags stay set until
 * PushFlgClear runs, so the reader clears them after handling a press.
 */
using UnityEngine;

// 一部ボタンタップでCallback的なモノを実行したい場所で使用するクラス
public class UIChangeButtonCallback : MonoBehaviour
{
	public enum ePush
	{
		None,
		
		NameChange,
		
		TabAcce,
		TabHuku,
		TabColor,

		SortMenu,
	}
	
	ePush						m_pushButton = ePush.None;	// 最後に押されたボタンを保持
	/// <summary>
	/// Only bits 0 to 10 can be set, one for each Callback_Button_N method.
	/// </summary>
	int							m_bitPush = 0;	// 任意の位置に (1 << ボタン固有Int値)

	string						m_lastSelectName = string.Empty;	// 並び替えメニューで一番最後に選ばれたメニュー名

	void Start()
	{
		PushFlgClear();
		m_lastSelectName = string.Empty;
	}

	// Customize Sceneでフラグをリセットするタイミング用
	public void PushFlgClear()
	{
		m_pushButton = ePush.None;
		m_bitPush	= 0;
	}

	/// <summary>
	/// 最後に押されたときの値を取得します。
	/// </summary>
	public ePush GetPushFlg()
	{
		return m_pushButton;
	}

	public bool IsPushFlg( int id )
	{
		// After button 3 is clicked, m_bitPush holds 8 and IsPushFlg(3) returns true until
		// PushFlgClear.
		return ((m_bitPush & (1 << id)) != 0);
	}

	//[CustomizeSceneで使用中]
	public void Callback_ChangeName()
	{
		m_pushButton = ePush.NameChange;
	}

	//[CustomizeSceneで使用中]
	public void Callback_TabAcce()
	{
		m_pushButton = ePush.TabAcce;
	}

	//[CustomizeSceneで使用中]
	public void Callback_TabHuku()
	{
		m_pushButton = ePush.TabHuku;
	}

	//[CustomizeSceneで使用中]
	public void Callback_TabColor()
	{
		m_pushButton = ePush.TabColor;
	}

	//[CustomizeSceneで使用中]
	public void CallbackSet( GameObject obj, int id )
	{
		if( obj == null )
		{
			return;
		}

		// 持ってなかったら追加してやる。
		UIButtonMessage msg = obj.GetComponent< UIButtonMessage >();
		// An existing UIButtonMessage is reused, and its target, function and trigger are
		// replaced.
		if( msg == null )
		{
			msg = obj.AddComponent< UIButtonMessage >();
		}

		msg.target = gameObject;
		// The method is chosen by name: id 4 gives "Callback_Button_4", which is sent to this
		// object on click.
		msg.functionName = "Callback_Button_" + id.ToString();
		msg.trigger = UIButtonMessage.Trigger.OnClick;
	}

	public void Callback_Button_0()
	{
		m_bitPush |= (1 << 0);
	}

	public void Callback_Button_1()
	{
		m_bitPush |= (1 << 1);
	}

	public void Callback_Button_2()
	{
		m_bitPush |= (1 << 2);
	}

	public void Callback_Button_3()
	{
		m_bitPush |= (1 << 3);
	}

	public void Callback_Button_4()
	{
		m_bitPush |= (1 << 4);
	}

	public void Callback_Button_5()
	{
		m_bitPush |= (1 << 5);
	}

	public void Callback_Button_6()
	{
		m_bitPush |= (1 << 6);
	}

	public void Callback_Button_7()
	{
		m_bitPush |= (1 << 7);
	}

	public void Callback_Button_8()
	{
		m_bitPush |= (1 << 8);
	}

	public void Callback_Button_9()
	{
		m_bitPush |= (1 << 9);
	}

	public void Callback_Button_10()
	{
		m_bitPush |= (1 << 10);
	}

	//[CustomizeSceneで使用中]
	public void Callback_SelectionChange( string selectedItem )
	{
		m_pushButton = ePush.SortMenu;
		// The selected name survives PushFlgClear; only Start and later selections replace it.
		m_lastSelectName = selectedItem;
	}

	/// <summary>
	/// ポップアップリストで最後に選択したメニュー名を返す
	/// </summary>
	public string GetLastSelectionItem()
	{
		return m_lastSelectName;
	}
}
