/// <summary>
/// Rows of the game's sheets and XML files that the scripts load and keep.
/// </summary>
public class MissionData : BaseData
{
    /// <summary>
    /// Key of the completed counts in the save and of IsMissionCompleted.
    /// </summary>
    public string id;
    public string missionClass;
    public int tier;
}

public class LevelData : BaseData
{
    public int nextLevelXP;
}

public class CustomModifierData : BaseData
{
    public string modifierName;
    public string weaponName;
}

public enum AchievementType
{
    /// <summary>
    /// Invalid is the value 0, which an unset AchievementType holds.
    /// </summary>
    Invalid,
    KillEnemies,
}

public class ConsumablesData
{
    public ConsumableData[] consumables;
}

/// <summary>
/// Rows with no fields of their own beyond what BaseData gives.
/// </summary>
public class ColorData : BaseData { }
public class IntensityData : BaseData { }
public class EnemyOption : BaseData { }
public class MissionOption : BaseData { }
public class WaveData : BaseData { }
public class BoxData : BaseData { }
public class ShopPackData : BaseData { }
public class LoadingTipData : BaseData { }
public class CoverTierData : BaseData { }
public class DLCPackData : BaseData { }
public class CVAPlacementData : BaseData { }
public class BreakthroughChancesText : BaseData { }
/// <summary>
/// Plain classes that hold nothing.
/// </summary>
public class CommonData { }
public class MGMCodes { }
