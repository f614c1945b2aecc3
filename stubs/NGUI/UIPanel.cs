// Stand-in for NGUI 2's UIPanel (NGUI, not available here): the draw group of its child widgets; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
