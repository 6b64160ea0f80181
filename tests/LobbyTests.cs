/*
 * Drives the host's lobby through the example's commands and checks the results on screen and on
 * the components. Skill points are bought and refunded one level at a time, and each level lights
 * a bar segment. The waiting room counts joined and ready players, shows the start button only to
 * the host, and starts the match only once every player is ready.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// Picks the Image at the given index among everything under the named bar, in
    /// GetComponentsInChildren order, and returns its colour; index 2 turns yellow when fuel is
    /// raised to level 2.
    /// </summary>
    static Color Level(string bar, int level) => GameObject.Find(bar).GetComponentsInChildren<Image>()[level].color;

    [Fact]
    public void SkillPointsBuyAndRefundLevels()
    {
        Do("click NetworkButtons Host", "click Canvas setFuel 1");
        // Hosting starts the builder with 18 points, so one fuel purchase shows 17 and the refund
        // brings it back to 18.
        Assert.Contains("Skill Points: 17", shown);
        Assert.Equal(Color.yellow, Level("fuel lvl bar", 2));
        Do("click Canvas setFuel -1");
        Assert.Contains("Skill Points: 18", shown);
        Assert.Equal(Color.white, Level("fuel lvl bar", 2));
    }

    [Fact]
    public void LevelsStayWithinOneToTenAndPointsAboveZero()
    {
        Do("click NetworkButtons Host", "click Canvas setThruster -1");
        // Thruster stays at 1 when lowered from 1. Fuel rises from 1 to 10 using 9 points, and the
        // tenth purchase is refused at the cap. Nine suspension purchases use the other 9 of the
        // 18 points.
        Do(Enumerable.Repeat("click Canvas setFuel 1", 10).Concat(Enumerable.Repeat("click Canvas setSuspension 1", 9)).ToArray());
        Do("click Canvas setRotation 1", "click Canvas goToWaitingRoom");
        Assert.Equal(0, Get<PlayerCustomPrefab>("Canvas").skillPoints);
        // The order is fuel, thruster, suspension, rotation, and the rotation purchase was refused
        // because no points were left.
        Assert.Equal(new ulong[] { 10, 1, 10, 1 }, Get<PlayerData>("PlayerData").getData());
    }

    [Fact]
    public void WaitingRoomCarriesTheLevelsIntoTheMatch()
    {
        Do("click NetworkButtons Host", "click Canvas setRotation 1", "click Canvas goToWaitingRoom");
        Assert.NotNull(GameObject.Find("Lobby"));
        Assert.Null(GameObject.Find("Main Camera"));
        Assert.Null(GameObject.Find("Player"));
        Assert.True(Get<Loading>("Canvas").enabled);
        Do("click Canvas startGame");
        Assert.Contains("scene: Local", shown);
        Assert.Equal(new ulong[] { 1, 1, 1, 2 }, Get<PlayerData>("PlayerData").getData());
    }

    [Fact]
    public void LobbyShowsTheCountAndSpinsTheLoader()
    {
        Do("click NetworkButtons Host", "click Canvas goToWaitingRoom");
        // The host counts as both joined and ready as soon as it enters the waiting room.
        Assert.Contains("PlayerCount: Players Joined: 1 || Ready[1]", shown);
        Assert.NotNull(GameObject.Find("Start Button"));
        Assert.Equal(-80, Get<Rigidbody2D>("Loading").angularVelocity);
        var color = Get<SpriteRenderer>("Loading").color;
        Assert.Equal(200.01, color.r * 255, 3);
        Assert.Equal(200.02, color.g * 255, 3);
        Assert.Equal(200.03, color.b * 255, 3);
    }

    [Fact]
    public void ReadyStaysWithinTheConnectedAndDropsWhenAPlayerLeaves()
    {
        Do("click NetworkButtons Host", "click Canvas goToWaitingRoom", "as 0 Canvas readyReportServerRpc");
        Assert.Contains("Ready[1]", shown);
        // A second ready report from the host leaves the count at 1. The joined client's ready is
        // dropped when it leaves, so the counts fall back to one.
        Do("join", "as 1 Canvas readyReportServerRpc", "leave 1", "wait 0");
        Assert.Contains("Players Joined: 1 || Ready[1]", shown);
    }

    [Fact]
    public void ClientGetsNoStartButton()
    {
        Do("click NetworkButtons Client");
        SceneManager.LoadScene("Player Builder");
        Do("wait 0", "click Canvas goToWaitingRoom");
        Assert.Null(GameObject.Find("Start Button"));
    }

    [Fact]
    public void StartWaitsForEveryPlayer()
    {
        // The waiting room stays in the builder scene, so this scene name shows that the start was
        // refused while client 1 was not ready.
        Do("click NetworkButtons Host", "click Canvas goToWaitingRoom", "join", "click Canvas startGame");
        Assert.Contains("scene: Player Builder", shown);
        Do("as 1 Canvas readyReportServerRpc", "click Canvas startGame");
        Assert.Contains("scene: Local", shown);
    }
}
