// Stand-in for the game's server (not the server): it answers the time, this machine's UTC clock
// unless its caller sets another, or nothing while it is set unreachable.
using System;

public static class GameServer
{
    public static bool reachable = true;
    public static DateTime? utcNow;

    public static bool TryGetTime(out DateTime time)
    {
        time = utcNow ?? DateTime.UtcNow;
        return reachable;
    }
}
