/*
 * Active abilities report a fixed count of 1 and ignore writes, so Consume never depletes them.
 */
using UnityEngine;

public abstract class ActiveAbility : Consumable
{
    public ActiveAbility(ConsumableData data) : base(data)
    {
    }

    public override int count
    {
        get { return 1; }
        set { }
    }
}
