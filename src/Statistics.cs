/// <summary>
/// Counters gathered during a mission, kept in one mutable instance.
/// </summary>
public class Statistics
{
    public class MissionStatistics
    {
        public int weakSpotHits;
    }

    public MissionStatistics missionStatistics = new MissionStatistics();
}
