/*
 * Tests the menu's network buttons. Each test gives command lines in the form Program.Run reads,
 * then checks the transport's address and port, the NetworkManager's role flags or client ids, and
 * the reported scene.
 */
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using Xunit;

public class ConnectTests : GameTest
{
    [Fact]
    public void HostListensOnAllInterfacesAndOpensTheBuilder()
    {
        var transport = Get<UnityTransport>("NetworkManager");
        Do("click NetworkButtons Host");
        Assert.Equal("0.0.0.0:54321", transport.ConnectionData.ToString());
        Assert.True(NetworkManager.Singleton.IsHost && NetworkManager.Singleton.IsServer);
        Assert.Equal(new ulong[] { 0 }, NetworkManager.Singleton.ConnectedClients.Keys);
        Assert.Contains("scene: Player Builder", shown);
    }

    [Fact]
    public void ClientConnectsToTheTypedAddress()
    {
        Do("type IP 127.0.0.2", "click NetworkButtons Client");
        Assert.Equal("127.0.0.2:54321", Get<UnityTransport>("NetworkManager").ConnectionData.ToString());
        Assert.True(NetworkManager.Singleton.IsClient && !NetworkManager.Singleton.IsServer);
    }

    [Fact]
    public void EmptyAddressKeepsTheTransportsOwn()
    {
        // With no text, Run leaves the field empty, so the default address is expected while the
        // port still becomes 54321.
        Do("type IP", "click NetworkButtons Client");
        Assert.Equal("127.0.0.1:54321", Get<UnityTransport>("NetworkManager").ConnectionData.ToString());
    }
}
