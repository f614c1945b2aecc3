/*
 * Shrinks this UI object uniformly when the screen is proportionally narrower than the design size
 * in UserDefine, and publishes the scale through static getters.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Custom/UIScreenAdjust")]
public class UIScreenAdjust : MonoBehaviour
{
	static float	s_m_setScreenScale = 1.0f;
	
	static bool		s_m_init = false;
	static Vector3	s_m_globalScale = Vector3.one;
	
	
	public static float GetUiSceneScreenScale()
	{
		return	s_m_setScreenScale;
	}
	public static Vector3 GetGlobalUiScreenScale()
	{
		return	s_m_globalScale;
	}
	
	
	void Start()
	{
		float	screenWidth = Screen.width;
		float	screenHeight = Screen.height;
		float	xScale = (screenWidth/UserDefine.kScreenWidth);
		float	yScale = (screenHeight/UserDefine.kScreenHeight);
		
		//	画面の横が短いときだけ縮小する
		if(xScale>=yScale) {
			// When no shrink is needed, the statics keep their defaults of 1 and Vector3.one.
			return;
		}
		
		// For example, a screen at 0.5 of the design width and 0.75 of its height gives a scale of
		// 0.5 / 0.75 ≈ 0.67.
		float	scale = xScale/yScale;
		transform.localScale = new Vector3(scale,scale,1.0f);
		s_m_setScreenScale = scale;
		
		// Only the first instance that shrinks records its world scale; later instances leave
		// s_m_globalScale unchanged.
		if(s_m_init==false) {
			s_m_init = true;
			s_m_globalScale = transform.lossyScale;
		}
	}
}
