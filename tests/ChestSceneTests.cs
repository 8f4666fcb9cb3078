/*
 * Checks three scene scripts on the built level. A KeyChest must open its locked room only when E
 * is pressed beside it with the staff it needs, and an Altar must give its upgrade once. A
 * CrystalScene cutscene must light up according to its Animator's Lights value, burst, and hand
 * control back, or be skipped with Space. CrystalAlpha must set a material's alpha to half.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.SceneRunner;

public class ChestSceneTests : SceneTest
{
    static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

    /// <summary>
    /// The columns are: plain staff at the player, red staff at the player, red staff required,
    /// chest x, and expected outcome. The x 6 row expects neither opening nor the locked sound.
    /// </summary>
    [Theory]
    [InlineData(true, false, false, -6, "open")]
    [InlineData(false, false, false, -6, "locked")]
    [InlineData(true, false, true, -6, "locked")]
    [InlineData(true, true, true, -6, "open")]
    [InlineData(true, false, false, 6, "")]
    public void ChestOpensWithEBesideItGivenTheStaffItNeeds(bool staff, bool red, bool needRed, float x, string outcome)
    {
        BuildLevel();
        GameObject room = Level.Rooms[1];
        room.GetComponent<GridSystemRoom>().setUnlocked(false);
        KeyChest k = Obj("Chest", V(x, 3.5f)).AddComponent<KeyChest>();
        k._roomsToUnlock = new[] { room };
        k._chestOpenParticles = Prefab(new GameObject());
        k._requiredRedStaff = needRed;
        if (staff) GameObject.Find("Staff").transform.position = player.transform.position;
        if (red) Box("RedStaff", player.transform.position, Vector3.one, true);
        Step();
        // E goes down only after a first frame, so the next Step sees it as newly pressed, since
        // GetKeyDown needs the key held now and not in the previous frame.
        SetKey(KeyCode.E, true);
        Step(2);
        bool open = outcome == "open";
        // Opening means the room is active and the chest has one child, and the "locked" clip is
        // expected only in the locked rows.
        Assert.Equal((open, open, outcome == "locked"), (room.activeSelf, k.transform.childCount == 1, player.audio.oneShots.Any(c => c.name == "locked")));
    }

    [Fact]
    public void AltarGivesItsUpgradeOnceAtThePlayer()
    {
        BuildLevel();
        Obj("Altar", V(-5, 1)).AddComponent<Altar>()._staffUpgradePrefab = Prefab(new GameObject("Up"));
        Step();
        // Action is held on two separate frames, yet exactly one "Up" may exist, and it must be at
        // the player.
        Hold("Action", 1);
        Step();
        Hold("Action", 1);
        Assert.Equal(new[] { player.transform.position }, Object.FindObjectsOfType<Transform>().Where(t => t.name == "Up").Select(t => t.position));
    }

    CrystalScene Scene(bool atStart)
    {
        BuildLevel();
        GameObject g = Obj("Crystal", V(0, 2));
        g.AddComponent<Animator>();
        g.AddComponent<AudioScript>()._audioClips = new[] { new AudioClip { name = "Crystal Shattering" } }.ToList();
        CrystalScene c = g.AddComponent<CrystalScene>();
        c._enabledAtStart = atStart;
        var o = new GameObject[5];
        // These five particle objects become the prison, the three lights and the burst.
        for (int i = 0; i < 5; i++) (o[i] = new GameObject()).AddComponent<ParticleSystem>();
        (c._prison, c._lightOne, c._lightTwo, c._lightThree, c._lightBurst, c._player, c._mainCamera, c._UIObject, c._UIGemObject, c._GridSettings) =
            (o[0], o[1], o[2], o[3], o[4], player, GameObject.Find("Main Camera"), GameObject.Find("GameUI"), new GameObject(), GameObject.Find("GridSettings"));
        Step();
        return c;
    }

    static bool On(GameObject g) => g.GetComponent<ParticleSystem>().enableEmission;

    [Fact]
    public void CutsceneLightsUpBurstsAndHandsBackControl()
    {
        CrystalScene c = Scene(true);
        var input = player.GetComponent<WizardInputController>();
        var cam = c._mainCamera.GetComponent<CameraScript>();
        GameObject[] l = { c._lightOne, c._lightTwo, c._lightThree };
        Assert.False(input.enabled || cam.enabled || c._UIObject.activeSelf || c._GridSettings.activeSelf);
        Assert.Equal(V(0, 2.5f, -2), cam.transform.position);
        // Lights takes the values 1, 2, 3, 4 and 4.95: one to three lights are on for the first
        // three values, and none from 4 on.
        for (int i = 1; i <= 5; i++)
        {
            c.GetComponent<Animator>().SetFloat("Lights", i < 5 ? i : 4.95f);
            Step();
            Assert.Equal(i < 4 ? i : 0, l.Count(On));
        }
        Assert.Equal("Crystal Shattering", c.audio.clip.name);
        Assert.True(c._prison == null && On(c._lightBurst));
        Assert.True(input.enabled && cam.enabled && c._UIObject.activeSelf && c._GridSettings.activeSelf && !c.enabled);
    }

    [Theory, InlineData(true), InlineData(false)]
    public void SpaceSkipsAndADisabledSceneRemovesThePrisonAtOnce(bool atStart)
    {
        CrystalScene c = Scene(atStart);
        // With atStart false, the prison is already gone after the very first frame.
        Assert.Equal(!atStart, c._prison == null);
        SetKey(KeyCode.Space, true);
        Step();
        Assert.True(c._prison == null && !c.enabled && c._UIObject.activeSelf && player.GetComponent<WizardInputController>().enabled);
    }

    [Fact]
    public void CrystalAlphaSetsHalfAlpha()
    {
        GameObject g = new GameObject();
        g.AddComponent<MeshRenderer>().material.color = new Color(1, 0.5f, 0);
        g.AddComponent<CrystalAlpha>();
        Step();
        Color c = g.renderer.material.color;
        Assert.Equal((1f, 0.5f, 0f, 0.5f), (c.r, c.g, c.b, c.a));
    }
}
