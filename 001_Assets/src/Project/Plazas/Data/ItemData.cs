/*
 * Plain field holder for one item's id, category, rarity, sort key and new flag.
 */
using UnityEngine;

public class ItemData
{
    public int id;
    public EItemCategory category;
    public int rarity;
    public int sortID;
    public bool visibleNew;
}
