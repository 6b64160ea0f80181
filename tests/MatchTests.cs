/*
 * Runs full matches on the host: the terrain, flag and rocket are spawned, and rocket stats come
 * from the builder levels. Touch and collision commands check landing, crash, fuel-out and
 * out-of-bounds. The game-over panel's replay waits for every player, and rebuild refunds the
 * levels. One test copies the server's private height data into a fresh client world to check that
 * the client builds the same spline.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.U2D;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// Hosts, applies the given builder commands, enters the waiting room, starts and waits one
    /// second so the match scene is spawned.
    /// </summary>
    void Match(params string[] build) =>
        Do(new[] { "click NetworkButtons Host" }.Concat(build).Concat(new[] { "click Canvas goToWaitingRoom", "click Canvas startGame", "wait 1" }).ToArray());

    [Fact]
    public void MatchBuildsTheTerrainTheFlagAndARocket()
    {
        Match();
        var map = GameObject.Find("Map(Clone)");
        Assert.Equal(new Vector3(0, -4.56f, 0), map.transform.position);
        var points = map.GetComponent<SpriteShapeController>().spline.points;
        Assert.Equal(8, points.Count);
        Assert.InRange(points[5].position.y, 1.5f, 3f);
        // The three middle points are smooth, with tangents of -0.1 and 0.1 on x.
        Assert.All(points.Skip(2).Take(3), p => Assert.Equal((ShapeTangentMode.Continuous, -0.1f, 0.1f), (p.mode, p.leftTangent.x, p.rightTangent.x)));
        // The flag pole sits 0.5 above the map origin at -4.56.
        Assert.Equal(-4.06f, GameObject.Find("pole").transform.position.y, 4);
        var rocket = NetworkManager.Singleton.ConnectedClients[0].PlayerObject;
        Assert.Equal(new Vector3(-7.5f, -1.5f, -0.5f), rocket.transform.position);
        Assert.Equal(1, Count("Player(Clone)"));
    }

    [Fact]
    public void EachPlayerGetsOneRocketHoweverOftenItAsks()
    {
        Match();
        // Client 1 asks twice and the host asks again, but each client keeps the single rocket it
        // was given.
        Do("join", "as 1 PlayerNetwork requestSpawnServerRpc", "as 1 PlayerNetwork requestSpawnServerRpc", "as 0 PlayerNetwork requestSpawnServerRpc");
        Assert.Equal(2, Count("Player(Clone)"));
        Assert.Equal(1ul, NetworkManager.Singleton.ConnectedClients[1].PlayerObject.OwnerClientId);
    }

    [Fact]
    public void ClientRebuildsTheServersTerrain()
    {
        Match();
        var server = Get<ProceduralGeneration>("Map(Clone)");
        // Reads the private height data before Program.Begin resets the world, then passes it to
        // the client map's private RPC method directly.
        var heights = typeof(ProceduralGeneration).GetField("mapData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
        string terrain = server.GetComponent<SpriteShapeController>().spline.ToString();
        Program.Begin();
        Do("click NetworkButtons Client");
        var client = Object.Instantiate(Scenes.Map, new Vector3(0, -4.56f, 0), Quaternion.identity).GetComponent<ProceduralGeneration>();
        Do("wait 0");
        typeof(ProceduralGeneration).GetMethod("buildMapClientRpc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(client, new[] { heights, new ClientRpcParams() });
        Assert.Equal(terrain, client.GetComponent<SpriteShapeController>().spline.ToString());
    }

    [Fact]
    public void RocketTakesItsStatsAndFlies()
    {
        Match("click Canvas setFuel 1", "click Canvas setThruster 1", "click Canvas setSuspension 1", "click Canvas setRotation 1");
        var rocket = GameObject.Find("Player(Clone)");
        var movement = rocket.GetComponent<RocketMovement>();
        var body = rocket.GetComponent<Rigidbody2D>();
        Assert.Equal(115, movement.fuel.Value);
        Assert.Equal(0.6675, movement.force, 4);
        Assert.Equal(0.03, movement.rotationForce, 4);
        var feet = Get<BoxCollider2D>("feet (1)").sharedMaterial;
        Assert.Equal((1f, 0.9f), (feet.friction, feet.bounciness));
        Assert.False(movement.MainBurner.isEmitting);
        Do("hold W 10");
        Assert.Equal(114.95, movement.fuel.Value, 3);
        // With all four levels at 2, fuel starts at 115 and force is 0.6675. Ten held steps give
        // 10 × 0.6675 = 6.675 upward speed and burn 0.05 fuel.
        Assert.Equal(6.675, body.velocity.y, 3);
        Assert.True(movement.MainBurner.isEmitting);
        Do("hold A 1");
        Assert.Equal(0.03, body.angularVelocity, 4);
        Assert.True(movement.RightBurner.isEmitting);
        Do("hold D 2");
        Assert.Equal(-0.03, body.angularVelocity, 4);
        Assert.True(movement.LeftBurner.isEmitting);
        var bar = GameObject.Find("Fuel Bar(Clone)").transform;
        Assert.Equal(new Vector3(-6.5f, -1, -0.5f), bar.position);
        // The bar's height is the fuel divided by 100.
        Assert.Equal(movement.fuel.Value / 100, bar.localScale.y, 4);
        float fuel = movement.fuel.Value;
        Do("fps 100", "hold W 20");
        // Twenty steps at 100 fps burn the same 0.05 as the ten earlier steps, so the burn follows
        // the frame rate, not the step count.
        Assert.Equal(fuel - 0.05, movement.fuel.Value, 3);
    }

    [Fact]
    public void EmptyTankCountsDownToGameOver()
    {
        Match();
        Get<RocketMovement>("Player(Clone)").fuel.Value = 0.005f;
        // One step burns the remaining 0.005 and starts an 8-second countdown, which shows 7 at
        // once and 0 after seven seconds. The fuel-out winner appears only one second later.
        Do("hold W 1");
        Assert.Contains("Rocket: 7", shown);
        Do("wait 7");
        Assert.Contains("Rocket: 0", shown);
        Assert.DoesNotContain("Out of fuel", shown);
        Do("wait 1");
        Assert.Contains("Winner: Out of fuel", shown);
    }

    [Fact]
    public void LandingByTheFlagWinsAndTheFirstMessageStays()
    {
        Match();
        // Both feet must touch the map while the rocket touches the pole. The count reaches 1
        // after 2.9 seconds and declares the winner just past 3.
        Do("touch feet Map(Clone) enter", "touch \"feet (1)\" Map(Clone) enter", "touch Rocket pole stay", "wait 2.9");
        Assert.Contains("Rocket: 1", shown);
        Do("wait 0.2");
        Assert.Contains("Winner: Player(Clone)", shown);
        // A later message does not replace the winner text that is already shown.
        Get<WinnerText>("Winner").DisplayMessage("Out of fuel");
        Assert.Equal("Player(Clone)", Get<TextMeshProUGUI>("Winner").text);
    }

    [Fact]
    public void LiftedFootOrLeavingThePoleStopsTheCount()
    {
        Match();
        Do("touch feet Map(Clone) enter", "touch \"feet (1)\" Map(Clone) enter", "touch Rocket pole stay", "touch feet Map(Clone) exit", "touch Rocket pole stay");
        Assert.DoesNotContain("Rocket:", shown);
        // Leaving the pole also stops the count, even with both feet down.
        Do("touch feet Map(Clone) enter", "touch Rocket pole stay", "touch Rocket pole exit", "wait 4");
        Assert.DoesNotContain("Rocket:", shown);
        Assert.DoesNotContain("Winner", shown);
    }

    [Fact]
    public void CrashRemovesTheRocketAndItsBar()
    {
        Match();
        Do("touch Rocket Map(Clone) hit");
        Assert.Equal(0, Count("Player(Clone)") + Count("Fuel Bar(Clone)"));
        Assert.NotNull(GameObject.Find("Panel"));
    }

    [Fact]
    public void OnlyTheOwnersRocketCrashesHere()
    {
        Match();
        Do("join", "as 1 PlayerNetwork requestSpawnServerRpc");
        var other = NetworkManager.Singleton.ConnectedClients[1].PlayerObject.GetComponentInChildren<rocket_HP>();
        // Hitting the map with client 1's rocket on the host removes nothing and opens no panel,
        // because only the local owner's rocket reacts.
        other.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = Get<Collider2D>("Map(Clone)") });
        Do("wait 0");
        Assert.Equal(2, Count("Player(Clone)"));
        Assert.Null(GameObject.Find("Panel"));
        // Leaving the bounds removes the host's own rocket and opens its game-over panel.
        Do("touch Rocket Bounds exit");
        Assert.Equal(1, Count("Player(Clone)"));
        Assert.NotNull(GameObject.Find("Panel"));
    }

    [Fact]
    public void ReplayCountsEachPlayerOnceAndWaitsForAll()
    {
        Match("click Canvas setFuel 1");
        var map = GameObject.Find("Map(Clone)");
        // Two replay clicks from the host count as one, so the map stays until client 1 also asks.
        Do("join", "click \"GameOver UI\" Replay", "click \"GameOver UI\" Replay");
        Assert.Same(map, GameObject.Find("Map(Clone)"));
        Do("as 1 \"GameOver UI\" ReplayServerRpc", "wait 1");
        Assert.NotSame(map, GameObject.Find("Map(Clone)"));
        // The new rocket keeps the fuel level bought before the first match.
        Assert.Equal(115, Get<RocketMovement>("Player(Clone)").fuel.Value);
    }

    [Fact]
    public void RebuildOpensTheBuilderAgain()
    {
        Match("click Canvas setFuel 1");
        Do("click \"GameOver UI\" Rebuild");
        Assert.Contains("scene: Player Builder", shown);
        // Rebuild refunds the fuel level, so the builder shows the full 18 points again.
        Assert.Contains("Skill Points: 18", shown);
    }
}
