/*
 * iOS helpers: the version query returns 0.0, and SaveToPicture does nothing.
 */
using UnityEngine;
 
 public static class iOSBinding
 {
	public static double Get_iOSVersion() {
		return 0.0;
	 }

	
#region share
	//ソーシャル
	
	public static void SaveToPicture( byte[] picture ) {}
	

#endregion
	
 }
