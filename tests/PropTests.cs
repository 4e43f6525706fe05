/*
 * Checks props in story mode: the action button shown when entering a prop's area, pick-ups
 * filling inventory slots, battery refills, searches, locked and swinging doors, the breakable
 * wall, candles lit with matches, and auto props. Travel brings the player to the needed level
 * along the real door route, so the inventory each test starts from is the one that route leaves
 * behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropTests : GameTest
{
    static GameManager Game => GameManager.Instance;
    /// <summary>
    /// activeInHierarchy, so the button counts as shown only when its parents are active too.
    /// </summary>
    static bool ActionButton => UIscript.instance.buttonAction.activeInHierarchy;

    [Fact]
    public void EnteringAPropShowsTheActionButtonAndPickingFillsASlot()
    {
        StartStory();
        WalkTo("0");
        Assert.True(ActionButton);
        // Walking away from the prop hides the button again.
        WalkTo(new Vector3(-4, 0, 2));
        Assert.False(ActionButton);
        Use("0");
        Assert.Equal(new[] { 0 }, Game.idInventoryCollected);
        Assert.True(Active("Slot0"));
        Assert.Equal("key", Engine.Find("Slot0").transform.GetChild(0).GetComponent<Image>().sprite.name);
        // Picking the key fills Slot0 with the key sprite and hides the prop itself.
        Assert.False(Engine.Find("0").activeSelf);
    }

    [Fact]
    public void BatteryAddsHalfUpToFull()
    {
        Travel(2);
        Game.valueBattery = 0;
        // With the battery at 0, a 0.1 wait is enough for the light object to go off; the battery
        // pick then adds 0.5 and turns it back on.
        Run("wait 0.1");
        Assert.False(PlayerScript.Instance.LightHp.activeSelf);
        Use("Battery");
        Assert.Equal(0.5f, Game.valueBattery, 3);
        Assert.True(PlayerScript.Instance.LightHp.activeSelf);
        // The battery prop hid itself when used, so it is reactivated for a second pick; from 0.7,
        // adding 0.5 would give 1.2, and the value is capped at 1.
        Engine.Find("Battery").SetActive(true);
        Game.valueBattery = 0.7f;
        Use("Battery");
        Assert.Equal(1f, Game.valueBattery);
    }

    [Fact]
    public void SearchingFindsNothingAKeyAHammerOrADialogOnce()
    {
        Travel(2);
        Use("Search");
        Assert.Equal("Nothing here", UIMenuManager.Instance.teksInteractionDialog.text);
        // An empty search disables its collider so it cannot be searched again.
        Assert.False(Engine.Find("Search").GetComponent<BoxCollider>().enabled);
        Use("Search (1)");
        Use("Search (2)");
        // Search (1) and (2) add items 0 and 1 in that order, and Search (3) opens a dialog
        // instead.
        Assert.Equal(new[] { 0, 1 }, Game.idInventoryCollected);
        Use("Search (3)");
        Assert.Equal("ID005-CH001-STG003-N001-T000", UIDialogManager.Instances.teksDialog.text);
    }

    [Fact]
    public void LockedDoorsTalkAndInLevelDoorsSwingOpen()
    {
        Travel(2);
        Use("LockedDoor");
        Assert.True(Active("UIDialog"));
        Assert.Contains("IN_LockedDoor", AudioController.playing);
        Run("call UIDialogManager.ButtonCloseDialog");
        // The door named kurang gets 4 seconds to swing; it ends between 285 and 295 degrees of y
        // rotation with its collider off.
        Use("kurang", 4);
        Assert.InRange(Engine.Find("kurang").transform.rotation.eulerAngles.y, 285f, 295f);
        Assert.False(Engine.Find("kurang").GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void TheWallBreaksWithTheHammerInFourSeconds()
    {
        Travel(3);
        Assert.Equal(new[] { 0, 1 }, Game.idInventoryCollected);
        // Use waits 3.5 seconds into the four-second break, so the wall is still there with the
        // fill between 0.01 and 0.2; 0.6 seconds later it is gone.
        Use("Wall", 3.5f);
        Assert.Equal(PROP_TYPE.WALL, Engine.Find("Wall").GetComponent<PropClass>()._proptype);
        Assert.True(Engine.Find("Wall").activeSelf);
        Assert.InRange(UIscript.instance.iconFillInteraction.GetComponent<Image>().fillAmount, 0.01f, 0.2f);
        Run("wait 0.6");
        Assert.False(Engine.Find("Wall").activeSelf);
    }

    [Fact]
    public void CandlesTakeAMatchAndATapCancelsTheLighting()
    {
        Travel(5);
        var candles = Engine.All.Where(o => o.name == "Candle" && o.activeInHierarchy).ToList();
        WalkTo(candles[0].transform.position);
        // Without matches a candle only opens a dialog, and the spawner still has all five
        // matches.
        Run("call PlayerScript.ButtonAction");
        Assert.Equal("ID034-CH001-STG005-N000-T000-lilin", UIDialogManager.Instances.teksDialog.text);
        Run("call UIDialogManager.ButtonCloseDialog");
        Assert.Equal(5, Engine.Find("SpawnerMatches").ActiveChildCount());
        Use("2");
        Assert.Equal(5, Game.totalMatches);
        WalkTo(candles[0].transform.position);
        Run("call PlayerScript.ButtonAction", "wait 1.6");
        Assert.True(candles[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(4, Game.totalMatches);
        Assert.Equal("4x", Engine.Find("Slot1").transform.GetChild(1).GetComponent<Text>().text);
        WalkTo(candles[1].transform.position);
        // A tap during the lighting cancels it: the candle stays unlit and no match is spent.
        Run("call PlayerScript.ButtonAction", "wait 0.5", "tap -105 622", "wait 1.5");
        Assert.False(candles[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(4, Game.totalMatches);
        // Lighting candles 1 to 4 spends the last four matches; at zero the match item leaves the
        // inventory, Slot1 hides and only item 1 is left.
        for (int i = 1; i < 5; i++)
        {
            WalkTo(candles[i].transform.position);
            Run("call PlayerScript.ButtonAction", "wait 1.6", "call UIDialogManager.ButtonCloseDialog");
        }
        Assert.Equal(0, Game.totalMatches);
        Assert.Equal(new[] { 1 }, Game.idInventoryCollected);
        Assert.False(Active("Slot1"));
    }

    [Fact]
    public void AutoPropsPlayTheirDialogOnce()
    {
        Travel(2);
        WalkTo("TriggerAuto");
        Assert.Equal("ID007-CH001-STG003-N002-T001", UIDialogManager.Instances.teksDialog.text);
        Assert.Contains("AM_Mystery", AudioController.playing);
        // The auto prop deactivates itself after playing, so it fires once, and closing its dialog
        // leaves no action button.
        Assert.False(Engine.Find("TriggerAuto").activeSelf);
        Run("call UIDialogManager.ButtonCloseDialog");
        Assert.False(UIscript.instance.buttonAction.activeSelf);
    }
}

static class SceneExtensions
{
    /// <summary>
    /// Counts direct children whose own activeSelf is true; grandchildren and the parent's state
    /// are not looked at.
    /// </summary>
    public static int ActiveChildCount(this GameObject parent) =>
        Enumerable.Range(0, parent.transform.childCount).Count(i => parent.transform.GetChild(i).gameObject.activeSelf);
}
