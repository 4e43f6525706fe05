using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh in the example's host and types its commands.</summary>
public abstract class GameTest
{
    protected readonly Host host = new Host(seed: 7);

    protected string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines) host.Execute(line, output);
        return output.ToString();
    }

    protected static bool Active(string name) => Engine.All.First(o => o.name == name).activeInHierarchy;

    protected static GameObject Find(string name) => Engine.All.First(o => o.name == name && o.activeInHierarchy);

    /// <summary>Walks there in legs of at most 10 units, each tapped on screen.</summary>
    protected void WalkTo(Vector3 point)
    {
        for (int leg = 0; leg < 20 && Vector3.Distance(PlayerScript.playerTransform.position, point) > 0.6f; leg++)
        {
            Vector3 from = PlayerScript.playerTransform.position;
            Vector3 to = Vector3.Distance(from, point) > 10 ? from + (point - from).normalized * 10 : point;
            Assert.Equal("", Run(FormattableString.Invariant($"tap {to.x} {to.z}")));
            Run(FormattableString.Invariant($"wait {Vector3.Distance(from, to) / 3.5f + 0.3f}"));
            if (Vector3.Distance(from, PlayerScript.playerTransform.position) < 0.1f) break;
        }
        Run("wait 0.3");
    }

    protected void WalkTo(string name) => WalkTo(Find(name).transform.position);

    /// <summary>Walks to the named prop and presses the action button.</summary>
    protected void Use(string name, float wait = 1.6f)
    {
        WalkTo(name);
        Run("call PlayerScript.ButtonAction", FormattableString.Invariant($"wait {wait}"));
    }

    /// <summary>Story mode, then the real route through the doors to the given level.</summary>
    protected void Travel(int level)
    {
        StartStory();
        Use("0");
        string[][] route = { new[] { "Next" }, new[] { "Next" }, new[] { "Search (1)", "Search (2)", "Next" }, new[] { "Next" }, new[] { "Next" } };
        for (int i = 0; i < level; i++)
            foreach (var step in route[i]) Use(step, step != "Next" ? 1.6f : i == 0 ? 7.2f : 3.2f);
        if (level == 5) Run("call UIMenuManager.DisableTutorial");
        Assert.Equal(level, GameManager.Instance.currentLevel);
    }

    /// <summary>The boss room with its five candles lit, and the boss come out.</summary>
    protected void LightTheCandles()
    {
        Travel(5);
        Use("2");
        foreach (var candle in Engine.All.Where(o => o.name == "Candle" && o.activeInHierarchy).ToList())
        {
            WalkTo(candle.transform.position);
            Run("call PlayerScript.ButtonAction", "wait 1.6");
        }
    }

    /// <summary>Flashes whenever the boss shows within the flash's reach, until it is dead or the time is up.</summary>
    protected void FlashTheBoss(int hits, float seconds = 90)
    {
        int health = Boss.myEnemy.health;
        for (float t = 0; t < seconds && Boss.myEnemy.health > 0 && hits > 0; t += 0.5f)
        {
            if (Active("UIDialog")) Run("call UIDialogManager.ButtonCloseDialog");
            if (Visible(Boss.gameObject) && Vector3.Distance(Boss.transform.position, PlayerScript.playerTransform.position) < 11) Run("call PlayerScript.ButtonAttack", "wait 0.4", "call PlayerScript.SetLastPosHitPoint");
            if (Boss.myEnemy.health < health) { hits--; health = Boss.myEnemy.health; Run("call PocongScript.SoundHitTaken"); }
            Run("wait 0.5");
        }
    }

    /// <summary>The boss killed and gone, and the player at the auto prop that its death switches on.</summary>
    protected void KillThePocong()
    {
        LightTheCandles();
        FlashTheBoss(5);
        Run("call PocongScript.DissapearWhenDie", "call UIDialogManager.ButtonCloseDialog");
        WalkTo("TriggerAuto (9)");
    }

    protected static PocongScript Boss => PocongScript.instance;
    protected static bool Visible(GameObject enemy) => enemy.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().enabled;

    /// <summary>Rooms before the given one finished, chapter 1 and the intro seen, and the room started.</summary>
    protected void PlayRoom(int room, bool fromStartUp = true)
    {
        PlayerPrefs.SetInt("CHP1Done", 1);
        PlayerPrefs.SetInt("DialogEscapeRoom", 1);
        for (int i = 1; i < room; i++) PlayerPrefs.SetFloat("BestTimer" + i, 60);
        Run(fromStartUp ? "wait 5.5" : "", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonEpisodeEscapeRoom",
            "call UIMenuManager.ButtonPlayMiniGames" + (room > 1 ? room.ToString() : ""), "wait 0.1");
    }

    /// <summary>Each stage before the given one taken as cleared: its next-room panel, then the panel's button.</summary>
    protected void GoToStage(int stage)
    {
        while (MiniGamesManager.instance.currentStage < stage)
        {
            UIMenuManager.Instance.UINextMiniGame.SetActive(true);
            Run("call GameManager.NextStageMiniGames", "wait 1.1");
        }
    }

    /// <summary>Title screen, then story mode with its first dialog closed.</summary>
    protected void StartStory() => Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonPlayPressed", "wait 3.1", "call UIDialogManager.ButtonCloseDialog");
}
