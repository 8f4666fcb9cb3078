/*
 * Tests enemy behaviour on the built level. The constructor, which xUnit runs anew for each test,
 * adds a PrefabManager with two potion prefabs kept out of the scene. Foe makes an enemy of the
 * named type with a model Animator, two waypoints at one height, a sight radius of 4 and an attack
 * radius of 2. Hit drops a "DamagingSpell" box on the enemy for one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class EnemyTests : SceneTest
{
    public EnemyTests()
    {
        BuildLevel();
        var pm = new GameObject("PrefabManager").AddComponent<PrefabManager>();
        pm.healthPotionPrefab = Potion();
        pm.manaPotionPrefab = Potion();
    }

    /// <summary>
    /// Prefab takes the object and its children out of the scene list, so the potion takes no part
    /// in stepped frames.
    /// </summary>
    static GameObject Potion() => Prefab(Box("Potion", Vector3.zero, Vector3.one, true).AddComponent<PickupScript>().gameObject);

    static EnemyAI Foe(string kind, float x0, float x1, float y, bool spawned = true)
    {
        var e = (EnemyAI)Box("Foe", new Vector3(x0, y, 0), Vector3.one).AddComponent(kind);
        Obj("Model", Vector3.zero, null, e.gameObject).AddComponent<Animator>();
        e.wayPoints = new[] { Obj("W0", new Vector3(x0, y, 0)), Obj("W1", new Vector3(x1, y, 0)) };
        e.spawnedAtStart = spawned;
        e.sightRadius = 4;
        e.attackRadius = 2;
        return e;
    }

    static void Hit(EnemyAI e) { Box("Spell", e.transform.position, Vector3.one, true, "DamagingSpell"); Step(); }

    int Health => player.GetComponent<HealthManager>().health;
    Vector3 At(Component c) => c.transform.position;

    [Fact]
    public void GroundEnemyChasesWithinItsWaypointsAttacksAndDiesToASpell()
    {
        var e = Foe("GroundEnemy", -9.5f, -1, 0.5f);
        var o = Foe("GroundEnemy", -3, 0, 0);
        Step(12);
        Assert.True(At(e) == new Vector3(-8.5f, 0, 0));
        // 5/60 is the distance that 5 units per second covers in one of the stub's 1/60 s frames.
        Assert.Equal(-3 - 5 / 60f, At(o).x, 3);
        Step(100);
        Assert.True(e.GetComponentInChildren<Animator>().GetBool("Attack"));
        Assert.Equal(3, Health);
        Hit(e);
        Assert.True(e == null);
        Assert.Equal("death", player.audio.oneShots.Last().name);
    }

    [Theory]
    [InlineData("GroundEnemy")]
    [InlineData("FlyingEnemy")]
    public void PatrolsBetweenWaypointsUnlessNotSpawnedAtStart(string kind)
    {
        var e = Foe(kind, 100, 104, 5);
        var idle = Foe(kind, 100, 104, 8, false);
        Step(60);
        // Starting at x 100 and heading toward 104, the enemy must read x 103 after 1 s and again
        // 40 frames later.
        Assert.Equal(103, At(e).x, 2);
        Step(40);
        Assert.Equal(103, At(e).x, 2);
        Assert.False(idle.gameObject.activeSelf);
    }

    [Fact]
    public void FlyingEnemyAttacksAtItsRateAndGoesBackToWhereItBrokeOff()
    {
        var e = Foe("FlyingEnemy", 2, -8, 3);
        var at = At(e);
        // Steps until sightRadius reaches 20 or 200 frames pass; at keeps the position from before
        // the last step, which is where the enemy must later return.
        for (int i = 0; i < 200 && e.sightRadius < 20; i++) { at = At(e); Step(); }
        Step(100);
        Assert.Equal(3, Health);
        player.transform.position = new Vector3(60, 1, 0);
        for (int i = 0; i < 60 && At(e) != at; i++) Step();
        Assert.True(At(e) == at);
    }

    [Theory]
    [InlineData(10, "HealthPotionPickup")]
    [InlineData(8, "ManaPotionPickup")]
    [InlineData(0, null)]
    public void FlinchesWhenHitThenDropsByTheRatesAtZero(int seed, string drop)
    {
        var e = Foe("GroundEnemy", 100, 104, 5);
        e.health = 2;
        Step();
        Hit(e);
        Assert.True(e.GetComponentInChildren<Animator>().GetBool("Flinch"));
        Assert.Null(GameObject.FindWithTag("DamagingSpell"));
        // Setting the seed recreates the stub's generator, so each seed gives the same roll on
        // every run: 10 drops a health potion, 8 a mana potion and 0 nothing.
        Random.seed = seed;
        Hit(e);
        Assert.True(e == null);
        var p = GameObject.FindObjectsOfType<PickupScript>().SingleOrDefault();
        Assert.Equal(drop, p?.name);
        Step(2);
        if (p != null) Assert.Equal(10, p.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void DeathReplacementSitsOnTheGroundAndPlaysDeath()
    {
        var e = Foe("GroundEnemy", 100, 104, 5);
        e.spawnAtDeath = Prefab(Obj("Bones", Vector3.zero).AddComponent<Animator>().gameObject);
        Step();
        Vector3 at = At(e);
        Hit(e);
        Assert.True(e == null);
        var r = GameObject.Find("Bones(Clone)");
        // The clone must sit half a unit below where the enemy stood.
        Assert.True(r.transform.position == at + Vector3.down / 2);
        Assert.True(r.GetComponent<Animator>().GetBool("Death"));
    }

    float Pace(Transform t)
    {
        float x = t.position.x;
        SceneRunner.Step();
        return t.position.x - x;
    }

    [Fact]
    public void HitEnemySlowedForSlowDuration()
    {
        GameObject e = Box("Skeleton", new Vector3(100, 50, 0), Vector3.one);
        e.AddComponent<Animator>();
        GroundEnemy g = e.AddComponent<GroundEnemy>();
        g.wayPoints = new[] { Obj("A", e.transform.position), Obj("B", new Vector3(200, 50, 0)) };
        g.spawnedAtStart = true;
        g.health = 3;
        g.slowDuration = 2;
        SceneRunner.Step(2);
        Box("Bolt", e.transform.position, Vector3.one, true, "DamagingSpell");
        // 90 frames (1.5 s) after the bolt the pace must be the slowed one, and after 60 more
        // frames (2.5 s in all) the default one again.
        SceneRunner.Step(90);
        // Pace is the change in x over one frame, so the expected value is a per-second speed
        // divided by 60.
        Assert.Equal(g.slowedSpeed / 60, Pace(e.transform), 4);
        SceneRunner.Step(60);
        Assert.Equal(g.defaultSpeed / 60, Pace(e.transform), 4);
    }
}
