/*
 * Menu tests for the GameManager check the level icons, lives and intro after the first frame, and
 * how winning, rewarded ads, the demo reset and mute change them. Progress is held in LevelLabel,
 * one code for each of 32 levels, and saved in PlayerPrefs with the level index as the key. Icon
 * reads one icon's state back from its Button, its Image colour and its pass and AD children.
 * Saved progress is tested by seeding PlayerPrefs after Build and before the first frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// Searches only direct children by name; First throws when none matches, which fails the test.
    /// </summary>
    internal static GameObject Child(GameObject go, string name) =>
        go.transform.Cast<Transform>().First(t => t.gameObject.name == name).gameObject;

    static void Icon(GameManager gm, int i, bool button, bool white, bool pass, bool ad)
    {
        var icon = gm.LevelLabelPrefab[i];
        Assert.Equal(button, icon.GetComponent<Button>().enabled);
        // White is judged by the green channel alone: 1 counts as white and anything lower as
        // greyed.
        Assert.Equal(white, icon.GetComponent<Image>().color.g == 1);
        Assert.Equal(pass, Child(icon, "pass").activeSelf);
        Assert.Equal(ad, Child(icon, "AD").activeSelf);
    }

    [Fact]
    public void FirstRunPaintsLevelsAndPanelsSwitch()
    {
        var gm = Scene.Build();
        Engine.Frame();
        Assert.Equal("5", gm.HPvalue.GetComponent<Text>().text);
        // Codes as the asserts read them: 3 is playable and not yet passed, 2 is locked but open
        // to an ad, 1 is locked, and 4 (below) is passed. A first run gives 3 and 2, then 1 for
        // the other 30 levels.
        Assert.Equal(new[] { 3, 2 }.Concat(Enumerable.Repeat(1, 30)), gm.LevelLabel);
        Assert.Equal(2, PlayerPrefs.GetInt("1"));
        Icon(gm, 0, true, true, false, false);
        Icon(gm, 1, false, false, false, true);
        Icon(gm, 2, false, false, false, false);
        gm.StartButton();
        Assert.True(gm.Diary.activeSelf && gm.HPLabel.activeSelf && !gm.StartPanel.activeSelf);
        gm.TopButton();
        Assert.True(!gm.Diary.activeSelf && !gm.HPLabel.activeSelf && gm.StartPanel.activeSelf);
    }

    [Fact]
    public void SavedProgressIsReadBack()
    {
        var gm = Scene.Build();
        // These keys are written before the first frame, and that frame reads them back.
        foreach (var (key, value) in new[] { ("StartAnimNo", 1), ("HP", 2), ("0", 4), ("1", 3) })
            PlayerPrefs.SetInt(key, value);
        Engine.Frame();
        Assert.Equal(2, gm.HP);
        Icon(gm, 0, true, true, true, false);
        Icon(gm, 1, true, true, false, false);
        // No key was saved for level 2, and its label reads 0, not the 1 a first run gives.
        Assert.Equal(0, gm.LevelLabel[2]);
    }

    [Fact]
    public void IntroShowsOnceOrAlwaysAndStepsThroughItsFrames()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.StartAnimPlay();
        Assert.True(gm.StartAnim.activeSelf);
        // Once the first showing has stored StartAnimNo 1, a second StartAnimPlay leaves the
        // hidden intro hidden; StartAnimPlayAlways shows it regardless.
        Assert.Equal(1, PlayerPrefs.GetInt("StartAnimNo"));
        gm.StartAnim.SetActive(false);
        gm.StartAnimPlay();
        Assert.False(gm.StartAnim.activeSelf);
        gm.StartAnimPlayAlways();
        var anim = gm.StartAnim.GetComponent<startAnim>();
        // Each step hides one picture and shows the next; the last step hides D and the whole
        // intro.
        anim.AandB();
        Assert.True(!anim.A.activeSelf && anim.B.activeSelf);
        anim.BandC();
        anim.CandD();
        Assert.True(!anim.C.activeSelf && anim.D.activeSelf);
        anim.DandEnd();
        Assert.True(!anim.D.activeSelf && !gm.StartAnim.activeSelf);
    }

    [Fact]
    public void WinningUnlocksTheNextLevelsWithinBounds()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.CreatLevel(0);
        levelManager._LevelAdmin.WinLevel();
        // Winning level 0 gives 4 to it, 3 to level 1 and 2 to level 2, and saves 4 under key "0".
        Assert.Equal(new[] { 4, 3, 2, 1 }, gm.LevelLabel.Take(4));
        Assert.Equal(4, PlayerPrefs.GetInt("0"));
        Icon(gm, 0, true, true, true, false);
        Icon(gm, 2, false, false, false, true);
        // Going by these asserts, SetStateLevel(i) raises i+1 to 3 and i+2 to 2 but lowers
        // nothing: the 4 already at index 3 stays 4, while index 4 gets 2.
        gm.LevelLabel[3] = 4;
        gm.SetStateLevel(2);
        Assert.Equal(new[] { 4, 2 }, gm.LevelLabel.Skip(3).Take(2));
        // At index 30 only index 31 follows, so the step ends at the last level without error; at
        // 31 the last level is passed with nothing after it.
        gm.SetStateLevel(30);
        Assert.Equal(3, gm.LevelLabel[31]);
        gm.SetAdTolevelLabel(31);
        gm.SetStateAD();
        gm.SetStateLevel(31);
        Assert.Equal(4, gm.LevelLabel[31]);
    }

    [Fact]
    public void RewardedAdUnlocksTheChosenLevelAtTheNextFrame()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.CreatLevel(0);
        gm.SetAdTolevelLabel(1);
        // The ad reward is not applied at once: label 1 stays 2 until the next frame, which makes
        // it 3 and gives level 2 the ad code 2.
        levelManager._LevelAdmin.setADToLv();
        Assert.Equal(2, gm.LevelLabel[1]);
        Engine.Frame();
        Assert.Equal(new[] { 3, 2 }, gm.LevelLabel.Skip(1).Take(2));
        Icon(gm, 1, true, true, false, false);
    }

    [Fact]
    public void DemoResetRestoresFirstRunOrOnlyClosesThePanel()
    {
        var gm = Scene.Build();
        Engine.Frame();
        gm.StartAnimPlay();
        // No level was entered, so 5 lives minus 3 leaves 2; demono must keep that and level 0's
        // passed 4.
        gm.HPPlus(-3);
        gm.SetStateLevel(0);
        gm.demoPanel.SetActive(true);
        gm.demono();
        Assert.True(!gm.demoPanel.activeSelf && gm.HP == 2 && gm.LevelLabel[0] == 4);
        gm.demoPanel.SetActive(true);
        // demoyes brings back the first-run state: 5 lives and labels 3, 2, 1.
        gm.demoyes();
        Assert.True(!gm.demoPanel.activeSelf && gm.HP == 5);
        Assert.Equal(new[] { 3, 2, 1 }, gm.LevelLabel.Take(3));
        Icon(gm, 0, true, true, false, false);
    }

    [Fact]
    public void MuteTogglesEverySourceAndTheIcons()
    {
        var gm = Scene.Build();
        Engine.Frame();
        Assert.True(gm.bgm1.isPlaying);
        gm.PlayWalk();
        gm.PlayStartGame();
        gm.PlayButton();
        Assert.True(gm.walk.isPlaying && gm.StartGame_level.isPlaying && gm.button.isPlaying);
        gm.AllAudioStop();
        Assert.False(gm.bgm1.isPlaying || gm.walk.isPlaying || gm.button.isPlaying);
        gm.PlayBgm1();
        Assert.True(gm.bgm1.isPlaying);
        // GetMute mutes every source and swaps the menu icons; a level entered afterwards shows
        // the muted icon too, and Mute_Level on it unmutes the manager's sources.
        gm.GetMute();
        Assert.True(gm.bgm1.mute && gm.vase_break.mute && !gm.Audio_open.activeSelf && gm.Audio_close.activeSelf);
        gm.CreatLevel(0);
        var level = levelManager._LevelAdmin;
        Assert.True(level.Audio_close.activeSelf && !level.Audio_open.activeSelf);
        level.Mute_Level();
        Assert.True(!gm.bgm1.mute && !gm.walk.mute && level.Audio_open.activeSelf && !level.Audio_close.activeSelf);
    }
}
