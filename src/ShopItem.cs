/// <summary>
/// Shop items carry a name; costumes equip it, and consumables add one owned unit.
/// </summary>
public class ShopItem
{
    public string name;
}

public class CostumeShopItem : ShopItem
{
    public void Equip()
    {
        Singleton.playerInfo.costumes.Equip(name);
    }
}

/// <summary>
/// One of a consumable.
/// </summary>
public class CommonShopItem : ShopItem
{
    public void Give()
    {
        var consumables = Singleton.playerInfo.consumables;
        // An unowned consumable reads 0, so it becomes 1.
        consumables.SetConsumableCount(name, consumables.GetConsumableCount(name) + 1);
    }
}
