/*
 * Plain data record: a required value plus the money, coin and item it adds.
 */
using LitJson;


public class PresentParam
{
	public int reqVal;
	public int addMoney;
	public int addCoin;
	public int addCategory;
	public int addItemID;
}
