// Stand-in for NGUI 2's UIButton (NGUI, not available here): a button's tint on hover and press; nothing is drawn, the game only switches it off.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
