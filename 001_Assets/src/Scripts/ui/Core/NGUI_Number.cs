/*
 * Displays an unsigned number as a row of digit sprites cloned from a template, laid out right to
 * left from this object's position. CreateNumbers must run once before SetNumber, SetScaleNumber
 * or SetColor, because all three index the sprite array.
 */
using UnityEngine;

public class NGUI_Number : MonoBehaviour
{
    private UISprite[] m_aNumber;
    private string m_SpriteNamePrefix;
    private bool m_ZeroPad;
	
    public bool CreateNumbers(GameObject resourceUISprite, string spriteNamePrefix, int maxDigit, bool zeroPad)
    {
		// A second call returns false and keeps the existing sprites.
		if(m_aNumber != null) {
			return false;
		}
		
		m_SpriteNamePrefix = spriteNamePrefix;
		m_ZeroPad = zeroPad;

		m_aNumber = new UISprite[maxDigit];
		for(int i = 0; i < m_aNumber.Length; i++) {
			GameObject obj = Object.Instantiate(resourceUISprite) as GameObject;
			m_aNumber[i] = obj.GetComponent<UISprite>();
			// 親を指定
            obj.transform.parent = this.transform;
		}
		return true;
    }

    public void SetNumber(uint number)
    {
		// The spacing between digits equals the first sprite's x scale.
		float setPosX = m_aNumber[0].transform.localScale.x;
        Vector3 pos = this.transform.position;
        int idx;

        for(int i=0; i<m_aNumber.Length; ++i) {
			m_aNumber[i].gameObject.active = true;
			m_aNumber[i].enabled = true;
			
			
            // Slot 0 holds the ones digit. For example, 507 with 4 slots sets sprites to prefix7,
            // prefix0 and prefix5, and the fourth slot shows prefix0 only when zero padding is on.
            // Digits beyond maxDigit are dropped.
            if(number>0) {
                idx = (int)(number%10);
                number = number/10;
            }
            else {
                idx = 0;
                // Slot 0 always stays visible, so the value 0 still shows one digit.
                if(i!=0 && m_ZeroPad==false) {
                    m_aNumber[i].gameObject.active = false;
					m_aNumber[i].enabled = false;
                }
            }
            m_aNumber[i].spriteName = m_SpriteNamePrefix + idx.ToString();
            // Each slot sits one spacing further left than the previous one, with z forced to 0.
            m_aNumber[i].transform.position = new Vector3(pos.x-(i*setPosX), pos.y, 0);
        }
    }
	
    public void SetScaleNumber(float x, float y)
    {
		float setPosX = x;
        Vector3 pos = this.transform.position;
		
        for(int i=0; i<m_aNumber.Length; ++i) {
            // x serves as both the sprite width and the spacing, and positions are recomputed from
            // this object's current position.
            m_aNumber[i].transform.position = new Vector3(pos.x-(i*setPosX), pos.y, 0);
            m_aNumber[i].transform.localScale = new Vector3(x, y, 0);
        }
    }
	
	public void SetColor( Color setColor ) {
		for( int i = 0; i < m_aNumber.Length; i++ ) {
			m_aNumber[ i ].color = setColor;
		}
	}
}
