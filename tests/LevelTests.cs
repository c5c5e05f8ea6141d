/*
 * Level tests build the scene, run one frame, play the intro and enter a level with CreatLevel,
 * then reach the running level through the static levelManager._LevelAdmin. Entering replaces the
 * level that was there. A reference kept from before compares equal to null once its level is
 * destroyed, and the tests use this to tell replacement from reuse. Engine.Frame advances the game
 * one frame at a time, and a paused or lost round shows as Time.timeScale 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>The menu after its first frame and the intro, with level 0 entered and started.</summary>
    internal static GameManager Enter()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.StartAnimPlay();
        gm.CreatLevel(0);
        Engine.Frame();
        return gm;
    }

    [Fact]
    public void EnteringALevelCopiesItAndResetsTimeCameraAndIcons()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.StartAnimPlay();
        // Camera and time scale are knocked off first, so the asserts below show that entering
        // puts them back: the camera to (17, 10, -40) and the scale to 1.
        GameObject.Find("Main Camera").transform.position = Vector3.zero;
        Time.timeScale = 0;
        gm.CreatLevel(1);
        var level = levelManager._LevelAdmin;
        Assert.True(level.gameObject.activeInHierarchy && level.LevelId == 1 && !gm.Diary.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Vector3(17, 10, -40), GameObject.Find("Main Camera").transform.position);
        Assert.True(level.Audio_open.activeSelf && !level.Audio_close.activeSelf);
        // A first run starts with 5 lives (see MenuTests) and entering spends one, so the label
        // reads 4; HPPlus(2) then gives 6, above the starting 5.
        Assert.Equal("4", gm.HPvalue.GetComponent<Text>().text);
        gm.HPPlus(2);
        Assert.Equal(6, gm.HP);
    }

    [Fact]
    public void EnteringALevelSpendsALifeAndWithoutLivesOpensTheHPPanel()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.StartAnimPlay();
        // 5 - 4 leaves one life, which entering level 0 spends, so HP and the saved HP key both
        // reach 0.
        gm.HPPlus(-4);
        gm.CreatLevel(0);
        var level = levelManager._LevelAdmin;
        Assert.True(gm.HP == 0 && level != null && PlayerPrefs.GetInt("HP") == 0);
        // With no lives left, the request opens HPPanel and keeps the same level object instead of
        // replacing it.
        gm.CreatLevel(1);
        Assert.True(gm.HPPanel.activeSelf && levelManager._LevelAdmin == level);
    }

    [Fact]
    public void RestartNextAndLeaveReplaceOrRemoveTheLevel()
    {
        var gm = Enter();
        var first = levelManager._LevelAdmin;
        // ReturnLevel destroys the level and builds a fresh one with the same LevelId; the old
        // reference then compares equal to null, as destroyed Unity objects do.
        first.ReturnLevel();
        var second = levelManager._LevelAdmin;
        Assert.True(first == null && second != null && second.LevelId == 0);
        second.NextGame();
        var third = levelManager._LevelAdmin;
        Assert.True(second == null && third.LevelId == 1);
        // With no lives, neither restarting nor going on replaces the level: third stays in place
        // and HPPanel opens.
        gm.HP = 0;
        third.ReturnLevel();
        third.NextGame();
        Assert.True(gm.HPPanel.activeSelf && third != null && levelManager._LevelAdmin == third);
        third.DestroyPrefab();
        // OpenDiary still runs on the destroyed component, since the C# object remains; by now the
        // level and the Player are gone, and the diary shows.
        third.OpenDiary();
        Assert.True(third == null && GameObject.Find("Player") == null && gm.Diary.activeSelf);
    }

    [Fact]
    public void PauseStopsMovementPatrolAndVision()
    {
        Enter();
        var level = levelManager._LevelAdmin;
        var player = GameObject.Find("Player").transform;
        var ma = GameObject.Find("Ma");
        var cone = GameObject.Find("MaVision").transform;
        // Path 1 and a stick pushed right give the player, Ma and Ma's vision cone something to
        // change, so the freeze during pause can be seen.
        ma.GetComponent<FamilyMove>().WhichPoint = 1;
        Scene.Stick(1, 0);
        Engine.Frame();
        level.OpenSettingPanel();
        Assert.True(!level.EasyTouch.activeSelf && level.SettingPanel.activeSelf && Time.timeScale == 0);
        var (p, m, c) = (player.position, ma.transform.position, cone.localEulerAngles);
        // With timeScale 0, twenty frames leave the player, Ma's patrol and the cone angle exactly
        // as they were.
        for (int i = 0; i < 20; i++) Engine.Frame();
        Assert.True(p == player.position && m == ma.transform.position && c == cone.localEulerAngles);
        level.CloesSettingPanel();
        Assert.True(level.EasyTouch.activeSelf && !level.SettingPanel.activeSelf && Time.timeScale == 1);
        Engine.Frame();
        Assert.True(p != player.position && m != ma.transform.position && c != cone.localEulerAngles);
    }

    [Fact]
    public void EventStateSetsItsPropsAndAnUnknownNameNone()
    {
        Enter();
        var level = levelManager._LevelAdmin;
        level.Event_State("pa_cry2");
        Assert.True(level.ma_angry.activeSelf && level.cry.activeSelf && !level.dizzy.activeSelf);
        level.Event_State("pa_drunk");
        Assert.True(level.dizzy.activeSelf && !level.cry.activeSelf && level.ma_angry.activeSelf);
        level.Event_State("ma_phone_come");
        // After ma_phone_come and an unknown name, sweep and amazed are on and ma_angry is off,
        // while dizzy is still on from pa_drunk.
        level.Event_State("no_such_state");
        Assert.True(level.sweep.activeSelf && level.amazed.activeSelf && !level.ma_angry.activeSelf && level.dizzy.activeSelf);
    }

    [Fact]
    public void HintsJoystickAndPanels()
    {
        var gm = Enter();
        var level = levelManager._LevelAdmin;
        // The hint swaps hint button 1 for 2, shows the hand and the text, and leaves the
        // ADManager's Example.lv at 2.
        level.ADHintBtn();
        Assert.True(!level.hintBtn1.activeSelf && level.hintBtn2.activeSelf && level.Hint_Hand.activeSelf && level.UIhintText.activeSelf);
        Assert.Equal(2, GameObject.Find("ADManager").GetComponent<Example>().lv);
        level.CloseEasyTouch();
        level.yaoganSetTrue();
        level.OpenPanle(level.SettingPanel);
        gm.OpenPanle(gm.demoPanel);
        Assert.True(!level.EasyTouch.activeSelf && level.yaogan.activeSelf && level.SettingPanel.activeSelf && gm.demoPanel.activeSelf);
        level.OpenEasyTouch();
        level.yaoganSetFalse();
        level.ShutPanle(level.SettingPanel);
        gm.ShutPanle(gm.demoPanel);
        Assert.True(level.EasyTouch.activeSelf && !level.yaogan.activeSelf && !level.SettingPanel.activeSelf && !gm.demoPanel.activeSelf);
        level.PlayButton();
        Assert.True(gm.button.isPlaying);
    }
}
