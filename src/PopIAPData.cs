/*
 * Plain data for one purchasable item: SKU, display text, price, granted power-up and counts.
 */
using UnityEngine;

public class PopIAPData
{
    public string sku;
    public string name;
    public string iconName;
    public string description;
    public string description2;
    public string price;
    public StateManager.PowerUp type;
    public int count;
    public int wandCount;
    public bool isConsumable;
}
