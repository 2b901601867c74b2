/// <summary>
/// How this build is distributed: its id on the studio's servers and which services it uses.
/// </summary>
public static class DistributionPolicy
{
    public static readonly int gameId = 7;
    public static readonly bool submitBalanceData = true;
    public static readonly bool checkForUpdates = true;
    public static readonly bool useInternalDRM = true;
}
