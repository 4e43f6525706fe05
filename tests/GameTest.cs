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

    /// <summary>Title screen, then story mode with its first dialog closed.</summary>
    protected void StartStory() => Run("wait 5.5", "call UIMenuManager.ButtonTitlePressed", "call UIMenuManager.ButtonPlayPressed", "wait 3.1", "call UIDialogManager.ButtonCloseDialog");
}
