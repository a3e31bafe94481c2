using System;

/// <summary>
/// The game's events. Each is a delegate field that is never null, so any class may raise it.
/// </summary>
public class Events
{
    /// <summary>(entityId, node)</summary>
    public Action<string, UpgradeTreeData.NodeData> onUpgradeCompleted = delegate { };
    public Action<Player, Consumable> onConsumed = delegate { };
}
