// Plain stand-in for the game's guns and bullets (global namespace), not the game: a gun fires one
// bullet per Attack, bullets fly straight, hit players near them, bounce off or hit the map's edges.
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>Multipliers (1 by default) and added values; on a card they are the card's template values.</summary>
public class Gun : MonoBehaviour
{
    public float damage = 1f, attackSpeed = 1f, projectileSpeed = 1f, spread;
    public int ammo, reflects;
    public Player player;
    public Action<GameObject> ShootPojectileAction;
    private float readyAt;

    /// <summary>
    /// Fires one bullet from the player's middle toward the aim point, turned by a random angle
    /// within the spread, when not stunned, loaded and past the cooldown (0.3 s x attackSpeed).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Attack(Vector3 aim)
    {
        GunAmmo gunAmmo = GetComponent<GunAmmo>();
        if (player.data.dead || player.data.stunHandler.IsStunned || gunAmmo.loaded <= 0 || Time.time < readyAt) return false;
        readyAt = Time.time + 0.3f * attackSpeed;
        gunAmmo.Use();
        Vector3 from = player.transform.position + Vector3.up;
        float angle = Mathf.Atan2(aim.y - from.y, aim.x - from.x) + UnityEngine.Random.Range(-spread, spread) * Mathf.PI;
        var bullet = new GameObject("Bullet");
        bullet.transform.position = from;
        bullet.AddComponent<MoveTransform>().velocity = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * 60f * projectileSpeed;
        ProjectileHit hit = bullet.AddComponent<ProjectileHit>();
        hit.ownPlayer = player;
        hit.damage = 25f * damage;
        bullet.AddComponent<RayHitReflect>().reflects = reflects;
        Console.WriteLine($"[game] player {player.playerID} shoots toward {aim}");
        ShootPojectileAction?.Invoke(bullet);
        return true;
    }
}

public class GunAmmo : MonoBehaviour
{
    public int maxAmmo = 3;
    public float reloadTimeMultiplier = 1f;
    internal int loaded;
    private float reloadAt;

    /// <summary>The last round starts a reload of 1.5 s x reloadTimeMultiplier.</summary>
    internal void Use()
    {
        if (--loaded <= 0) reloadAt = Time.time + 1.5f * reloadTimeMultiplier;
    }

    private void Update()
    {
        if (loaded <= 0 && Time.time >= reloadAt) loaded = maxAmmo;
    }
}

public class MoveTransform : MonoBehaviour
{
    public Vector3 velocity;
    private void FixedUpdate() { transform.position += velocity * Time.deltaTime; }
}

public class RayHitReflect : MonoBehaviour
{
    public int reflects;
}

public class ProjectileHit : MonoBehaviour
{
    public Player ownPlayer;
    public float damage;
    public float dealDamageMultiplierr = 1f;
    private readonly float born = Time.time;

    /// <summary>After the move: a living player within reach is hit; an edge reflects the bullet or is hit.</summary>
    private void FixedUpdate()
    {
        Vector2 pos = transform.position;
        MoveTransform move = GetComponent<MoveTransform>();
        Vector2 vel = move.velocity;
        Player target = PlayerManager.instance.players.FirstOrDefault(p => p != ownPlayer && !p.data.dead
            && Vector2.Distance(pos, p.transform.position + Vector3.up * p.transform.localScale.x) < 1.2f * p.transform.localScale.x);
        if (target != null)
        {
            RPCA_DoHit(pos, -vel.normalized, vel, target.data.view.ViewID, -1, target.data.block.IsBlocking());
            return;
        }
        int wall = pos.x <= -30f ? 0 : pos.x >= 30f ? 1 : pos.y <= 0f ? 2 : pos.y >= 20f ? 3 : -1;
        Vector2 normal = wall == 0 ? Vector2.right : wall == 1 ? Vector2.left : wall == 2 ? Vector2.up : Vector2.down;
        RayHitReflect reflect = GetComponent<RayHitReflect>();
        if (wall >= 0 && reflect.reflects > 0)
        {
            reflect.reflects--;
            move.velocity = wall < 2 ? new Vector3(-vel.x, vel.y, 0f) : new Vector3(vel.x, -vel.y, 0f);
            transform.position = new Vector3(Mathf.Clamp(pos.x, -30f, 30f), Mathf.Clamp(pos.y, 0f, 20f), 0f);
            Console.WriteLine($"[game] bullet bounces off wall {wall}");
        }
        else if (wall >= 0) RPCA_DoHit(pos, normal, vel, -1, wall, false);
        else if (Time.time - born > 3f) Destroy(gameObject);
    }

    /// <summary>A player's block takes the bullet, or the player takes its damage; then the bullet is gone.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_DoHit(Vector2 hitPoint, Vector2 hitNormal, Vector2 vel, int viewID, int colliderID, bool wasBlocked)
    {
        Player target = PlayerManager.instance.players.FirstOrDefault(p => p.data.view.ViewID == viewID);
        if (target == null) Console.WriteLine($"[game] bullet hits wall {colliderID} at {hitPoint}");
        else if (wasBlocked)
        {
            Console.WriteLine($"[game] player {target.playerID} blocks a bullet");
            target.data.block.BlockProjectileAction?.Invoke(gameObject, vel, hitPoint);
        }
        else target.data.healthHandler.CallTakeDamage(vel.normalized * damage * dealDamageMultiplierr, hitPoint, gameObject, ownPlayer, true);
        Destroy(gameObject);
    }
}
