/// <summary>
/// Numbers thirteen TUTO labels 0 to 12, then four PANEL labels 13 to 17, in one unbroken sequence;
/// MAX, at 18, equals the total count.
/// </summary>
public static class tutorialMessage
{
	public enum ELabels
	{
		TUTO_1 = 0,
		TUTO_2 = 1,
		TUTO_3 = 2,
		TUTO_4 = 3,
		TUTO_5 = 4,
		TUTO_6 = 5,
		TUTO_7 = 6,
		TUTO_8 = 7,
		TUTO_9 = 8,
		TUTO_10 = 9,
		TUTO_11 = 10,
		TUTO_12 = 11,
		TUTO_13 = 12,
		PANEL_TITLE = 13,
		PANEL_TEXT_1 = 14,
		PANEL_TEXT_2 = 15,
		PANEL_TEXT_3 = 16,
		PANEL_TEXT_4 = 17,
		MAX = 18,
	};
};
