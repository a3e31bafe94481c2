/*
 * Serialized settings shared by all consumables, read from XML attributes; each subclass builds
 * its matching runtime Consumable through Create.
 */
using UnityEngine;
using System.Xml.Serialization;

public abstract class ConsumableData : BaseData
{
    [XmlAttribute]
    public string id;
    [XmlAttribute]
    public string consumeSound = "";
    [XmlAttribute]
    public string hudIconTexturePath;

    public abstract Consumable Create();

    [XmlAttribute]
    public float cooldown = 1f;

    public virtual bool IsAvailbale()
    {
        return true;
    }

    public override void Check()
    {
        // Validation here covers only the HUD icon path.
        CheckResourcePath(hudIconTexturePath);
    }
}
