/*
 * Revive consumable with only base behavior: its stored count and cooldown apply, it is hidden
 * from the active pause display, and consuming adds no effect beyond the shared sequence.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("revive")]
public class ReviveConsumableData : ConsumableData
{
    public override Consumable Create()
    {
        return new ReviveConsumable(this);
    }
}

public class ReviveConsumable : Consumable
{
    private ReviveConsumableData _data;

    public ReviveConsumable(ReviveConsumableData data)
        : base(data)
    {
        _data = data;
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }
}
