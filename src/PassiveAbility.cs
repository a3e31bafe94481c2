/*
 * Base for passive abilities, which are always hidden from the active pause display.
 */
using UnityEngine;

public abstract class PassiveAbility : Consumable
{
    public PassiveAbility(ConsumableData data) : base(data)
    {
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }
}
