/// <summary>
/// Message labels with explicit values 0 to 6; MAX, declared last, is 7.
/// </summary>
public static class gameMessage
{
	////////////////////////////////////////////////////////////////////////////////////////////////////////
	// Label
	public enum ELabels
	{
		BONUS_1		= 0,
		BONUS_2		= 1,
		SCORE_TITLE		= 2,
		TOTAL_TITILE		= 3,
		RESULT_TITLE		= 4,
		GET_MONEY		= 5,
		SNS_TEXT		= 6,
		MAX
	}
}
