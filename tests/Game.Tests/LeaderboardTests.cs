/*
 * Checks the leaderboard's order and killer icons, how the best run kept on the server is
 * replaced, and that mute survives a relaunch. The leaderboard is read back from the printed
 * screen. The stats are read straight from the server's collection. Mute is checked against audio
 * lines captured by SceneKit.Heard.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The leaderboard, the run statistics kept on the server, and sound with mute (J19, J20, J21).</summary>
public class LeaderboardTests
{
    const string Rows = "LeaderboardPanel(Clone)/Content/";

    [Fact]
    public void TheLeaderboardListsThePlayersByContiguousRoomsWithTheirKillers()
    {
        using GameSession game = Run.DemoPlayer();
        string cato = Run.Api("POST", "players", "{\"subject\":\"seed-cato\",\"preferredUsername\":\"Cato\"}");
        Run.Api("POST", "player-stats", "{\"contiguousRooms\":5,\"cardsEarned\":3,\"player\":" + cato + ",\"killedBy\":1}");
        game.Do("click MainMenuPanel(Clone)/OnClickEnterLeaderboard");

        // Each matched line yields a row path, a field name and a text. Grouping by the path,
        // where a "#n" suffix tells cloned rows apart, gives one string per row with its fields in
        // screen order.
        string[] rows = Regex.Matches(game.Look(), "^" + Regex.Escape(Rows) + @"(LeaderboardElement\(Clone\)(?:#\d+)?)/(Rank|PlayerName|Rooms|Cards) \[Text\] ?(.*?)\r?$", RegexOptions.Multiline)
            .GroupBy(m => m.Groups[1].Value, m => m.Groups[2].Value + "=" + m.Groups[3].Value)
            .Select(row => string.Join(" ", row)).ToArray();
        // Rows are ordered by contiguous rooms, highest first (7, 5, 4, 2), so Cato's 5 puts him
        // second.
        Assert.Equal(new[]
        {
            "Rank=1 PlayerName=Ayla Cards=5 Rooms=7",
            "Rank=2 PlayerName=Cato Cards=3 Rooms=5",
            "Rank=3 PlayerName=Borin Cards=2 Rooms=4",
            "Rank=4 PlayerName=demo Cards=1 Rooms=2",
        }, rows);
        Transform content = GameObject.FindGameObjectWithTag("MainCanvas").transform.Find(Rows.TrimEnd('/'));
        Sprite[] killers = content.Cast<Transform>().Select(row => row.Find("KilledBy").GetComponent<Image>().sprite).ToArray();
        // The first three rows carry a killer sprite, and the demo player's row shows the blank
        // sprite.
        Assert.All(killers.Take(3), killer => Assert.NotEqual(Ui.BlankSprite, killer));
        Assert.Equal(Ui.BlankSprite, killers[3]);
    }

    [Fact]
    public void OnlyABetterRunReplacesTheStoredBestWithItsKiller()
    {
        using GameSession game = new GameSession();
        game.Do("click LoginPanel(Clone)/Login");
        string playerId = PlayerStats.Instance.getPlayer().id;
        Monster[] monsters = game.Servers.Collection("monsters").Select(m => JsonConvert.DeserializeObject<Monster>(m.ToString())).ToArray();
        JObject Stored() => game.Servers.Collection("player-stats").OfType<JObject>().Single(s => (string)s["player"]["id"] == playerId);

        // The runs are 3 rooms, then 1, then 3 again with another killer. Only the first run sets
        // the record, so after each step it still holds 3 rooms and monsters[1]. A later run that
        // only equals the best does not replace it.
        foreach ((int rooms, Monster killer) in new[] { (3, monsters[1]), (1, monsters[2]), (3, monsters[0]) })
        {
            GameData.instance.resetDungeon(true);
            PlayerStats.Instance.GameOver.RoomsCompleted = rooms;
            PlayerStats.Instance.GameOver.killedByMonster = killer;
            PlayerStats.Instance.updatePlayerStats();
            game.Do("wait 1");
            Assert.Equal(3, (int)Stored()["contiguousRooms"]);
            Assert.Equal(monsters[1].id, (string)Stored()["killedBy"]["id"]);
        }
    }

    [Fact]
    public void MuteSilencesTheSoundAndIsKeptAfterARestart()
    {
        using GameSession game = Run.DemoPlayer();
        game.Do("click MainMenuPanel(Clone)/MuteSound");
        Assert.Contains("[audio] Effects plays once buttonClick (muted)", SceneKit.Heard(() => game.Do("click MainMenuPanel(Clone)/OnClickEnterLeaderboard")));
        // The relaunch reuses the session's data folder, so the muted setting is read back and the
        // music starts muted.
        Assert.Contains("[audio] Music plays looping bgMusic (muted)", SceneKit.Heard(game.Relaunch));
        game.Do("click MainMenuPanel(Clone)/MuteSound");
        // The newline right after bgMusic shows that the line ends without the muted mark.
        Assert.Contains("[audio] Music plays looping bgMusic\n", SceneKit.Heard(game.Relaunch));
    }
}
