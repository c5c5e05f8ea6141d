/*
 * Vision-cone tests in level 0. Ma's cone turns from green to red while the player stays in it and
 * then loses the round. A wall cuts the rays. Ma seeing Pa smoke starts a walk to Pa, and Pa's
 * cone reacts once to the wine. Objects are placed straight into the cones, and frames are counted
 * with Scene.RunUntil to pin down the timing.
 */
using BelneVik.StealthLOS;
using UnityEngine;
using Xunit;

public class VisionTests
{
    static GameObject Find(string name) => GameObject.Find(name);

    [Fact]
    public void MaSeesThePlayerFromGreenToRedUntilTheRoundIsLost()
    {
        var gm = LevelTests.Enter();
        var cone = Find("MaVision").GetComponent<Ma_Vision2D>();
        var material = cone.GetComponent<Renderer>().material;
        var player = Find("Player");
        player.transform.position = new Vector3(8.5f, 0, 0);
        // The player at (8.5, 0) is in Ma's cone: anger starts within 5 frames with green full and
        // red below 1, and the angry icon and sound come on.
        Assert.True(Scene.RunUntil(() => cone.angry, 5));
        Assert.True(material.color.g == 1 && material.color.r < 1 && cone.maAngry.activeSelf && gm.Ma_angry.isPlaying);
        for (int i = 0; i < 100; i++) Engine.Frame();
        // One frame out of sight clears the anger.
        player.transform.position = Vector3.zero;
        Engine.Frame();
        Assert.False(cone.angry || cone.maAngry.activeSelf);
        player.transform.position = new Vector3(8.5f, 0, 0);
        // Back in view, the round is not lost within 145 frames but is lost within the next 10, so
        // sight must last about 146 to 155 frames; by then the colour is full red.
        Assert.False(Scene.RunUntil(() => cone.endLosePanel.activeSelf, 145));
        Assert.True(Scene.RunUntil(() => cone.endLosePanel.activeSelf, 10));
        Assert.True(material.color.r == 1 && material.color.g < 1);
        Assert.True(cone.lose.activeSelf && Time.timeScale == 0 && !levelManager._LevelAdmin.EasyTouch.activeSelf);
    }

    [Fact]
    public void AWallStopsTheRaysAndHidesThePlayer()
    {
        LevelTests.Enter();
        var cone = Find("MaVision").GetComponent<Ma_Vision2D>();
        // With the wall between Ma and the player, 30 frames bring no anger.
        Find("Wall").transform.position = new Vector3(8.5f, -1, 0);
        Find("Player").transform.position = new Vector3(8.5f, 0, 0);
        for (int i = 0; i < 30; i++) Engine.Frame();
        Assert.False(cone.angry || cone.endLosePanel.activeSelf);
        var vertices = cone.GetComponent<MeshFilter>().mesh.vertices;
        // With the wall in place, vertex 7 lies 0.85 to 0.95 from the mesh origin.
        Assert.Equal(14, vertices.Length);
        Assert.InRange(vertices[7].magnitude, 0.85f, 0.95f);
    }

    [Fact]
    public void MaSeeingPaSmokingStopsBothThenSendsMaToPa()
    {
        LevelTests.Enter();
        var level = levelManager._LevelAdmin;
        var cone = Find("MaVision").GetComponent<Ma_Vision2D>();
        var ma = Find("Ma");
        var pa = Find("Pa");
        var paSmoking = Find("PaSmoking");
        // Seeing PaSmoking turns on Pa's cry, Ma's anger, pa_collider and BreakSmoke. It halts
        // both patrols, sets both dialogues to 3, makes Pa Ma's point 3 and turns Ma to 270.
        paSmoking.transform.position = new Vector3(8.5f, 0, 0);
        Engine.Frame();
        Assert.True(level.cry.activeSelf && level.ma_angry.activeSelf && cone.pa_collider.activeSelf && cone.BreakSmoke.activeSelf);
        Assert.False(ma.GetComponent<FamilyMove>().enabled || pa.GetComponent<FamilyMove>().enabled);
        Assert.True(ma.GetComponent<TestDialogue>().DialogueID == 3 && pa.GetComponent<TestDialogue>().DialogueID == 3);
        Assert.Same(pa, ma.GetComponent<FamilyMove>().pointsGos[3]);
        Assert.Equal(270, ma.transform.eulerAngles.z, 1);
        // Once PaSmoking hides, time_smoke is at least 110 and Ma walks point 3 again; setting her
        // back to 0 sticks, so the switch happens only once.
        Assert.True(Scene.RunUntil(() => !paSmoking.activeSelf));
        Assert.True(cone.time_smoke >= 110 && ma.GetComponent<FamilyMove>().enabled && ma.GetComponent<FamilyMove>().WhichPoint == 3);
        ma.GetComponent<FamilyMove>().WhichPoint = 0;
        Engine.Frame();
        Assert.Equal(0, ma.GetComponent<FamilyMove>().WhichPoint);
        ma.GetComponent<FamilyMove>().WhichPoint = 3;
        // With point 3 being Pa, Ma walks to him within 200 frames and hides, and FightFlow
        // appears.
        Assert.True(Scene.RunUntil(() => !ma.activeSelf, 200));
        Assert.True(Find("FightFlow") != null);
    }

    [Fact]
    public void PaSeesThePlayerAndOnceSwitchesPathAndDialogueOnTheWine()
    {
        var gm = LevelTests.Enter();
        var cone = Find("PaVision").GetComponent<Pa_Vision2D>();
        var pa = Find("Pa");
        var wine = Find("Pa_Wine");
        Find("Player").transform.position = new Vector3(12, 0, 0);
        // Pa shows anger and cries as soon as he sees the player, but unlike Ma's cone, 100 frames
        // of sight do not lose the round.
        Assert.True(Scene.RunUntil(() => cone.paAngry.activeSelf, 5) && gm.Pa_cry.isPlaying);
        for (int i = 0; i < 100; i++) Engine.Frame();
        Assert.False(cone.endLosePanel.activeSelf);
        Find("Player").transform.position = Vector3.zero;
        // The wine in Pa's cone switches him to path 1 and dialogue 2; setting 0 again sticks, so
        // this fires only once.
        wine.transform.position = new Vector3(12, 0, 0);
        Engine.Frame();
        Assert.True(pa.GetComponent<FamilyMove>().WhichPoint == 1 && pa.GetComponent<TestDialogue>().DialogueID == 2);
        pa.GetComponent<FamilyMove>().WhichPoint = 0;
        Engine.Frame();
        Assert.Equal(0, pa.GetComponent<FamilyMove>().WhichPoint);
    }

    [Fact]
    public void ConeRemovesItselfWhenItsTargetIsGone()
    {
        LevelTests.Enter();
        var cone = Find("PaVision").GetComponent<Pa_Vision2D>();
        cone.target = Find("Pa_Wine");
        // With its target destroyed, the cone destroys its own object on the next frame.
        Object.Destroy(cone.target);
        Engine.Frame();
        Assert.True(cone == null && Find("PaVision") == null);
    }
}
