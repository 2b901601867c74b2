/*
 * Checks balance reporting, the version check, balance updates, licensing and the demo reminder
 * against the shared GameServer from Scene.Server. Each test adds GameConfig, VersionCheck and
 * BalanceEngine to one Services object. Server replies arrive across frames, so tests poll with
 * Scene.FramesUntil. It runs frames until a condition holds, or gives up after 3000 tries and
 * fails the assertion.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// Balance report, version check, balance update, licence and demo.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// The server is created once and shared, so expected values such as newestVersion, downloadUrl
    /// and balanceIndex are read from it instead of being written into the tests.
    /// </summary>
    private GameServer server = Scene.Server;
    private GameConfig config;
    private VersionCheck versionCheck;
    private BalanceEngine balance;

    public ServicesTests()
    {
        Scene.Reset();
        GameObject services = new GameObject("Services");
        config = services.AddComponent<GameConfig>();
        versionCheck = services.AddComponent<VersionCheck>();
        balance = services.AddComponent<BalanceEngine>();
    }

    [Fact]
    public void BalanceReportIsAcceptedByTheServer()
    {
        // Selecting NotApplicable adds nothing. The expected string lists Archer,Wall in one field
        // and Wall alone in the next, and formats the metric 0.5 as 0.50.
        BalanceEngine.PlayerCanAccess(BEComponent.Archer);
        BalanceEngine.PlayerHasSelected(BEComponent.Wall);
        BalanceEngine.PlayerHasSelected(BEComponent.NotApplicable);
        BalanceEngine.SetDataVersion(3);
        BalanceEngine.SetSuccessMetric(0.5);
        Assert.Equal("3|WhenOrcsAttack|Archer,Wall|Wall|Example Game|0.50", BalanceEngine.GetPSD());

        balance.NotifyServer();
        Scene.FramesUntil(() => server.log.Contains("balance record accepted from game 7: " + BalanceEngine.GetPSD()));
    }

    [Fact]
    public void NoReportWhenCheatedOrDeclined()
    {
        // A cheating player blocks the report with a log line, and with be off the second call
        // must not request any URL either.
        Player player = new GameObject("Player").AddComponent<Player>();
        player.Cheated = true;
        balance.NotifyServer();
        player.Cheated = false;
        config.SetPref("be", false);
        balance.NotifyServer();
        Assert.True(Scene.Logged("NOT reporting balance data 'cuz ya cheated."));
        Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Hitting URL"));
    }

    [Fact]
    public void VersionCheckTakesTheServersAnswer()
    {
        // With be off, the check is still expected to fetch the newest version and store a GIID of
        // at least 1000 under the GIID preference.
        versionCheck.doCheck = true;
        config.SetPref("be", false);
        Scene.FramesUntil(() => versionCheck.newestVersion != "");
        Assert.Equal(server.newestVersion, versionCheck.newestVersion);
        Assert.Equal(server.downloadUrl, versionCheck.downloadUrl);
        Assert.True(InputHelper.ParseInt(versionCheck.giid) >= 1000);
        Assert.Equal(versionCheck.giid, config.GetPrefAsString("GIID", "0"));
    }

    [Fact]
    public void BalanceUpdateIsKeptOnlyWhenItsChecksumMatches()
    {
        config.SetPref("GIID", "77");
        versionCheck.doCheck = true;
        config.SetPref("cu", false);
        // With GIID preset to 77 and cu off, the check is expected to store the server's balance
        // index under bi and its data under bd.
        Scene.FramesUntil(() => config.GetPref("bi", -1) == server.balanceIndex);
        Assert.Equal(server.balanceData, config.GetPrefAsString("bd", ""));

        config.SetPref("bi", -1);
        IEnumerator update = versionCheck.GetUpdatedBalanceData();
        // The coroutine is stepped by hand: the first MoveNext yields the WWW request, and the
        // second runs the code after it. Changing GIID to 78 in between makes the checksum fail,
        // so bi stays at -1.
        update.MoveNext();
        config.SetPref("GIID", "78");
        Scene.FramesUntil(() => ((WWW)update.Current).isDone);
        update.MoveNext();
        Assert.Equal(-1, config.GetPref("bi", -1));
    }

    [Fact]
    public void LicenceIsRefusedAndTheDemoRunsOn()
    {
        // The server refuses every licence, and stored LK and CS preferences alone do not count as
        // properly licensed.
        versionCheck.SubmitLicense("player@example.com");
        Scene.FramesUntil(() => versionCheck.GetLicensingResponse() != null);
        Assert.False(versionCheck.GetLicensingResponse().isOk);
        Assert.Equal("This server cannot validate licences.", versionCheck.GetLicensingResponse().msg);

        config.SetPref("LK", "player@example.com");
        config.SetPref("CS", "0123456789abcdef0123456789abcdef");
        Assert.False(versionCheck.IsProperlyLicensed());
        // With PT at 600 the remaining demo time is 3000 seconds, which the reminder shows as
        // 50:00.
        config.SetPref("PT", 600);
        Assert.Equal(3000, versionCheck.RemainingDemoTime());
        Assert.Equal("http://www.gamestudio.example/games/buy/7", versionCheck.buyUrl);

        GameObject gui = new GameObject("GUI");
        gui.AddComponent<GUIComponentManager>();
        ReminderGUI reminder = gui.AddComponent<ReminderGUI>();
        reminder.layoutInfo.xSize = 200;
        reminder.layoutInfo.ySize = 60;
        Host.RunFrame();
        Assert.Contains(GUI.drawn, c => c.control == "Label" && c.text == "Demo time left: 50:00");
        // The click at (20,60) falls inside the reminder laid out at (10,10,200,60) and opens the
        // buy URL.
        Host.Click(new Vector2(20, 60));
        Host.RunFrame();
        Assert.True(Scene.Logged("Application.OpenURL " + versionCheck.buyUrl));
    }
}
