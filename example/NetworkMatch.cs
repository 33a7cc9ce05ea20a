using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The networked prototype: a server object and two local players, each with its own client.
/// </summary>
public static class NetworkMatch
{
    static Player[] s_Players = new Player[0];

    public static void Start()
    {
        NetworkHost.StartServer(SceneKit.Add<Server>("Server"));
        s_Players = new Player[2];
        for (int i = 0; i < s_Players.Length; i++)
        {
            s_Players[i] = SceneKit.Add<Player>("Player" + (i + 1));
            NetworkHost.ConnectLocalClient(s_Players[i]);
        }
    }

    /// <summary>
    /// Player n (from 1) stops its turn.
    /// </summary>
    public static void Stop(int n)
    {
        s_Players[n - 1].StopTurn();
    }
}
