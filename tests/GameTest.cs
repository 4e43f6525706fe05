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
        for (int leg = 0; leg < 20 && Vector3.Distance(PlayerScript.Mt.position, point) > 0.6f; leg++)
        {
            Vector3 from = PlayerScript.Mt.position;
            Vector3 to = Vector3.Distance(from, point) > 10 ? from + (point - from).normalized * 10 : point;
            Assert.Equal("", Run(FormattableString.Invariant($"tap {to.x} {to.z}")));
            Run(FormattableString.Invariant($"wait {Vector3.Distance(from, to) / 3.5f + 0.3f}"));
            if (Vector3.Distance(from, PlayerScript.Mt.position) < 0.1f) break;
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
            foreach (var step in route[i]) Use(step, step == "Next" ? 3.2f : 1.6f);
        if (level == 5) Run("call UIMenuManager.DisableTutorial");
        Assert.Equal(level, GameManager.Instance.currentLevel);
    }

    /// <summary>Title screen, then story mode with its first dialog closed.</summary>
    protected void StartStory() => Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonPlayPressed", "wait 3.1", "call UIDialogManager.ButtonCloseDialog");
}
