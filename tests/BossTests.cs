/*
 * Drives the boss fight frame by frame. Setup places an inactive boss with an animated model, a
 * weak point at x 5 and a hidden damage point at x 7, gives it to a BossSpawner as its prefab and
 * holds Space for one frame. The helpers hit a point with a "Fireball" box that lasts one frame,
 * or put a BossDamager on the player. Tests then read the boss's height, facing, Animator flags
 * and both health values.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class BossTests : SceneTest
{
    BossAI ai;
    Animator anim;
    GameObject weak, dmg;

    void Setup()
    {
        BuildLevel();
        var boss = Obj("Boss", new Vector3(5, 3, 0));
        anim = Obj("Model", Vector3.zero, null, boss).AddComponent<Animator>();
        ai = boss.AddComponent<BossAI>();
        ai.player = player;
        ai.weakPoint = weak = Point(5, false);
        ai.damagePoint = dmg = Point(7, true);
        dmg.SetActive(false);
        boss.SetActive(false);
        new GameObject().AddComponent<BossSpawner>().prefab = boss;
        SetKey(KeyCode.Space, true);
        Step();
    }

    /// <summary>
    /// The point is parented to ai's object, so ai must be assigned first, as Setup does.
    /// </summary>
    GameObject Point(float x, bool hurt)
    {
        var g = Box("Point", new Vector3(x, 5, 0), Vector3.one, true, null, ai.gameObject);
        var w = g.AddComponent<BossWeakPoint>();
        w.bossScript = ai;
        w.inflictDamage = hurt;
        return g;
    }

    int Health => player.GetComponent<HealthManager>().health;
    float Y => ai.transform.position.y;

    static void Fire(GameObject at) { var f = Box("Fireball", at.transform.position, Vector3.one); Step(); Object.Destroy(f); }

    void Stun(int wait) { Step(wait); Fire(weak); Step(100); }

    void Touch() { var d = Box("Damager", player.transform.position, Vector3.one, true); d.AddComponent<BossDamager>().boss = ai; Step(); Object.Destroy(d); }

    [Fact]
    public void SpaceBringsTheBossUpToTurnToThePlayerAndAttackOnTimers()
    {
        Setup();
        ai.rotationCooldown = 1;
        Step(2);
        Assert.True(Y < 3 && Y > -3.5f);
        // 215 frames is about 3.6 s at the stub's 60 frames per second.
        Step(215);
        Assert.Equal(3, Y, 3);
        Assert.True(ai.transform.forward == Vector3.left);
        Assert.False(anim.GetBool("Attack1_t") || anim.GetBool("Attack2_t"));
        Step(290);
        Assert.True(anim.GetBool("Attack1_t") && anim.GetBool("Attack2_t"));
        // x 8 lies to the right of the boss at x 5, so the boss must turn to face right.
        player.transform.position = new Vector3(8, 1, 0);
        Step(90);
        Assert.True(ai.transform.forward == Vector3.right);
    }

    [Fact]
    public void FireballsStunAndHurtItAndItsDamagerHurtsOnlyWhileNotStunned()
    {
        Setup();
        Stun(500);
        Assert.Equal(-3.5f, Y, 3);
        Assert.True(dmg.activeSelf && !weak.activeSelf);
        Assert.True(anim.GetBool("Flinch1_t") || anim.GetBool("Flinch2_t"));
        // While the boss is stunned the touch costs nothing and health stays 5; after recovery the
        // same touch costs one point.
        Touch();
        Assert.Equal(5, Health);
        Step(500);
        Assert.Equal(3, Y, 3);
        Assert.False(dmg.activeSelf);
        Touch();
        Assert.Equal(4, Health);
        Stun(3);
        Fire(dmg);
        Assert.Equal(2, ai.health);
        Step(100);
        Assert.Equal(3, Y, 3);
        Assert.False(dmg.activeSelf);
    }

    [Fact]
    public void AtZeroHealthItPlaysDeathAndIsDestroyedOnceBackInIdle()
    {
        Setup();
        ai.health = 1;
        Stun(500);
        Fire(dmg);
        Assert.True(anim.GetBool("Death_t"));
        Step(30);
        // The boss must outlive the Death state and be destroyed only once the Animator is back in
        // Idle.
        anim.Play("Death");
        Step();
        Assert.False(ai == null);
        anim.Play("Idle");
        Step();
        Assert.True(ai == null);
    }

    [Fact]
    public void ABlockerDestroysFireballsOnly()
    {
        // This test runs without Setup, and the Rock box at the same spot must survive.
        Box("Blocker", Vector3.zero, Vector3.one, true).AddComponent<FireballBlocker>();
        var f = Box("Fireball", Vector3.zero, Vector3.one);
        var r = Box("Rock", Vector3.zero, Vector3.one);
        Step();
        Assert.True(f == null && r != null);
    }
}
