// Plays the host's part for a short round of the game through the real scripts, printing after each
// step what the scripts changed.
using System;
using System.Linq;
using BelneVik.StealthLOS;
using UnityEngine;

// Build empties the scene, saved prefs and time before laying out the menu, so each run starts
// with no saved prefs.
var gm = Scene.Build();
string States(int count) => string.Join(" ", gm.LevelLabel.Take(count));
GameObject Find(string name) => GameObject.Find(name);
void Step(string what, string changed) => Console.WriteLine($"{what,-34} {changed}");

// The first frame sends Start to each script that is awake, enabled and in an active tree, before
// anything is pressed.
Engine.Frame();
Step("menu starts", $"lives {gm.HP}, level states {States(6)}..., bgm1 playing {gm.bgm1.isPlaying}");
gm.StartAnimPlay();
Step("intro on the first run", $"intro shown {gm.StartAnim.activeSelf}, StartAnimNo {PlayerPrefs.GetInt("StartAnimNo")}");
gm.StartButton();
Step("StartButton", $"diary shown {gm.Diary.activeSelf}, start panel shown {gm.StartPanel.activeSelf}");
gm.CreatLevel(0);
Engine.Frame();
// _LevelAdmin is a static field, read only after CreatLevel and a frame have run.
var level = levelManager._LevelAdmin;
Step("level 0 entered", $"lives {gm.HP}, camera {Find("Main Camera").transform.position}, diary shown {gm.Diary.activeSelf}");

var player = Find("Player");
Scene.Stick(1, 0);
// RunUntil gives up after 1000 frames of 0.02 s, which is 20 seconds of game time, whether or not
// the condition held.
Scene.RunUntil(() => player.transform.position.x > 5);
Step("stick right, through the door", $"player {player.transform.position}, camera {Find("Main Camera").transform.position}");
var ma = Find("Ma");
Scene.RunUntil(() => !Find("Vase").GetComponent<BoxCollider2D>().enabled);
Step("vase broken", $"Ma's dialogue {ma.GetComponent<TestDialogue>().DialogueID}, Ma's path {ma.GetComponent<FamilyMove>().WhichPoint}, vase_break playing {gm.vase_break.isPlaying}");
Scene.RunUntil(() => player.transform.position.x > 8);
Scene.Release();
// Release zeroes both axes and calls the player's touchUp, and this frame lets Update run with the
// stick at rest.
Engine.Frame();
Step("stick released", $"walk playing {gm.walk.isPlaying}, player {player.transform.position}");

var cone = Find("MaVision").GetComponent<Ma_Vision2D>();
Scene.RunUntil(() => gm.Ma_angry.isPlaying);
Step("Ma's cone sees the player", $"cone colour {cone.GetComponent<Renderer>().material.color}, Ma_angry playing {gm.Ma_angry.isPlaying}");
Scene.RunUntil(() => cone.endLosePanel.activeSelf);
Step("seen too long", $"lose panel shown {cone.endLosePanel.activeSelf}, colour {cone.GetComponent<Renderer>().material.color}, time scale {Time.timeScale}");

level.ReturnLevel();
Engine.Frame();
// The field is read again so that the calls below reach whichever levelManager it names after the
// restart.
level = levelManager._LevelAdmin;
Step("level restarted", $"lives {gm.HP}, time scale {Time.timeScale}, player {Find("Player").transform.position}");
level.WinLevel();
Step("level won", $"level states {States(6)}...");
gm.SetAdTolevelLabel(2);
level.setADToLv();
// The ad manager in this scene grants its reward in its next Update, so this frame must run before
// the level states are read.
Engine.Frame();
Step("level 2 unlocked by the ad", $"level states {States(6)}...");
level.Mute_Level();
Step("sound muted", $"bgm1 muted {gm.bgm1.mute}, walk muted {gm.walk.mute}, close icon shown {level.Audio_close.activeSelf}");
