// Plain stand-in for the game's player classes (global namespace), not the game: one flat map with
// a floor at y = 0, walls at x = -30 and 30 and a ceiling at y = 20, plain fixed numbers, and each
// member doing its simple work on the values given. Positions are the player's feet.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public class Player : MonoBehaviour
{
    public int playerID;
    public int teamID;
    public CharacterData data;

    /// <summary>Every stat back to its base, then the cards in data.currentCards applied again.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FullReset() { data.stats.Rebuild(); }
}

public class CharacterData : MonoBehaviour
{
    public Player player;
    public float health = 100f, maxHealth = 100f;
    public bool dead, isPlaying, isGrounded;
    public float sinceGrounded;
    public PhotonView view;
    public PlayerVelocity playerVel;
    public GeneralInput input;
    public WeaponHandler weaponHandler;
    public HealthHandler healthHandler;
    public Block block;
    public PlayerJump jump;
    public CharacterStatModifiers stats;
    public StunHandler stunHandler;
    public Player lastSourceOfDamage;
    public List<CardInfo> currentCards = new List<CardInfo>();
}

public class HealthHandler : MonoBehaviour
{
    private CharacterData Data => GetComponent<CharacterData>();

    /// <summary>Health goes down by the damage's length; at 0 a lethal hit kills through the view's RPC.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CallTakeDamage(Vector2 damage, Vector2 position, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true)
    {
        CharacterData data = Data;
        if (data.dead) return;
        float before = data.health;
        data.health -= damage.magnitude;
        if (damagingPlayer != null) data.lastSourceOfDamage = damagingPlayer;
        data.stats.WasDealtDamageAction?.Invoke(damage, damagingPlayer == data.player);
        Console.WriteLine($"[game] player {data.player.playerID} hit by {(damagingPlayer != null ? "player " + damagingPlayer.playerID : "no one")}: health {before:0.0} -> {data.health:0.0}");
        if (data.health <= 0f && lethal)
            data.view.RPC(data.stats.remainingRespawns > 0 ? "RPCA_Die_Phoenix" : "RPCA_Die", RpcTarget.All, damage.normalized);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_Die(Vector2 deathDirection)
    {
        Data.dead = true;
        Console.WriteLine($"[game] player {Data.player.playerID} dies");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_Die_Phoenix(Vector2 deathDirection)
    {
        Data.stats.remainingRespawns--;
        Data.health = Data.maxHealth;
        Console.WriteLine($"[game] player {Data.player.playerID} dies and respawns");
    }

    public void Heal(float amount) { Data.health = Mathf.Min(Data.maxHealth, Data.health + amount); }

    public void TakeForce(Vector2 force, ForceMode2D forceMode, bool forceIgnoreMass, bool ignoreBlock, float setFlying)
    {
        Data.playerVel.velocity += force / Data.playerVel.mass;
    }
}

public class PlayerVelocity : MonoBehaviour
{
    internal Vector2 velocity;
    internal float mass = 100f;

    /// <summary>Steers toward the input, falls, moves, stops at the map's edges and keeps the grounded state.</summary>
    private void FixedUpdate()
    {
        CharacterData data = GetComponent<CharacterData>();
        if (data.dead) return;
        float dt = Time.deltaTime;
        velocity.x += (data.input.direction.x * data.stats.movementSpeed * 10f - velocity.x) * Mathf.Min(1f, 8f * dt);
        velocity.y -= 40f * dt;
        Vector3 p = transform.position + (Vector3)(velocity * dt);
        PlayerCollision collision = GetComponent<PlayerCollision>();
        if (collision.ignoreFrames > 0) collision.ignoreFrames--;
        else
        {
            if (p.y <= 0f) { p.y = 0f; velocity.y = Mathf.Max(0f, velocity.y); }
            if (p.y >= 20f) { p.y = 20f; velocity.y = Mathf.Min(0f, velocity.y); }
            if (Mathf.Abs(p.x) >= 29.5f) { p.x = Mathf.Clamp(p.x, -29.5f, 29.5f); velocity.x = 0f; }
        }
        transform.position = p;
        bool grounded = p.y <= 0f && velocity.y <= 0f;
        if (grounded) data.jump.jumpsLeft = data.stats.numberOfJumps;
        data.isGrounded = grounded;
        data.sinceGrounded = grounded ? 0f : data.sinceGrounded + dt;
    }
}

public class PlayerCollision : MonoBehaviour
{
    internal int ignoreFrames;
    public void IgnoreWallForFrames(int frames) { ignoreFrames = frames; }
}

public class GeneralInput : MonoBehaviour
{
    public Vector3 direction;
    /// <summary>The host's horizontal input for this player, -1 to 1.</summary>
    public float move;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        direction = GetComponent<StunHandler>().IsStunned ? Vector3.zero : new Vector3(Mathf.Clamp(move, -1f, 1f), 0f, 0f);
    }
}

public class PlayerJump : MonoBehaviour
{
    public Action JumpAction;
    internal int jumpsLeft;

    /// <summary>On the floor, or in the air while jumps are left; not while stunned.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Jump(bool forceJump = false, float multiplier = 1f)
    {
        CharacterData data = GetComponent<CharacterData>();
        if (data.dead || data.stunHandler.IsStunned || (!data.isGrounded && jumpsLeft <= 0)) return;
        jumpsLeft = (data.isGrounded ? data.stats.numberOfJumps : jumpsLeft) - 1;
        data.playerVel.velocity.y = 20f * data.stats.jump * multiplier;
        Console.WriteLine($"[game] player {data.player.playerID} jumps");
        JumpAction?.Invoke();
    }
}

public class BlockTrigger
{
    public enum BlockTriggerType { Default }
}

public class Block : MonoBehaviour
{
    public float cdMultiplier = 1f;
    public Action<BlockTrigger.BlockTriggerType> BlockAction;
    public Action<GameObject, Vector3, Vector3> BlockProjectileAction;
    private float blockingUntil, readyAt;

    /// <summary>When ready, blocks for 0.3 s; ready again after 2 s x cdMultiplier.</summary>
    public void TryBlock()
    {
        if (Time.time < readyAt) return;
        blockingUntil = Time.time + 0.3f;
        readyAt = Time.time + 2f * cdMultiplier;
        Console.WriteLine($"[game] {name} blocks");
        BlockAction?.Invoke(BlockTrigger.BlockTriggerType.Default);
    }

    public bool IsBlocking() => Time.time < blockingUntil;
}

public class StunHandler : MonoBehaviour
{
    private float stunnedUntil;
    public bool IsStunned => Time.time < stunnedUntil;

    public void AddStun(float seconds)
    {
        stunnedUntil = Mathf.Max(stunnedUntil, Time.time + seconds);
        Console.WriteLine($"[game] {name} stunned for {seconds}s");
    }
}

public class WeaponHandler : MonoBehaviour
{
    public Gun gun;
}

public class Gravity : MonoBehaviour { }

/// <summary>Multipliers (1 by default) and added counts; on a card they are the card's template values.</summary>
public class CharacterStatModifiers : MonoBehaviour
{
    public float movementSpeed = 1f, health = 1f, sizeMultiplier = 1f, jump = 1f;
    public int numberOfJumps, remainingRespawns;
    public Action<Vector2, bool> WasDealtDamageAction;

    private void ConfigureMassAndSize()
    {
        transform.localScale = Vector3.one * sizeMultiplier;
        GetComponent<PlayerVelocity>().mass = 100f * sizeMultiplier;
    }

    /// <summary>Applies a taken card's template stats to this player: only what the card sets changes.</summary>
    internal void Apply(CardInfo card)
    {
        CharacterData data = GetComponent<CharacterData>();
        var s = card.GetComponent<CharacterStatModifiers>();
        var g = card.GetComponent<Gun>();
        Gun gun = data.weaponHandler.gun;
        data.maxHealth *= s.health;
        data.health *= s.health;
        movementSpeed *= s.movementSpeed;
        sizeMultiplier *= s.sizeMultiplier;
        jump *= s.jump;
        numberOfJumps += s.numberOfJumps;
        gun.damage *= g.damage;
        gun.attackSpeed *= g.attackSpeed;
        gun.projectileSpeed *= g.projectileSpeed;
        gun.spread += g.spread;
        gun.reflects += g.reflects;
        gun.GetComponent<GunAmmo>().maxAmmo += g.ammo;
        data.block.cdMultiplier *= card.GetComponent<Block>().cdMultiplier;
        ConfigureMassAndSize();
    }

    /// <summary>Every stat back to its base, then the player's cards again, with full health and ammo.</summary>
    internal void Rebuild()
    {
        CharacterData data = GetComponent<CharacterData>();
        Gun gun = data.weaponHandler.gun;
        GunAmmo ammo = gun.GetComponent<GunAmmo>();
        movementSpeed = health = sizeMultiplier = jump = 1f;
        numberOfJumps = 1;
        remainingRespawns = 0;
        gun.damage = gun.attackSpeed = gun.projectileSpeed = 1f;
        gun.spread = 0f;
        gun.reflects = 0;
        ammo.maxAmmo = 3;
        ammo.reloadTimeMultiplier = 1f;
        data.block.cdMultiplier = 1f;
        data.maxHealth = 100f;
        ConfigureMassAndSize();
        foreach (CardInfo card in data.currentCards) Apply(card);
        data.health = data.maxHealth;
        ammo.loaded = ammo.maxAmmo;
    }
}
