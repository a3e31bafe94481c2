using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One upgrade tree: the nodes of the upgrade sheets that share a treeId. An entity (the player, a
/// weapon, a costume) completes nodes of its tree; the save keeps which.
/// </summary>
public class UpgradeTreeData
{
    public enum UpgradeType
    {
        None,
        StatsHealth,
        StatsScan,
        StatsTapToFire,
        BreakThrough,
    }

    public class NodeData : BaseData
    {
        public string id;
        public string treeId;
        public UpgradeType type;

        public UpgradeType GetUpgradeType()
        {
            return type;
        }
    }

    /// <summary>
    /// What one stats node adds to the player; the save's summary node holds the completed ones summed.
    /// </summary>
    public class StatNodeData : NodeData
    {
        public float playerHealth;
        public float scanCooldown;
        public float scanAccuracyModifier;
        public float scanTimeSpeed;
        public float scanDamageModifier;
        public float scanWeakSpotDamageModifier;
        public float scanDuration;
        public float scanModifierDuration;
        public float pointShootingCooldown;
        public float pointShootingDamageModifier;
        public int pointShootingTaps;
        public float pointShootingDuration;
        public int suitUnlock;
    }

    public class WeaponNodeData : NodeData
    {
        public float damage;
    }

    public class CostumeNodeData : NodeData
    {
        public float defenseFieldHP;
    }

    public string id;
    readonly List<NodeData> _nodes = new List<NodeData>();

    public UpgradeTreeData(string id)
    {
        this.id = id;
    }

    public void AddNode(NodeData node)
    {
        _nodes.Add(node);
    }

    /// <summary>
    /// Orders the nodes naturally by id once all are added.
    /// </summary>
    public void Build()
    {
        var ordered = _nodes.OrderBy(n => n.id, new Util.NaturalComparer()).ToList();
        _nodes.Clear();
        _nodes.AddRange(ordered);
    }

    public IEnumerable<NodeData> GetAllNodes()
    {
        return _nodes;
    }

    public int GetNodesCountOfType(UpgradeType type)
    {
        return _nodes.Count(n => n.GetUpgradeType() == type);
    }

    public int GetCompletedNodesCountOfType(UpgradeType type, string entityId)
    {
        return _nodes.Count(n => n.GetUpgradeType() == type && Singleton.playerInfo.upgrades.IsCompleted(entityId, n.id));
    }

    /// <summary>
    /// The nodes of a tree that the entity completed; none when there is no such tree.
    /// </summary>
    public static IEnumerable<T> GetCompletedNodes<T>(string treeId, string entityId) where T : NodeData
    {
        UpgradeTreeData tree;
        if (!Singleton.data.upgradeTrees.TryGetValue(treeId, out tree))
            return Enumerable.Empty<T>();
        return tree._nodes.OfType<T>().Where(n => Singleton.playerInfo.upgrades.IsCompleted(entityId, n.id));
    }
}
