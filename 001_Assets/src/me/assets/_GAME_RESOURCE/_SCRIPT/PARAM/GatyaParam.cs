/*
 * Holds a gacha price, five rarity rates and a table ID. getGatyaRarityRate looks up a rate by
 * rarity index, and ParamGatyaItem pairs an item ID with a category.
 */
using LitJson;

public class ParamGatya
{
	public int price;
	public double gatyaRarity_1;
	public double gatyaRarity_2;
	public double gatyaRarity_3;
	public double gatyaRarity_4;
    public double gatyaRarity_5;
	public int gatyaTblID;
	

	/// <summary>
	/// The index is zero-based, so rarity 2 returns gatyaRarity_3 narrowed to float. Any value
	/// outside 0–4 returns 0.
	/// </summary>
	public float getGatyaRarityRate( int rarity )
	{
		switch( rarity ) {
		case 0: return (float)gatyaRarity_1;
		case 1: return (float)gatyaRarity_2;
		case 2: return (float)gatyaRarity_3;
		case 3: return (float)gatyaRarity_4;
        case 4: return (float)gatyaRarity_5;
        }
		return 0;
	}
}

public class ParamGatyaItem
{
	public int itemID;
	public int category;
}
