/// <summary>
/// Numbers two labels from zero; MAX, at 2, equals their count.
/// </summary>
public static class sampleMessage
{
	public enum ELabels
	{
		TEXT_00 = 0,
		TEXT_01 = 1,
		MAX = 2,
	};
};
