/*
 * In development builds only, queues a red debug string at a screen rectangle through the draw
 * manager.
 */
using UnityEngine;

public static class DebugText
{
	public	static DrawText Draw( string str, Rect rect )
	{
		DrawText debugText = null;
		
		if( Debug.isDebugBuild==true ) {
			debugText = new DrawText();
			debugText.SetRect( rect );
		    debugText.SetColor( new Color( 1.0f, 0.0f, 0.0f ) );
		    debugText.SetString( str );
		    SystemManager.GetDrawManager().Add( debugText, EDrawOt.DEBUG );
		}
		// Returns null in release builds, so callers must check the result before using it.
		return	debugText;
	}
}
