// Each job played through the example's scenes and commands, as a player would, then the rules the
// jobs rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test drives the one game through Program. PlayerPrefs, Time.timeScale, the input axes,
/// Console and Engine.Objects are all static, so parallel runs are turned off for the assembly and
/// each test starts through Begin or Level.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// Holds all console output for the class. Begin points Console at it, and Play empties it
    /// before each batch, so what Play returns holds only that batch's printing.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>A fresh start: no saved data but the prefs given, and scene 0 in that menu variant.</summary>
    void Begin(string menu, params (string key, int value)[] prefs)
    {
        // Prefs are cleared first so that money, progress and medals from an earlier test cannot
        // leak in. The given prefs are written before the scene starts, so the scene reads them.
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        // LevelButtons leaves time stopped and several tests end with axes still held, so both are
        // reset before the next start.
        Time.timeScale = 1;
        foreach (string axis in new[] { "Horizontal", "Vertical", "Horizontal2", "Vertical2" }) CrossPlatformInputManager.SetAxis(axis, 0);
        Console.SetOut(output);
        Program.Start(menu);
    }

    /// <summary>A mission of a bridge, started from the menu's level select.</summary>
    void Level(int bridge, int mission)
    {
        Begin("menu");
        // Set after Begin, whose DeleteAll would wipe it, and before the level button, which then
        // starts mission number mission of this bridge.
        PlayerPrefs.SetInt("BridgeIndex", bridge);
        Play("call MenuManager BTN_SelectLevel " + mission);
    }

    /// <summary>Runs the commands and returns all they printed.</summary>
    string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) Program.Run(command);
        return output.ToString();
    }

    /// <summary>
    /// First throws when no object has the name and takes the earliest when several share it, so
    /// every name used here must exist in the current scene.
    /// </summary>
    static GameObject Obj(string name) => Engine.Objects.First(o => o.name == name);
    static T Get<T>(string name) => Obj(name).GetComponent<T>();
    static string Text(string name) => Get<Text>(name).text;
    static bool Active(string name) => Obj(name).activeInHierarchy;
    /// <summary>
    /// The second argument is a regular expression, not plain text.
    /// </summary>
    static int Count(string text, string what) => Regex.Matches(text, what).Count;

    [Fact]
    public void UpgradeShop()
    {
        Begin("menu", ("money", 400));
        Play("call MenuManager BTN_TryToBuyUpgrade 0");
        // One purchase from 400 spends 150, fills the bar to one eighth and makes the next level
        // cost 250; UpgradeAtTopLevelOrUnaffordable shows level 8 as the top.
        Assert.Equal("250", Text("MoneyText"));
        Assert.Equal(0.125f, Get<Image>("Bars0").fillAmount);
        Assert.Equal("250", Text("UpgradeCostText0"));
        // The crane mission then checks the turn rate at upgrade level 1, compared to one decimal
        // place.
        Play("call MenuManager BTN_TryToBuyBridge 0", "call MenuManager BTN_SelectLevel 1", "axis Horizontal 1", "wait 1");
        // 0.7 x 15 degrees a second at level 1, for the 52 frames since the axis was set.
        Assert.Equal(52 * 0.02 * 10.5, Obj("Crane").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void VehicleColours()
    {
        Begin("menu", ("money", 750));
        // Colour 5 costs all 750, leaving 0, and its buy button hides once it is owned.
        Play("call MenuManager BTN_BuyColor 5");
        Assert.False(Active("ButtonBuyColor5"));
        Assert.Equal("0", Text("MoneyText"));
        // Selecting slot 5 moves the ColorMarks1 marker under it and paints the crane with
        // CraneColour1, while the truck keeps TruckColour0.
        Play("call MenuManager BTN_SelectColor 5");
        Assert.Equal("ColorSlot5", Obj("ColorMarks1").transform.parent.name);
        Assert.Equal("CraneColour1", Get<Renderer>("Crane").materials[0].name);
        Assert.Equal("TruckColour0", Get<Renderer>("Truck").materials[0].name);
    }

    [Fact]
    public void BridgeMapAndLevels()
    {
        Begin("menu");
        // Buying bridge 0 swaps the map for that bridge's level panel, and its level 1 is the
        // crane mission, with the truck hidden.
        Play("call MenuManager BTN_TryToBuyBridge 0");
        Assert.True(Active("LevelPanels0"));
        Assert.False(Active("MapPanel"));
        Play("call MenuManager BTN_SelectLevel 1");
        Assert.Equal("ConstructionMission", MissionManager.Instance.CurrentMission.name);
        Assert.True(Active("Crane"));
        Assert.False(Active("Truck"));
    }

    [Fact]
    public void StandardReward()
    {
        Begin("menu");
        // The reward takes money from 0 to 300; MapStatusesAndBridgeMedals relies on the same
        // amount.
        Play("call MenuManager GiveStandartReward");
        Assert.Equal("300", Text("MoneyText"));
    }

    [Fact]
    public void ColourShop()
    {
        // In the shop variant colour 0 starts unlocked and the truck comes first;
        // BTN_ChangeVehicle 1 steps to the crane and hides the next button.
        Begin("shop");
        Assert.False(Active("ColorLocks0"));
        Assert.True(Active("ButtonNextVehicle"));
        Play("call MainMenuECS BTN_ChangeVehicle 1");
        Assert.True(Active("Crane"));
        Assert.False(Active("Truck"));
        Assert.False(Active("ButtonNextVehicle"));
        // After stepping back to the truck and pressing P, the first BuyOrSelectColor 2 buys the
        // colour, leaving 700, without applying it. The second call applies it and moves the
        // selection frame to that slot.
        Play("call MainMenuECS BTN_ChangeVehicle -1", "key P", "call MainMenuECS BTN_BuyOrSelectColor 2");
        Assert.True(Active("ButtonNextVehicle"));
        Assert.False(Active("ColorLocks2"));
        Assert.Equal("700", Text("MoneyText"));
        Assert.Equal("TruckColour0", Get<Renderer>("Truck").materials[0].name);
        Play("call MainMenuECS BTN_BuyOrSelectColor 2");
        Assert.Equal("TruckColour2", Get<Renderer>("Truck").materials[0].name);
        Assert.Equal(Obj("ColorLocks2").transform.position.x, Obj("RamkaSelectedColor").transform.position.x);
        // The Delete key wipes the saved prefs, money included.
        Play("key Delete");
        Assert.False(PlayerPrefs.HasKey("money"));
    }

    [Fact]
    public void BridgeProgress()
    {
        // 10 + 5 + 5 = 20 of 37 parts gives 20 / 37 = 0.5405, so the bar holds that fraction and
        // the text shows it rounded to 54%.
        Begin("golden", ("progress_bridgeid=0", 10), ("progress_bridgeid=1", 5), ("progress_bridgeid=2", 5));
        Assert.Equal("Progress: 54%", Text("progressText"));
        Assert.Equal(20f / 37, Get<Image>("progressBar").fillAmount, 5);
        // Clicking a bridge on the golden menu saves its index and, within 0.4 seconds, loads its
        // last driving mission.
        Play("call GoldenBridgeMenuManager BTN_ClickBridge 2", "wait 0.4");
        Assert.Equal(2, PlayerPrefs.GetInt("BridgeIndex"));
        Assert.Equal("LastDrivingMission", MissionManager.Instance.CurrentMission.name);
    }

    [Fact]
    public void DrivingMission()
    {
        Level(0, 0);
        // With the truck at the start, the target pointer sits at x 20. The cargo appears only
        // after about another second of waiting.
        Play("move Truck 0 0.75 -30");
        Assert.Equal(20, Obj("DrivingMissionTargetPointer0").transform.position.x);
        Assert.False(Active("Cargo"));
        Play("wait 1.1");
        Assert.True(Active("Cargo"));
        // Reaching (20, -30) and then (20, -10) finishes the run, paying 100 and moving
        // MissionIndex to 1.
        Play("wait 2", "move Truck 20 0.75 -30", "move Truck 20 0.75 -10");
        Assert.True(Active("WinPanel"));
        Assert.Equal("100", Text("moneyTextReward"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionIndex"));
    }

    [Fact]
    public void ConstructionMission()
    {
        Level(0, 1);
        // Holding Vertical2 at -1 for 2.5 seconds grabs the cargo, and holding Horizontal2 at 1
        // for 9 seconds places it. Each piece pays 50 and adds one to the bridge's progress.
        Assert.Contains("cargoGrabed", Play("axis Vertical2 -1", "wait 2.5", "axis Vertical2 0", "wait 1"));
        Assert.Contains("cargoPlaced", Play("axis Horizontal2 1", "wait 9"));
        Assert.Equal("Placed!", Text("FlyingTextCraneReward"));
        Assert.Equal("50", Text("moneyText"));
        Assert.Equal(1, PlayerPrefs.GetInt("progress_bridgeid=0"));
        Assert.True(Active("BridgeParts0"));
        Assert.True(Active("PiecePointer"));
        // The second piece needs Horizontal2 swung back, a new grab and 1.6 seconds of Horizontal
        // at -1 before the same carry. With both pieces placed the final camera shows, bridge 1 is
        // bought, and 8 seconds later the reward text reads 300.
        Play("axis Horizontal2 -1", "wait 9", "axis Horizontal2 0", "axis Vertical2 -1", "wait 2.5", "axis Vertical2 0", "wait 1",
            "axis Horizontal -1", "wait 1.6", "axis Horizontal 0", "axis Horizontal2 1", "wait 9");
        Assert.True(Active("BridgeParts1"));
        Assert.Equal(2, PlayerPrefs.GetInt("progress_bridgeid=0"));
        Assert.Equal("100", Text("moneyText"));
        Assert.True(Active("CameraFinal"));
        Assert.Equal(1, PlayerPrefs.GetInt("BridgeBoughtid=1"));
        Play("wait 8");
        Assert.Equal("300", Text("moneyTextReward"));
    }

    [Fact]
    public void CameraFlightMission()
    {
        // Mission 0 of bridge 1 is a camera flight.
        Level(1, 0);
        float before = Obj("CameraFinal").transform.eulerAngles.y;
        Play("wait 1");
        // 51 steps of 0.02 seconds at 60 degrees a second turn the camera 61.2 degrees, while it
        // stays at FlightTarget's position.
        Assert.Equal(before + 51 * 0.02 * 60, Obj("CameraFinal").transform.eulerAngles.y, 1);
        Assert.Equal(Obj("FlightTarget").transform.position, Obj("CameraFinal").transform.position);
        // Continuing and then going to the next level leads to LastDrivingMission.
        Play("call GameManager BTN_ContinueFromWatchinPylon", "call GameManager BTN_NextLevel");
        Assert.Equal("LastDrivingMission", MissionManager.Instance.CurrentMission.name);
    }

    /// <summary>The last mission of bridge 2, driven with its win cycle and no cargo, then the menu.</summary>
    [Fact]
    public void WinAndMedals()
    {
        Level(2, 0);
        // Reaching the end point and waiting 5 seconds hides the fader, buys bridge 3 and starts
        // the final camera. The win panel and its 3 medals come only after 8 more seconds.
        Play("move Truck 21 0.75 -11", "wait 5");
        Assert.False(Active("Fader1"));
        Assert.Equal(1, PlayerPrefs.GetInt("BridgeBoughtid=3"));
        Assert.True(Active("CameraFinal"));
        Assert.False(Active("WinPanel"));
        Play("wait 8");
        Assert.True(Active("Medals2"));
        Assert.Equal("100", Text("moneyTextReward"));
        Assert.Equal("100", Text("moneyTextTotal"));
        Assert.Equal(3, PlayerPrefs.GetInt("Medal_Bridgeid=2Missionid=0"));
        // Back in the menu, the money is the 100 won, and bridge 2's medal shows gold for the
        // saved 3.
        Play("call GameManager BTN_NextLevel");
        Assert.Equal("100", Text("MoneyText"));
        Assert.Equal("gold", Get<Image>("BridgeMedals2").sprite.name);
    }

    [Fact]
    public void LevelButtons()
    {
        Level(0, 0);
        // A time scale of 0 stops the traffic and mutes the audio. BTN_Restart sets the scale back
        // to 1 and reloads the same mission.
        Play("call GameManager SetTimeScale 0");
        Vector3 car = Obj("CivilCar").transform.position;
        Play("wait 1");
        Assert.Equal(car, Obj("CivilCar").transform.position);
        Assert.Equal(0, AudioListener.volume);
        Play("call GameManager BTN_Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("DrivingMission", MissionManager.Instance.CurrentMission.name);
        // Closing the level returns to the menu scene.
        Play("call GameManager BTN_CloseLevel");
        Assert.True(Active("MenuManager"));
    }

    [Fact]
    public void Traffic()
    {
        Level(0, 0);
        // After 6 seconds the civil car has passed x 75 on its way to WP2.
        Play("wait 6");
        Car civil = Get<Car>("CivilCar");
        Assert.Equal("WP2", civil.current_wp.name);
        Assert.True(civil.transform.position.x > 75);
        // Moving a car far off removes it within 0.4 seconds, and an active NPC clone takes its
        // place, so three Car components still exist.
        Play("move CivilCar 500 0.75 500", "wait 0.4");
        Assert.DoesNotContain(Engine.Objects, o => o.name == "CivilCar");
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Car>().Length);
        Assert.Contains(Engine.Objects, o => o.name == "NPC(Clone)" && o.activeInHierarchy);
    }

    [Fact]
    public void MedalsByFinishingTime()
    {
        Level(0, 0);
        // Both runs, one finished after waiting 200 seconds and one after 280, show Medals1. As
        // the medal key shows, the menu's BTN_SelectLevel 0 replays mission 0 of bridge 0, and the
        // saved medal is 2 afterwards.
        Play("wait 200", "move Truck 0 0.75 -30", "move Truck 20 0.75 -30", "move Truck 20 0.75 -10");
        Assert.True(Active("Medals1"));
        Play("call GameManager BTN_CloseLevel", "call MenuManager BTN_SelectLevel 0", "wait 280", "move Truck 0 0.75 -30", "move Truck 20 0.75 -30", "move Truck 20 0.75 -10");
        Assert.True(Active("Medals1"));
        Assert.Equal(2, PlayerPrefs.GetInt("Medal_Bridgeid=0Missionid=0"));
    }

    [Fact]
    public void UpgradeAtTopLevelOrUnaffordable()
    {
        // Upgrade 0 at level 8 hides both its buy button and its cost icon. Upgrade 1 at 100 money
        // keeps the cost icon but has no button, and a buy attempt changes neither its level nor
        // the money.
        Begin("menu", ("money", 100), ("upgradeid=0", 8));
        Assert.False(Active("ButtonBuyUpgrades0"));
        Assert.False(Active("UpgradeCostIcon0"));
        Assert.False(Active("ButtonBuyUpgrades1"));
        Assert.True(Active("UpgradeCostIcon1"));
        Play("call MenuManager BTN_TryToBuyUpgrade 1");
        Assert.Equal(0, PlayerPrefs.GetInt("upgradeid=1"));
        Assert.Equal("100", Text("MoneyText"));
    }

    [Fact]
    public void UnaffordableColoursStayLocked()
    {
        Begin("menu", ("money", 700));
        // 700 is not enough for colour 1 in the menu, and neither is 200 in the shop, so its
        // button and lock stay and the money is unchanged.
        Play("call MenuManager BTN_BuyColor 1");
        Assert.True(Active("ButtonBuyColor1"));
        Begin("shop", ("money", 200));
        Play("call MainMenuECS BTN_BuyOrSelectColor 1");
        Assert.True(Active("ColorLocks1"));
        Assert.Equal("200", Text("MoneyText"));
    }

    [Fact]
    public void MapStatusesAndBridgeMedals()
    {
        // With bridges 0 and 1 bought, bridge 1 chosen and 350 money, the map statuses read
        // Available, Chosen and CantBuy.
        Begin("menu", ("FirstRun", 1), ("BridgeBoughtid=0", 1), ("BridgeBoughtid=1", 1), ("BridgeIndex", 1), ("money", 350),
            ("Medal_Bridgeid=0Missionid=0", 3), ("Medal_Bridgeid=0Missionid=1", 2), ("Medal_Bridgeid=1Missionid=0", 3));
        Assert.Equal("Available", Get<Image>("bridgeSprites0").sprite.name);
        Assert.Equal("Chosen", Get<Image>("bridgeSprites1").sprite.name);
        Assert.Equal("CantBuy", Get<Image>("bridgeSprites2").sprite.name);
        // Bridge 0, with medals 3 and 2, shows silver. Bridge 1, with a medal for mission 0 only,
        // shows none.
        Assert.Equal("silver", Get<Image>("BridgeMedals0").sprite.name);
        Assert.False(Active("BridgeMedals1"));
        // The 300 reward brings money to 650 and bridge 2 turns CanBuy, yet trying to buy it
        // leaves its level panel closed, unlike bridge 0 in BridgeMapAndLevels.
        Play("call MenuManager GiveStandartReward", "call MenuManager BTN_TryToBuyBridge 2");
        Assert.Equal("CanBuy", Get<Image>("bridgeSprites2").sprite.name);
        Assert.False(Active("LevelPanels2"));
    }

    [Fact]
    public void CraneHeldBetweenItsDummies()
    {
        Level(0, 1);
        // Horizontal is released after the first 30 seconds, so the second phase reverses only
        // Vertical, Vertical2 and Horizontal2. The base angles 320 and 350 are read in the 0 to
        // 360 range, which is -40 and -10 degrees.
        Play("axis Horizontal 1", "axis Vertical 1", "axis Vertical2 1", "axis Horizontal2 1", "wait 30", "axis Horizontal 0");
        CarCraneControls crane = CarCraneControls.Instance;
        Assert.Equal(12, crane.JibParts[0].localPosition.z, 3);
        Assert.Equal(320, crane.DummyJibBase.localEulerAngles.x, 1);
        Assert.Equal(crane.DummyHookHigh.position.y, crane.Hook.position.y, 3);
        Play("axis Vertical -1", "axis Vertical2 -1", "axis Horizontal2 -1", "wait 30");
        Assert.Equal(4, crane.JibParts[0].localPosition.z, 3);
        Assert.Equal(350, crane.DummyJibBase.localEulerAngles.x, 1);
        // The low dummy is under the ground, and the terrain lifts the hook back to 0.1 above it.
        Assert.True(crane.DummyHookLow.position.y < 0);
        Assert.InRange(crane.Hook.position.y, 0, 0.1f);
        Play(Enumerable.Repeat("call CraneCamera ZoomIn", 6).ToArray());
        Assert.Equal(10, Get<Camera>("CraneCamera").fieldOfView);
        Play(Enumerable.Repeat("call CraneCamera ZoomOut", 8).ToArray());
        Assert.Equal(80, Get<Camera>("CraneCamera").fieldOfView);
    }

    [Fact]
    public void CarSpeedsByBotTypeAndBrakeZone()
    {
        Level(0, 0);
        // Setting inBrakeZone directly and waiting 0.4 seconds lets the car update its agent. The
        // civil car runs at 4 in a brake zone and 8 outside it, while the criminal and police cars
        // run at 20 and 9.
        Get<Car>("CivilCar").inBrakeZone = true;
        Play("wait 0.4");
        Assert.Equal(4, Get<NavMeshAgent>("CivilCar").speed);
        Assert.Equal(20, Get<NavMeshAgent>("CriminalCar").speed);
        Assert.Equal(9, Get<NavMeshAgent>("PoliceCar").speed);
        Get<Car>("CivilCar").inBrakeZone = false;
        Play("wait 0.4");
        Assert.Equal(8, Get<NavMeshAgent>("CivilCar").speed);
    }

    [Fact]
    public void AdOnEveryThirdPauseOrUpgrade()
    {
        Level(0, 0);
        // Three pauses print "Ad shown" once, and so do three upgrade purchases from 750 money.
        Assert.Equal(1, Count(Play("call GameManager SetTimeScale 0", "call GameManager PauseADS", "call GameManager PauseADS", "call GameManager PauseADS"), "Ad shown"));
        Begin("menu", ("money", 750));
        Assert.Equal(1, Count(Play("call MenuManager BTN_TryToBuyUpgrade 0", "call MenuManager BTN_TryToBuyUpgrade 0", "call MenuManager BTN_TryToBuyUpgrade 0"), "Ad shown"));
    }
}
