/// <summary>
/// Numbers four labels from 0 to 3; MAX, at 4, equals their count.
/// </summary>
public static class titleMessage
{
	public enum ELabels
	{
		PUSH_START = 0,
		OFFICIAL_SITE = 1,
		ONLINE_STORE = 2,
		STAFF = 3,
		MAX = 4,
	};
};
