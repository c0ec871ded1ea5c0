// Plain stand-in for the game's managers and game flow (global namespace), not the game. GameFlow
// is the stand-in's own: two players (ids and teams 0 and 1), points and rounds, run through the
// mod library's game-mode hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnboundLib.GameModes;
using UnityEngine;

/// <summary>
/// Keeps the two players in PlayerManager's shared list, which StartGame rebuilds and both
/// StartPoint and Update read. StartPoint places each player at the MapManager spawn indexed by its
/// playerID, so ids 0 and 1 match the two spawns at x = -10 and 10. Each frame, Update collects the
/// teams still alive; when one or none remains it runs PointEnd, scores the point for a lone
/// survivor, and runs RoundEnd on that team's second point, while a point with nobody standing
/// scores nothing.
/// </summary>
public class PlayerManager
{
    public static readonly PlayerManager instance = new PlayerManager();
    public readonly List<Player> players = new List<Player>();
}

public class SpawnPoint
{
    public Vector3 localStartPos;
}

public class MapManager
{
    public static readonly MapManager instance = new MapManager();
    private readonly SpawnPoint[] spawns =
    {
        new SpawnPoint { localStartPos = new Vector3(-10f, 0f, 0f) }, new SpawnPoint { localStartPos = new Vector3(10f, 0f, 0f) },
    };

    public SpawnPoint[] GetSpawnPoints() => spawns;
}

/// <summary>
/// Each point revives every player at their spawn point with full health and runs the PointStart
/// hooks; it ends when at most one team is standing. Two points win the round; the next point
/// starts a second later.
/// </summary>
public class GameFlow : MonoBehaviour, IGameModeHandler
{
    public static GameFlow instance;
    private readonly int[] points = new int[2];
    private int[] roundWinners;
    private bool pointOn;
    private float nextPointAt = float.MaxValue;

    public int[] GetRoundWinners() => roundWinners;

    /// <summary>A new game: local (both players this machine's) or online (player 1 a remote peer's).</summary>
    public static void StartGame(bool online)
    {
        if (instance == null) instance = new GameObject("GameFlow").AddComponent<GameFlow>();
        foreach (Player old in PlayerManager.instance.players) Destroy(old.gameObject);
        PlayerManager.instance.players.Clear();
        PhotonNetwork.OfflineMode = !online;
        for (int i = 0; i < 2; i++) PlayerManager.instance.players.Add(MakePlayer(i, !online || i == 0));
        Console.WriteLine($"[game] {(online ? "online" : "local")} game starts");
        instance.points[0] = instance.points[1] = 0;
        GameModeManager.RunHooks("GameStart", instance);
        instance.StartPoint();
    }

    private static Player MakePlayer(int id, bool mine)
    {
        var go = new GameObject("Player " + id);
        Player p = go.AddComponent<Player>();
        p.playerID = p.teamID = id;
        CharacterData d = p.data = go.AddComponent<CharacterData>();
        d.player = p;
        d.healthHandler = go.AddComponent<HealthHandler>();
        d.playerVel = go.AddComponent<PlayerVelocity>();
        d.input = go.AddComponent<GeneralInput>();
        d.jump = go.AddComponent<PlayerJump>();
        d.block = go.AddComponent<Block>();
        d.stunHandler = go.AddComponent<StunHandler>();
        d.stats = go.AddComponent<CharacterStatModifiers>();
        d.weaponHandler = go.AddComponent<WeaponHandler>();
        go.AddComponent<PlayerCollision>();
        go.AddComponent<SpriteRenderer>();
        d.view = go.AddComponent<PhotonView>();
        d.view.ViewID = id + 1;
        d.view.IsMine = mine;
        var gun = new GameObject("Gun");
        gun.transform.SetParent(go.transform, false);
        d.weaponHandler.gun = gun.AddComponent<Gun>();
        d.weaponHandler.gun.player = p;
        gun.AddComponent<GunAmmo>();
        p.FullReset();
        return p;
    }

    private void StartPoint()
    {
        SpawnPoint[] spawns = MapManager.instance.GetSpawnPoints();
        foreach (Player p in PlayerManager.instance.players)
        {
            p.transform.position = spawns[p.playerID].localStartPos;
            p.data.playerVel.velocity = Vector2.zero;
            p.data.dead = false;
            p.data.health = p.data.maxHealth;
            p.data.isPlaying = true;
            GunAmmo ammo = p.data.weaponHandler.gun.GetComponent<GunAmmo>();
            ammo.loaded = ammo.maxAmmo;
        }
        pointOn = true;
        nextPointAt = float.MaxValue;
        Console.WriteLine("[game] point starts");
        GameModeManager.RunHooks("PointStart", this);
    }

    private void Update()
    {
        if (!pointOn && Time.time >= nextPointAt) StartPoint();
        int[] standing = PlayerManager.instance.players.Where(p => !p.data.dead).Select(p => p.teamID).Distinct().ToArray();
        if (!pointOn || standing.Length > 1) return;
        pointOn = false;
        nextPointAt = Time.time + 1f;
        GameModeManager.RunHooks("PointEnd", this);
        if (standing.Length == 0) { Console.WriteLine("[game] point ends, nobody standing"); return; }
        int team = standing[0];
        Console.WriteLine($"[game] team {team} scores the point ({++points[team]} of 2)");
        if (points[team] < 2) return;
        points[0] = points[1] = 0;
        roundWinners = new[] { team };
        Console.WriteLine($"[game] team {team} wins the round");
        GameModeManager.RunHooks("RoundEnd", this);
    }
}
