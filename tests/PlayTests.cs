/*
 * Play tests in level 0 cover the player's joystick movement, losing by touching a family member,
 * Ma's and Pa's patrols, and the door, vase, smoking trigger and room shade. Each test moves
 * objects straight to chosen positions and runs frames, so the physics step sends the enter
 * messages. Scene.RunUntil reports whether a condition came true within a frame budget, which is
 * how waits and arrivals are checked.
 */
using UnityEngine;
using Xunit;

public class PlayTests
{
    static GameObject Find(string name) => GameObject.Find(name);

    [Fact]
    public void StickMovesAndTurnsThePlayerAtItsSpeed()
    {
        var gm = LevelTests.Enter();
        var player = Find("Player").GetComponent<PlayerMove>();
        // One frame with the stick fully right moves the player 0.04 along x at the starting
        // speed.
        Scene.Stick(1, 0);
        Engine.Frame();
        Assert.Equal(0.04f, player.transform.position.x, 4);
        Assert.True(gm.walk.isPlaying && player.MoveAnim.activeSelf);
        // Facing right gives a z angle between 270 and 359.
        Assert.InRange(player.transform.eulerAngles.z, 270, 359);
        // After SetSpeed(4), one frame adds 0.08, twice the first step, so x goes from 0.04 to
        // 0.12.
        player.SetSpeed(4);
        Engine.Frame();
        Assert.Equal(0.12f, player.transform.position.x, 4);
    }

    [Fact]
    public void ReleasingTheStickStopsWalkSoundAndTurn()
    {
        var gm = LevelTests.Enter();
        var player = Find("Player").GetComponent<PlayerMove>();
        Scene.Stick(1, 0);
        Engine.Frame();
        Scene.Release();
        var (position, turn) = (player.transform.position, player.transform.eulerAngles);
        // Five frames after release leave position and turn unchanged, with the walk sound and
        // animation off and touchup set.
        for (int i = 0; i < 5; i++) Engine.Frame();
        Assert.True(!gm.walk.isPlaying && !player.MoveAnim.activeSelf && player.touchup);
        Assert.True(position == player.transform.position && turn == player.transform.eulerAngles);
    }

    [Fact]
    public void FamilyTouchLosesTheRoundButOtherBodiesDoNot()
    {
        var gm = LevelTests.Enter();
        var level = levelManager._LevelAdmin;
        var player = Find("Player").GetComponent<PlayerMove>();
        // A wall overlapping the player is a body that must not end the round.
        Find("Wall").transform.position = new Vector3(0, 0.3f, 0);
        Engine.Frame();
        Assert.True(!player.endLosePanel.activeSelf && Time.timeScale == 1);
        // Ma overlapping the player ends the round: the lose panel shows, the joystick hides, time
        // stops and the lose sound plays.
        Find("Ma").transform.position = new Vector3(0.6f, 0, 0);
        Engine.Frame();
        Assert.True(player.endLosePanel.activeSelf && player.lose.activeSelf && !level.EasyTouch.activeSelf);
        Assert.True(Time.timeScale == 0 && gm.lose.isPlaying);
    }

    [Fact]
    public void PatrolWalksWaitsLoopsAndSwitchesPath()
    {
        LevelTests.Enter();
        var ma = Find("Ma").transform;
        var move = ma.GetComponent<FamilyMove>();
        // On path 1, a turns on within 20 frames. Ma then reaches (8.5, -3) exactly and a turns
        // off while she is still there. She goes on to (8.5, -2) and back to (8.5, -3).
        move.WhichPoint = 1;
        Assert.True(Scene.RunUntil(() => move.a.activeSelf, 20));
        Assert.True(Scene.RunUntil(() => ma.position == new Vector3(8.5f, -3, 0)));
        Assert.True(Scene.RunUntil(() => !move.a.activeSelf, 20) && ma.position == new Vector3(8.5f, -3, 0));
        Assert.True(Scene.RunUntil(() => ma.position == new Vector3(8.5f, -2, 0), 100));
        Assert.True(Scene.RunUntil(() => ma.position == new Vector3(8.5f, -3, 0), 100));
        var pa = Find("Pa").transform;
        pa.GetComponent<FamilyMove>().WhichPoint = 1;
        // On arrival at the end of Pa's path 1 at (12, -5), his z angle is near 180.
        Assert.True(Scene.RunUntil(() => pa.position == new Vector3(12, -5, 0)));
        Assert.InRange(pa.eulerAngles.z, 150, 210);
    }

    [Fact]
    public void DoorMovesCameraAndPlayerForThePlayerOnly()
    {
        LevelTests.Enter();
        var door = Find("Door").GetComponent<BoxCollider2D>();
        var back = Find("DoorBack").GetComponent<BoxCollider2D>();
        // Ma on the door does not use it; only the player does.
        Find("Ma").transform.position = new Vector3(2, 0.8f, 0);
        Engine.Frame();
        Assert.True(door.enabled && !back.enabled);
        Find("Player").transform.position = new Vector3(1.5f, 0, 0);
        Engine.Frame();
        Assert.True(!door.enabled && back.enabled);
        // The door moves the camera 20 along x from the level's (17, 10, -40), puts the player at
        // (6, 0, 0) and swaps which door collider is enabled.
        Assert.Equal(new Vector3(37, 10, -40), Find("Main Camera").transform.position);
        Assert.Equal(new Vector3(6, 0, 0), Find("Player").transform.position);
    }

    [Fact]
    public void VaseBreaksOnceAndSwitchesDialogueAndPath()
    {
        var gm = LevelTests.Enter();
        var vase = Find("Vase").GetComponent<vase>();
        var ma = Find("Ma");
        // (6.3, 0) puts the player on the vase.
        Find("Player").transform.position = new Vector3(6.3f, 0, 0);
        Engine.Frame();
        Assert.True(vase.activeTrue1.activeSelf && vase.activeTrue4.activeSelf && !vase.activeFalse1.activeSelf && !vase.activeFalse4.activeSelf);
        Assert.True(ma.GetComponent<TestDialogue>().DialogueID == 1 && ma.GetComponent<FamilyMove>().WhichPoint == 1);
        // Breaking disables the vase's collider, so it cannot break a second time.
        Assert.True(gm.vase_break.isPlaying && !vase.GetComponent<BoxCollider2D>().enabled);
        Assert.True(ma.GetComponent<TestDialogue>().Dialogues[1].activeSelf);
        // Leaving and coming back with DialogueID set to 2 shows Ma's dialogue 2 and hides
        // dialogue 1.
        ma.GetComponent<TestDialogue>().DialogueID = 2;
        Find("Player").transform.position = Vector3.zero;
        Engine.Frame();
        Find("Player").transform.position = new Vector3(6.3f, 0, 0);
        Engine.Frame();
        Assert.True(ma.GetComponent<TestDialogue>().Dialogues[2].activeSelf && !ma.GetComponent<TestDialogue>().Dialogues[1].activeSelf);
    }

    [Fact]
    public void MaReachingTheSmokingTriggerStartsTheFight()
    {
        var gm = LevelTests.Enter();
        var fight = Find("Fight");
        Assert.Null(fight);
        var ma = Find("Ma");
        var pa = Find("Pa");
        // At (11, -2), Ma meets the smoking trigger. Ma, Pa and their texts hide, and the fight
        // shows at FightFlow with its sound.
        ma.transform.position = new Vector3(11, -2, 0);
        Engine.Frame();
        var smoking = Find("Smoking").GetComponent<Ma_Pa_Smoking>();
        Assert.True(smoking.fight.activeSelf && gm.fight.isPlaying);
        Assert.True(!ma.activeSelf && !pa.activeSelf && !smoking.family_ma_text.activeSelf && !smoking.family_pa_text.activeSelf);
        Assert.Equal(smoking.fight.transform.position, Find("FightFlow").transform.position);
    }

    [Fact]
    public void ShadeFollowsItsObjectAndConesDrawAtOrderSeven()
    {
        LevelTests.Enter();
        var room = Find("Room");
        var shade = room.GetComponent<Shade>().shade;
        Assert.True(shade.activeSelf);
        // Hiding the room hides its shade at once, with no frame run.
        room.SetActive(false);
        Assert.False(shade.activeSelf);
        Assert.Equal(7, Find("MaVision").GetComponent<MeshRenderer>().sortingOrder);
    }
}
