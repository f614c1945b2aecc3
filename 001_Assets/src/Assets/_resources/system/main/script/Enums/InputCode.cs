/*
 * Input codes as single-bit flags that can be combined with |; bit 6 is unassigned.
 */
using UnityEngine;

//////////////////////////////////////////////
//
//	InputCode
//
public enum EInputCode
{
	RIGHT   	= (1 << 0),
	LEFT    	= (1 << 1),
	UP  		= (1 << 2),
	DOWN    	= (1 << 3),
	DECISION    = (1 << 4),
    ANDROID_BACK     = (1 << 5),			//	AndroidのバックボタンにマッピングしたInput
	/// <summary>
	/// Bit 7, value 128.
	/// </summary>
	DEBUG		= (1 << 7),
}
