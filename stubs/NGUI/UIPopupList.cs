// Stand-in for NGUI 2's UIPopupList (NGUI, not available here): the list of choices (picking one is the scene's wiring).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
}
