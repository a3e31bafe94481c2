/*
 * Defense field ability, offered only when the equipped costume enables the defense field and not
 * hostile response. Its cooldown, and the field's duration and hit points, come from costume data
 * rather than the XML, and it can fire only while the player is in cover. Upgrades are ignored and
 * it is hidden from the active pause display.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlType("defenseField")]
public class DefenseFieldAbilityData : ConsumableData
{
    public override bool IsAvailbale()
    {
        // Without the singleton there is no costume to check, so the ability is reported
        // unavailable.
        if (Singleton.Exists())
        {
            var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
            return costumedata.defenseField && !costumedata.hostileResponse;
        }
        else
        {
            return false;
        }
    }

    public override Consumable Create()
    {
        return new DefenseFieldAbility(this);
    }
}

public class DefenseFieldAbility : ActiveAbility
{
    private DefenseFieldAbilityData _data;

    public DefenseFieldAbility(DefenseFieldAbilityData data)
        : base(data)
    {
        _data = data;
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();
        if (costumedata.defenseField)
        {
            _cooldown = costumedata.defenseFieldCooldown;
            // Backdated again because the base constructor used the XML cooldown; this keeps the
            // ability ready on creation.
            _lastConsumeTime = Time.time - _cooldown;
        }
        else
        {
            // With a zero cooldown the recharge time left is always 0 and progress is 1.
            _cooldown = 0;
        }
    }

    public override bool IsShownInActivePause()
    {
        return false;
    }

    public override bool IsReadyToConsume()
    {
        // Outside a scene the cover check is skipped and only the base cooldown and count checks
        // apply.
        if (Scene.Exists() && !Scene.Player.IsInCoverAny())
        {
            return false;
        }
        return base.IsReadyToConsume();
    }

    public override void ApplyUpgrade(UpgradeTreeData.StatNodeData upgrade)
    {
    }

    protected override void OnConsume()
    {
        var costumedata = Singleton.playerInfo.costumes.GetEquippedCostumeData();

        Debug.Log("DefenseFieldAbility.OnConsume(" + costumedata.defenseFieldDuration + ", " + costumedata.defenseFieldHP + ")");

        // Costume data is read at use time, so a costume change after construction alters duration
        // and HP but not the cooldown.
        Scene.Player.ActivateDefenseField(costumedata.defenseFieldDuration, costumedata.defenseFieldHP);
    }
}
