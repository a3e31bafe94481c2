using UnityEngine;

/// <summary>
/// The start: the component of the boot scene's object. Its Awake creates the game's services and
/// loads the data; it lives for the whole run.
/// </summary>
public class Singleton : MonoBehaviour
{
    public static Data data;
    public static PlayerInfo playerInfo;
    public static Events events;
    public static Statistics statistics;
    public static ShopData shopData;
    public static CloudStorage cloudStorage;
    public static NUI nui;

    static Singleton _instance;

    public static bool Exists()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        events = new Events();
        playerInfo = PlayerInfo.Load();
        statistics = new Statistics();
        shopData = new ShopData();
        cloudStorage = new CloudStorage();
        nui = new NUI { hud = gameObject.AddComponent<HUD>() };
        Util.SyncServerTime();

        data = gameObject.AddComponent<Data>();
        data.Init(events);
        data.PostInit();
        Debug.Log("Boot: " + data.missions.Count + " missions, " + data.weapons.Count + " weapons, " + data.consumables.Count + " consumables loaded");

        GQuestWrapper.Init();
        cloudStorage.Load();
    }

    void Update()
    {
        SnapshotWrapper.Instance.CheckScreenShot();
    }
}
