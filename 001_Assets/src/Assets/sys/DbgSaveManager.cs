/*
 * Shows a debug GUI button that deletes the save data, placed at buttonRootPos offset from the
 * left middle of the screen.
 */
using UnityEngine;

/// デバッグ用のセーブデータ操作
public class DbgSaveManager : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}


	public Vector2 buttonRootPos;
	
	void OnGUI()
	{
		GUI.matrix = SystemManager.GetScreenRateMatrix();

		// ボタン表示
		Vector2 _startPos = new Vector2(buttonRootPos.x, (Screen.height*0.5f)+buttonRootPos.y);

		if (GUI.Button( new Rect( _startPos.x, _startPos.y, 100, 100 ) , "Save Dal" ) )
		{
			Debug.Log("Save Delete !! ");
			SystemManager.SaveDataDelete();
		}
	}
}
