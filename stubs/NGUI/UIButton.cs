// Stand-in for NGUI 2's UIButtonColor and UIButton (NGUI, not available here): a button's tint; nothing is drawn.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}

public class UIButton : UIButtonColor
{
}
