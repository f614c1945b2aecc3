/*
 * Two wrappers over parts of the common UI that UICommonManager has already found: one for the
 * three-button panel at GacyaPanel and one for the coin panel at PremiumGacyaPanel. Each looks up
 * its root through m_commonMgr in myInit and resolves fixed child paths into arrays indexed by its
 * own enums. The base class's visibility and position hooks act on that root. Touch enabling
 * switches a button's collider and tints its first sprite white or gray, and the text setters
 * write into labels found by path.
 */
using UnityEngine;

public class UICommonObjGatyaBuyBtn : UICommonObjBase {
    public enum eParts
    {
        BuyBtn_Rate1,
        BuyBtn_Rate5,
        BuyBtn_Rate10,
        Max
    }

    private GameObject m_root;
    private GameObject[] m_aryParts;
    private UILabel m_text;


    public UICommonObjGatyaBuyBtn()
    {
    }

    private GameObject getParts( eParts type )
    {
        return m_aryParts[(int)type];
    }



    /// <summary>
    /// Fails when UICommonManager.Init did not find the GacyaPanel object, before any child lookup.
    /// </summary>
    protected override bool myInit()
    {
        m_root = m_commonMgr.GetRootObj( UICommonManager.eRootType.GacyaPanel );
        if ( m_root == null )
        {
            return false;
        }


        // Order matches eParts: grid/1 is BuyBtn_Rate1, grid/2 BuyBtn_Rate5 and grid/3
        // BuyBtn_Rate10.
        var path = new string[]
        {
            "button/grid/1",
            "button/grid/2",
            "button/grid/3"
        };
        m_aryParts = new GameObject[(int)eParts.Max];
        for ( int i = 0; i < (int)eParts.Max; ++i )
        {
            m_aryParts[i] = Common.Utility.FindChild( m_root, path[i] );

            // For every language except Japanese, each button's two labels are moved to fixed
            // heights, txt_1 to y = 36 and txt_2 to y = -14, keeping their x and z.
            if ( SystemManager.GetLanguage() != ELanguage.JAPANESE )
            {
                UILabel uiLabel;
                GameObject label = Common.Utility.FindChild( m_aryParts[i], "txt_1" );
                if ( label != null )
                {
                    uiLabel = label.GetComponent<UILabel>();
                    if ( uiLabel != null )
                    {
                        Transform tf = uiLabel.transform;
                        Vector3 pos = tf.localPosition;
                        pos.y = 36.0f;
                        tf.localPosition = pos;
                    }
                }

                label = Common.Utility.FindChild( m_aryParts[i], "txt_2" );
                if ( label != null )
                {
                    uiLabel = label.GetComponent<UILabel>();
                    if ( uiLabel != null )
                    {
                        Transform tf = uiLabel.transform;
                        Vector3 pos = tf.localPosition;
                        pos.y = -14.0f;
                        tf.localPosition = pos;
                    }
                }
            }
        }


        return true;
    }

    /// <summary>
    /// No per-frame, message or pause behaviour; only visibility and position act on the root.
    /// </summary>
    protected override void myUpdate()
    {
    }

    protected override void setMsg( eMsg msg )
    {

    }

    protected override void setPause( bool pause )
    {
    }

    /// <summary>
    /// Shows or hides the whole panel together with its children.
    /// </summary>
    protected override void setVisible( bool visible )
    {
        m_root.SetActiveRecursively( visible );
    }


    protected override void setLocalPos( Vector3 localPos )
    {
        m_root.transform.localPosition = localPos;
    }

    public void SetTouchEnable( bool enable )
    {
        SetTouchEnable( eParts.BuyBtn_Rate1, enable );
        SetTouchEnable( eParts.BuyBtn_Rate5, enable );
        SetTouchEnable( eParts.BuyBtn_Rate10, enable );
    }

    /// <summary>
    /// Does nothing for a part without a collider. Otherwise it switches the collider and tints the
    /// first UISprite found in the part or its children, white when enabled and gray when disabled.
    /// </summary>
    public void SetTouchEnable( eParts type, bool enable )
    {
        if ( getParts( type ).collider != null )
        {
            getParts( type ).collider.enabled = enable;
            UISprite image = getParts( type ).GetComponentInChildren<UISprite>();
            if ( image != null )
            {
                image.color = enable ? Color.white : Color.gray;
            }
        }
    }

    /// <summary>
    /// Writes the txt_1 label of one button; a missing label or UILabel is skipped.
    /// </summary>
    public void SetButtonTextA( eParts type, string textA )
    {
        GameObject label = Common.Utility.FindChild( getParts( type ), "txt_1" );
        if ( label != null )
        {
            UILabel uiLabel = label.GetComponent<UILabel>();
            if ( uiLabel != null )
            {
                uiLabel.text = textA;
            }
        }
    }

    /// <summary>
    /// Same as SetButtonTextA, but for the txt_2 label.
    /// </summary>
    public void SetButtonTextB( eParts type, string textB )
    {
        GameObject label = Common.Utility.FindChild( getParts( type ), "txt_2" );
        if ( label != null )
        {
            UILabel uiLabel = label.GetComponent<UILabel>();
            if ( uiLabel != null )
            {
                uiLabel.text = textB;
            }
        }
    }
}


/// <summary>
/// Wraps the panel at PremiumGacyaPanel: two buttons, a message window and three labels.
/// </summary>
public class UICommonObjGatyaCoinBtn : UICommonObjBase {
    public enum eParts
    {
        UseCoinBtn,
        AddCoinBtn,
        BG,
        Max
    }

    private enum eLabel
    {
        CoinTitle,
        CoinNum,
        Text,
        Max
    }
    

    private GameObject m_root;
    private GameObject[] m_aryParts;
    /// <summary>
    /// Indexed by eLabel and filled in myInit from labelPath in the same order.
    /// </summary>
    private UILabel[] m_aryLabel;


    public UICommonObjGatyaCoinBtn()
    {
    }

    private GameObject getParts( eParts type )
    {
        return m_aryParts[(int)type];
    }

    private UILabel getLabel( eLabel type )
    {
        return m_aryLabel[(int)type];
    }



    protected override bool myInit()
    {
        m_root = m_commonMgr.GetRootObj( UICommonManager.eRootType.PremiumGacyaPanel );
        if ( m_root == null )
        {
            return false;
        }


        // Order matches eParts; BG points at the win_1 window, not at a button.
        var path = new string[]
        {
            "button/grid/1",
            "button/grid/2",
            "win_1",
        };
        m_aryParts = new GameObject[(int)eParts.Max];
        for ( int i = 0; i < (int)eParts.Max; ++i )
        {
            m_aryParts[i] = Common.Utility.FindChild( m_root, path[i] );
        }



        // Order matches eLabel: coin heading, coin count, then the window message.
        var labelPath = new string[]
        {
            "coin/txt_midashi",
            "coin/txt_num",
            "win_1/txt_mess"
        };

        m_aryLabel = new UILabel[(int)eLabel.Max];
        for ( int i = 0; i < m_aryLabel.Length; ++i )
        {
            GameObject obj = Common.Utility.Find( m_root, labelPath[i] );
            m_aryLabel[i] = obj.GetComponent<UILabel>();
        }

        return true;
    }

    protected override void myUpdate()
    {
    }

    protected override void setMsg( eMsg msg )
    {

    }

    protected override void setPause( bool pause )
    {
    }

    protected override void setVisible( bool visible )
    {
        m_root.SetActiveRecursively( visible );
    }


    protected override void setLocalPos( Vector3 localPos )
    {
        m_root.transform.localPosition = localPos;
    }

    /// <summary>
    /// Writes the window message label at win_1/txt_mess.
    /// </summary>
    public void SetText( string text )
    {
        getLabel( eLabel.Text ).text = text;
    }

    /// <summary>
    /// Shows the count with an X prefix; for example, 12 becomes "X12" and -3 becomes "X-3".
    /// </summary>
    public void SetCoinNum( int coinNum )
    {
        getLabel( eLabel.CoinNum ).text = string.Format("X{0}", coinNum.ToString() );
    }

    /// <summary>
    /// Covers only the two buttons; BG is left untouched.
    /// </summary>
    public void SetTouchEnable( bool enable )
    {
        SetTouchEnable( eParts.UseCoinBtn, enable );
        SetTouchEnable( eParts.AddCoinBtn, enable );
    }

    /// <summary>
    /// Same rule as the buy buttons: skipped when the part has no collider, otherwise the collider
    /// is switched and the first sprite is tinted white or gray.
    /// </summary>
    public void SetTouchEnable( eParts type, bool enable )
    {
        if ( getParts( type ).collider != null )
        {
            getParts( type ).collider.enabled = enable;
            UISprite image = getParts( type ).GetComponentInChildren<UISprite>();
            if ( image != null )
            {
                image.color = enable ? Color.white : Color.gray;
            }
        }
    }

}
