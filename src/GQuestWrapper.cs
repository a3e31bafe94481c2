/*
 * Forwards gameplay events to the PlayGameServices plugin and turns completed quests into rewards
 * and popups. QuestEventOccured maps internal event names to the service's event ids. It either
 * sends each increment at once or, when backlog mode is on, sums increments per event id for
 * ProcessBackLog to send later. OnQuestCompleted, subscribed in Init, grants the currency listed
 * in a quest's reward data, confirms the reward and refreshes the quest count. It shows a popup
 * right away if a home screen is active and otherwise queues the text for ProcessBackLog. Every
 * public method except OnQuestCompleted and OnQuestAccepted returns early when IsBuildAmazon
 * reports true.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenmetor;
using Zenmetor.Localization;

public class GQuestWrapper
{
    /// <summary>
    /// Every member reads and writes state through this singleton, not through this, so a call on
    /// any instance acts on the shared one.
    /// </summary>
    static private GQuestWrapper mInstance;

    public enum enRewardType
    { 
        NONE = 0,
        HC,
        SC,
        RP,
        ITEM
    }
    
    private Dictionary<string, string> GameEventDict;
    private Dictionary<string, int> BackLog;

    private bool UseBackLog;
    public bool UpdateQuestTime;

    private int charExplCount;
    /// <summary>
    /// Setting the count to zero or below also clears BarrelHasExploded.
    /// </summary>
    public int CharacterExplosionCount
    {
        get { return mInstance.charExplCount; }
        set 
        {
            mInstance.charExplCount = value;
            if (mInstance.charExplCount <= 0)
                mInstance.BarrelHasExploded = false;
        }
    }
    
    public bool BarrelHasExploded;
    public bool PointShootingActive;
    public bool WeaponUpgrade;
    public bool HasBeenUpgraded;

    private int currentQuestCount;
    public bool RefreshQuestBadges;

    public string QuestToAward;

    private List<string> popupBacklog;

    /// <summary>
    /// Creating the instance on demand through Init() leaves backlog mode off. Init(true) has to
    /// run first for increments to be buffered.
    /// </summary>
    public static GQuestWrapper Instance
    {
        get
        {
            if (mInstance == null)
            {
                Init();
            }
            return mInstance;
        }
    }

    public static void Init(bool useBLog = false)
    {
        if (mInstance == null)
        {
            // mInstance is assigned before InitMap because InitMap writes through mInstance.
            mInstance = new GQuestWrapper();
            mInstance.InitMap();
            mInstance.BarrelHasExploded = false;
            mInstance.charExplCount = 0;
            mInstance.PointShootingActive = false;
            mInstance.WeaponUpgrade = false;
            mInstance.HasBeenUpgraded = false;
            mInstance.RefreshQuestBadges = false;

            // The count is refreshed once and then the stored value is set to -1. Unless the
            // service reports -1, the next UpdateQuestCount therefore sees a change and sets
            // RefreshQuestBadges.
            mInstance.UpdateQuestCount();
            mInstance.currentQuestCount = -1;
            mInstance.UpdateQuestTime = false;

            mInstance.QuestToAward = string.Empty;
            mInstance.UseBackLog = useBLog;
            
            mInstance.popupBacklog = new List<string>();

            // The plugin callbacks are subscribed only outside IsBuildAmazon builds, and pending
            // rewards are queried right away.
            if (!AJavaTools.Properties.IsBuildAmazon())
            {
                Zenmetor.Plugins.ASocial.PlayGameServices.onQuestCompletedHandler += mInstance.OnQuestCompleted;
                Zenmetor.Plugins.ASocial.PlayGameServices.onQuestRewardClaimedHandler += mInstance.OnQuestRewardClaimed;
                Zenmetor.Plugins.ASocial.PlayGameServices.onQuestRewardPreviouslyClaimedHandler += mInstance.OnQuestRewardPreviouslyClaimed;

                mInstance.QueryUnclaimedQuests();
            }
        }
    }
    private void InitMap()
    {
        mInstance.BackLog = new Dictionary<string, int>();
        mInstance.GameEventDict = new Dictionary<string, string>();
        mInstance.GameEventDict.Add("enemy_surrender", "event_human_enemies_surrendered");
        mInstance.GameEventDict.Add("robot_killed", "event_robots_destroyed");
        mInstance.GameEventDict.Add("barrel_kill", "event_enemies_killed_with_barrels");
        mInstance.GameEventDict.Add("focus_kill", "event_enemies_defeated_with_focus_mode");
        mInstance.GameEventDict.Add("weapon_full_upgrade", "event_fully_upgraded_a_weapon");
        // The value "empty" marks events that are recognised but have no service event of their
        // own. "enemy_killed" can still count toward focus kills.
        mInstance.GameEventDict.Add("enemy_killed", "empty");
        mInstance.GameEventDict.Add("boss_killed", "empty");
    }
    /// <summary>
    /// Unknown event names are ignored. inc defaults to 0, so callers must pass the amount to
    /// count.
    /// </summary>
    public void QuestEventOccured(string internalEvent, int inc = 0)
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        if (mInstance.GameEventDict.ContainsKey(internalEvent))
        {
            // Of the mapped names, only "enemy_killed" contains both words. For example,
            // "enemy_killed" with inc 1 while PointShootingActive adds 1 to the focus-mode event
            // and nothing else, because its own mapping is "empty".
            if (internalEvent.Contains("killed") && internalEvent.Contains("enemy"))
            {
                if (mInstance.PointShootingActive)
                {
                    if (!mInstance.UseBackLog)
                    {
                        Zenmetor.Plugins.ASocial.PlayGameServices.UpdateEvent(mInstance.GameEventDict["focus_kill"], inc);
                    }
                    else
                    {
                        if (mInstance.BackLog.ContainsKey(mInstance.GameEventDict["focus_kill"]))
                            mInstance.BackLog[mInstance.GameEventDict["focus_kill"]] += inc;
                        else mInstance.BackLog.Add(mInstance.GameEventDict["focus_kill"], inc);
                    }
                }
            }
            if (mInstance.GameEventDict[internalEvent] != "empty")
            {
                if (!mInstance.UseBackLog)
                {
                    Zenmetor.Plugins.ASocial.PlayGameServices.UpdateEvent(mInstance.GameEventDict[internalEvent], inc);
                }
                else
                {
                    if (mInstance.BackLog.ContainsKey(mInstance.GameEventDict[internalEvent]))
                        mInstance.BackLog[mInstance.GameEventDict[internalEvent]] += inc;
                    else mInstance.BackLog.Add(mInstance.GameEventDict[internalEvent], inc);
                }
            }
        }
    }

    /// <summary>
    /// The summed counters are sent one call per event id. After that, one reward popup opens per
    /// queued message. Both collections are cleared so nothing is sent or shown twice.
    /// </summary>
    public void ProcessBackLog()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        if (mInstance.BackLog.Count != 0)
        {
            Debug.Log("KRV --> processing backlog");
            foreach (var item in mInstance.BackLog)
            {
                Zenmetor.Plugins.ASocial.PlayGameServices.UpdateEvent(item.Key, item.Value);
                Debug.Log("KRV --> processing backlog --> Key: " + item.Key);
                Debug.Log("KRV --> processing backlog --> Value: " + item.Value);
            }

            mInstance.BackLog.Clear();
        }

        if (mInstance.popupBacklog.Count != 0)
        {
            foreach (var item in mInstance.popupBacklog)
            {
                InfoPopup rewardPopup = InfoPopup.Open();
                rewardPopup.name = "QuestRewardPopup";

                rewardPopup.Init("Quest Complete", item);
                rewardPopup.AddButton(Strings.GetString("Ok"));
            }
            mInstance.popupBacklog.Clear();
        }
    }

    public string GetQuestTime()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return string.Empty;
        return Zenmetor.Plugins.ASocial.PlayGameServices.GetQuestTimeRemaining();
    }

    public void ShowQuestUI()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;
        Zenmetor.Plugins.ASocial.PlayGameServices.ShowAcceptQuestUI();
    }
    public void ShowQuestList()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;
        Zenmetor.Plugins.ASocial.PlayGameServices.ShowQuestList();
    }

    public void QueryUnclaimedQuests()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;
        Zenmetor.Plugins.ASocial.PlayGameServices.QueryUnclaimedQuestRewards();
    }

    public int GetQuestCount()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return -1;

        return Zenmetor.Plugins.ASocial.PlayGameServices.GetQuestCount;
    }

    /// <summary>
    /// The stored count is compared with the service's count. For example, a stored 3 against a
    /// reported 4 sets RefreshQuestBadges, and 4 is then stored. An equal count clears the flag.
    /// </summary>
    public void UpdateQuestCount()
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        Debug.Log("KRV --> Updating quest count");
        Zenmetor.Plugins.ASocial.PlayGameServices.QueryOpenQuests();
        if (mInstance.currentQuestCount != mInstance.GetQuestCount())
            mInstance.RefreshQuestBadges = true;
        else mInstance.RefreshQuestBadges = false;

        mInstance.currentQuestCount = mInstance.GetQuestCount();        
    }

    /// <summary>
    /// QuestToAward is passed as the source of each grant. ITEM looks the shop item up by itemName,
    /// and NONE only logs.
    /// </summary>
    public void AwardQuest(enRewardType rType, int amount, string itemName = "")
    {
        if (AJavaTools.Properties.IsBuildAmazon())
            return;

        if (rType == enRewardType.HC)
        {
            Singleton.playerInfo.stats.EarnMoney("hard", amount, "Quests", mInstance.QuestToAward, "quest");
        }
        else if (rType == enRewardType.SC)
        {
            Singleton.playerInfo.stats.EarnMoney("soft", amount, "Quests", mInstance.QuestToAward, "quest");
        }
        else if (rType == enRewardType.RP)
        {
            Singleton.playerInfo.stats.EarnRP(amount, "Quests", mInstance.QuestToAward);
        }
        else if (rType == enRewardType.ITEM)
        {
            CommonShopItem item = Singleton.shopData.GetShopItem(itemName) as CommonShopItem;
            item.Give();
        }
        else
        {
            Debug.Log("KRV --> INVALID REWARD TYPE!!!!!!!!");
            return;
        }
    }



    /// <summary>
    /// Builds the popup text while granting each reward. The keys "hc", "sc" and "gc" map to hard
    /// currency, soft currency and RP, so "hc" with "50" adds a line for 50 credits and grants 50.
    /// Values are read with int.Parse, which throws on non-numeric text. Keys that are not
    /// recognised and null values are skipped.
    /// </summary>
    public void OnQuestCompleted(object sender, Zenmetor.Plugins.ASocial.QuestEventArgs reward)
    {
        string rewardString = "\"" + reward.GetQuestName() + "\" " + Strings.GetString("COMPLETE") + "!\n\n" +
            Strings.GetString("Get reward") + ":\n\n";
        foreach (KeyValuePair<string, string> pair in reward.GetRewardData())
        {
            if (pair.Key == "hc" && pair.Value != null)
            {
                rewardString += pair.Value + " Zenmetor " + Strings.GetString("Credits_Android") + "!\n";
                mInstance.AwardQuest(enRewardType.HC, int.Parse(pair.Value));
                
            }
            else if (pair.Key == "sc" && pair.Value != null)
            {
                rewardString += pair.Value + " " + Strings.GetString("SC") + "!\n";
                mInstance.AwardQuest(enRewardType.SC, int.Parse(pair.Value));
            }
            else if (pair.Key == "gc" && pair.Value != null)
            {
                rewardString += pair.Value + " " + Strings.GetString("RP") + "!\n";
                mInstance.AwardQuest(enRewardType.RP, int.Parse(pair.Value));
            }
        }
        // The reward is confirmed to the service only after every grant above has run.
        reward.Confirm();

        mInstance.UpdateQuestCount();
        // Outside the home screen, the message is queued and shown by ProcessBackLog.
        if (Singleton.nui.windowManager.FindActiveWindowOfType<BaseHomeScreen>() != null)
        {
            InfoPopup rewardPopup = InfoPopup.Open();
            rewardPopup.name = "QuestRewardPopup";

            rewardPopup.Init("Quest Complete", rewardString);
            rewardPopup.AddButton(Strings.GetString("Ok"));
        }
        else popupBacklog.Add(rewardString);
    }

    public void OnQuestRewardClaimed(object sender, System.EventArgs e)
    {
    }

    public void OnQuestRewardPreviouslyClaimed(object sender, System.EventArgs e)
    {
    }

    public void OnQuestAccepted(object sender, System.EventArgs e)
    {
        InfoPopup qAccpetedPopup = InfoPopup.Open();
        qAccpetedPopup.name = "QuestAcceptedPopup";

        qAccpetedPopup.Init("Quest Accepted!", "<QUEST NAME PLACEHOLDER>");
        qAccpetedPopup.AddButton(Strings.GetString("Ok"));
    }
}
