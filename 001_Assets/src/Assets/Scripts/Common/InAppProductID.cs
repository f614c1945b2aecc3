/// <summary>
/// 課金アイテムの割り振りID.
/// </summary>
public static class InAppProductID
{
	/// <summary>
	/// Product name strings, looked up by the integer value of an EProductID.
	/// </summary>
	public static string[] s_m_aProductID = new string[]{ "App04_Stg3" , "App04_Stg4" };

	public static string GetProductName( EProductID productID )
	{
		// An id at or past EProductID.MAX gives an empty string instead of indexing the array.
		if( productID >= EProductID.MAX ) {
			return string.Empty;
		}

		return s_m_aProductID[ (int)productID ];
	}
}
