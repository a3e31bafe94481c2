using System.Linq;

/// <summary>
/// The shop's items: a costume under its id, a consumable under its id.
/// </summary>
public class ShopData
{
    /// <summary>
    /// The costume that the stats upgrade level hands out, or null.
    /// </summary>
    public CostumeShopItem GetCostumeShopItemBySuitUnlockLevel(int level)
    {
        var costume = Singleton.data.costumes.Values.FirstOrDefault(c => c.suitUnlockLevel == level);
        return costume != null ? new CostumeShopItem { name = costume.id } : null;
    }

    public ShopItem GetShopItem(string name)
    {
        if (Singleton.data.costumes.ContainsKey(name))
            return new CostumeShopItem { name = name };
        if (Singleton.data.consumables.ContainsKey(name))
            return new CommonShopItem { name = name };
        return null;
    }
}
