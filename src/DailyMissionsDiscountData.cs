/*
 * Groups discount rows under one item id: the constructor sets the id, and AddDiscount appends
 * each row in the order it is given.
 */
using System.Collections.Generic;

/// <summary>
/// Every row of Weapons_DailyDiscounts for one item.
/// </summary>
public class DailyMissionsDiscountData
{
    public class DiscountData : BaseData
    {
        public string itemId;
    }

    public string itemId;
    public List<DiscountData> discounts = new List<DiscountData>();

    public DailyMissionsDiscountData(string itemId)
    {
        this.itemId = itemId;
    }

    /// <summary>
    /// Duplicates are kept, and the row's own itemId goes unchecked.
    /// </summary>
    public void AddDiscount(DiscountData discount)
    {
        discounts.Add(discount);
    }
}
