// The host's part, as Unity would load the game's scene: the menu, two level prefabs kept asleep
// under an inactive object, and the joystick's input. What is only shown or hidden is a blank
// placeholder object. The example and the tests build the scene here.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelneVik.StealthLOS;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Builds the menu with its level prefabs on an empty engine and returns its GameManager.</summary>
    public static GameManager Build()
    {
        // Engine.Reset clears the scene, physics, prefs and time, but the joystick axes live in
        // their own static dictionary, so they are zeroed here as well.
        Engine.Reset();
        Stick(0, 0);
        new GameObject("Main Camera");
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.Audio_list = Child(gm.transform, "Audio_list").transform;
        // Each public field of GameManager typed AudioSource gets a child named after the field:
        // bgm1 goes under GameManager, every other one under Audio_list, which must be set first.
        foreach (var f in Fields<AudioSource>(gm))
            f.SetValue(gm, Child(f.Name == "bgm1" ? gm.transform : gm.Audio_list, f.Name).AddComponent<AudioSource>());
        // There are 32 level slots, each with a state in LevelLabel and an icon that has a Button,
        // a grey Image and hidden pass and AD children.
        gm.LevelLabel = new int[32];
        gm.LevelLabelPrefab = new GameObject[32];
        for (int i = 0; i < 32; i++)
        {
            var icon = gm.LevelLabelPrefab[i] = Child(gm.transform, "LevelLabel" + i);
            icon.AddComponent<Button>();
            icon.AddComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
            Child(icon.transform, "pass", false);
            Child(icon.transform, "AD", false);
        }
        // StartAnim is made hidden, so its startAnim script gets Awake and OnEnable only once it
        // is shown. AnimMain is set before Placeholders, which fills only fields that are still
        // null.
        gm.StartAnim = Child(gm.transform, "StartAnim", false);
        var anim = gm.StartAnim.AddComponent<startAnim>();
        anim.AnimMain = gm.StartAnim;
        Placeholders(anim, gm.StartAnim.transform, false);
        anim.A.SetActive(true);
        // Prefabs is a hidden root, so the level scripts under it never wake or start. Only the
        // copies made by Instantiate run, because they land at the root with their root active.
        var prefabs = Child(null, "Prefabs", false).transform;
        gm.LevelPrefab = new[] { Level(prefabs, 0), Level(prefabs, 1) };
        // This runs after the fields set above, so they keep their values. Every other empty
        // GameObject field gets a hidden blank child, and StartPanel and Audio_open are then
        // shown.
        Placeholders(gm, gm.transform, false);
        gm.HPvalue.AddComponent<Text>();
        gm.StartPanel.SetActive(true);
        gm.Audio_open.SetActive(true);
        new GameObject("ADManager").AddComponent<Example>();
        // The music object stays hidden until whichAudio is set. Adding PlayBgm to an active
        // object would send Awake and OnEnable at once, before the field had its value.
        var bgm = Child(gm.transform, "MenuBgm", false);
        bgm.AddComponent<PlayBgm>().whichAudio = "playbgm1";
        bgm.SetActive(true);
        return gm;
    }

    static GameObject Level(Transform prefabs, int id)
    {
        var root = Child(prefabs, "Level" + id);
        var level = root.AddComponent<levelManager>();
        level.LevelId = id;
        level.ThisPrefab = root;
        // Empty GameObject fields of levelManager become hidden children, and then EasyTouch and
        // hintBtn1 are shown.
        Placeholders(level, root.transform, false);
        level.EasyTouch.SetActive(true);
        level.hintBtn1.SetActive(true);
        var losePanel = Child(root.transform, "LosePanel", false);
        // whichAudio is set while the panel is hidden, so it is in place when the panel is first
        // shown.
        losePanel.AddComponent<PlayBgm>().whichAudio = "playlose";
        var lose = Child(root.transform, "Lose", false);

        var player = Body(root, "Player", 0, 0, "Player", 0.3f);
        player.AddComponent<Rigidbody2D>();
        var move = player.AddComponent<PlayerMove>();
        move.speed = 2;
        move.endLosePanel = losePanel;
        move.lose = lose;
        Placeholders(move, player.transform, false);

        // MaStand holds Ma at (8.5, -2) for 1 s. MaWalk goes to y -3 and back, waiting 0.5 s at
        // each point.
        var stand = Path(root, "MaStand", (8.5f, -2, 0, 1));
        var walk = Path(root, "MaWalk", (8.5f, -3, 0, 0.5f), (8.5f, -2, 0, 0.5f));
        // pointsGos is indexed by position: 0 and 3 are MaStand, 1 and 2 are MaWalk. The vase
        // below names index 1.
        var ma = Family(root, "Ma", 8.5f, -2, "famliyMa", stand, walk, walk, stand);
        // In Pa's list, index 1 is PaWine, a point at (12, -5) turned 180 degrees, which
        // winePaPointId below names.
        var pa = Family(root, "Pa", 12, -2, "famliyPa", Path(root, "PaStand", (12, -2, 0, 1)), Path(root, "PaWine", (12, -5, 180, 1)));
        Body(root, "Wall", 0, -6, "Wall", 0).GetComponent<BoxCollider2D>().size = new Vector2(2, 0.2f);
        var paSmoking = Body(root, "PaSmoking", 3, -6, "Default", 0);
        var paWine = Body(root, "Pa_Wine", 12, -8, "Default", 0);

        // Fields the cone script leaves empty get hidden children under the level root, not under
        // the cone.
        var maCone = Cone<Ma_Vision2D>(ma, player, losePanel, lose);
        maCone.PaSmoking = paSmoking;
        maCone.Family_pa = pa;
        Placeholders(maCone, root.transform, false);
        var paCone = Cone<Pa_Vision2D>(pa, player, losePanel, lose);
        paCone.Pa_Wine = paWine;
        paCone.winePaPointId = 1;
        paCone.winePaDialogueId = 2;
        Placeholders(paCone, root.transform, false);

        var door = Body(root, "Door", 2, 0, "Ignore Raycast", 0, true);
        var back = Body(root, "DoorBack", 4.5f, 0, "Ignore Raycast", 0, true);
        // Door's levelMove holds camera (37, 10, -40) and player (6, 0, 0), while DoorBack's holds
        // (17, 10, -40) and (1, 0, 0). Each one's levelBack is the other door's collider.
        Door(door, back, player, new Vector3(37, 10, -40), new Vector3(6, 0, 0));
        Door(back, door, player, new Vector3(17, 10, -40), new Vector3(1, 0, 0));
        // At the start only Door's trigger is enabled.
        back.GetComponent<BoxCollider2D>().enabled = false;

        var vaseGo = Body(root, "Vase", 6.8f, 0, "Ignore Raycast", 0, true);
        var v = vaseGo.AddComponent<vase>();
        v.player = player;
        v.Family = ma;
        v.PointID = 1;
        v.DialogueID = 1;
        // Fields of the vase whose names start with activeFalse get shown children, and its other
        // empty fields get hidden ones.
        foreach (var f in Fields<GameObject>(v).Where(f => f.Name.StartsWith("activeFalse")))
            f.SetValue(v, Child(vaseGo.transform, f.Name));
        Placeholders(v, vaseGo.transform, false);

        var smokingGo = Body(root, "Smoking", 12, -2, "Ignore Raycast", 0, true);
        // This is a 2 by 2 trigger centred on Pa's standing spot.
        smokingGo.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var smoking = smokingGo.AddComponent<Ma_Pa_Smoking>();
        smoking.family_ma = ma;
        smoking.family_pa = pa;
        smoking.family_ma_text = ma.GetComponent<TestDialogue>().Dialogues[0];
        smoking.family_pa_text = pa.GetComponent<TestDialogue>().Dialogues[0];
        smoking.fight = Child(root.transform, "Fight", false);
        // Child puts FightFlow at Fight's origin, and it is then moved to world (14, 1).
        smoking.fight.transform.position = new Vector3(12, -1, 0);
        var flow = Child(smoking.fight.transform, "FightFlow");
        flow.transform.position = new Vector3(14, 1, 0);
        flow.AddComponent<fight_flow>().fight = smoking.fight;
        var shade = Child(root.transform, "Room");
        shade.AddComponent<Shade>().shade = Child(root.transform, "RoomShade", false);
        return root;
    }

    static T Cone<T>(GameObject family, GameObject player, GameObject losePanel, GameObject lose) where T : MonoBehaviour
    {
        // The cone is a child of its family member, turned 90 degrees about z relative to it.
        var cone = Child(family.transform, family.name + "Vision");
        cone.transform.localEulerAngles = new Vector3(0, 0, 90);
        cone.AddComponent<MeshFilter>();
        cone.AddComponent<MeshRenderer>();
        cone.AddComponent<MeshOrder>();
        var vision = cone.AddComponent<T>();
        // The mask is boxed as a LayerMask because FieldInfo.SetValue does not apply the implicit
        // int conversion. GetMask gives one bit per named layer.
        var settings = new Dictionary<string, object>
        {
            ["target"] = family, ["PlayerGameobject"] = player, ["endLosePanel"] = losePanel, ["lose"] = lose,
            ["rotaMin"] = 80f, ["rotaMax"] = 100f, ["rotateSpeed"] = 2f, ["vision_range"] = 5f, ["precision"] = 12,
            ["findPlayerTime"] = 3f, ["obstacle_mask"] = (LayerMask)LayerMask.GetMask("Default", "Player", "Wall"),
        };
        // Every key must name a public field of T. Otherwise GetField returns null and the call
        // throws.
        foreach (var s in settings) typeof(T).GetField(s.Key).SetValue(vision, s.Value);
        return vision;
    }

    static GameObject Family(GameObject root, string name, float x, float y, string layer, params GameObject[] paths)
    {
        var go = Body(root, name, x, y, layer, 0.4f);
        go.AddComponent<NavMeshAgent2D>();
        var move = go.AddComponent<FamilyMove>();
        move.pointsGos = paths;
        move.a = Child(go.transform, name + "Moving", false);
        var dialogue = go.AddComponent<TestDialogue>();
        // These are four hidden children, Dialogue0 to Dialogue3. TestDialogue shows the one at
        // DialogueID on each Update.
        dialogue.Dialogues = Enumerable.Range(0, 4).Select(i => Child(go.transform, name + "Dialogue" + i, false)).ToArray();
        return go;
    }

    static void Door(GameObject door, GameObject back, GameObject player, Vector3 camera, Vector3 playerDest)
    {
        var move = door.AddComponent<levelMove>();
        (move.levelX, move.levelY, move.levelZ) = (camera.x, camera.y, camera.z);
        (move.playerX, move.playerY, move.playerZ) = (playerDest.x, playerDest.y, playerDest.z);
        move.levelBack = back.GetComponent<BoxCollider2D>();
        move.player = player;
    }

    /// <summary>A path object whose children are its waypoints: x, y, turn about z, wait in seconds (localScale.z).</summary>
    static GameObject Path(GameObject root, string name, params (float x, float y, float turn, float wait)[] points)
    {
        var path = Child(root.transform, name);
        foreach (var p in points)
        {
            // Waypoints follow in the order given, and each is a child named after the path plus
            // Point.
            var point = Child(path.transform, name + "Point").transform;
            point.position = new Vector3(p.x, p.y, 0);
            point.eulerAngles = new Vector3(0, 0, p.turn);
            point.localScale = new Vector3(1, 1, p.wait);
        }
        return path;
    }

    /// <summary>An object with a circle collider of this radius, or a trigger or solid box for radius 0.</summary>
    static GameObject Body(GameObject root, string name, float x, float y, string layer, float radius, bool trigger = false)
    {
        var go = Child(root.transform, name);
        go.transform.position = new Vector3(x, y, 0);
        // NameToLayer gives -1 for a name not in Layers.txt, and -1 is then stored as the layer.
        go.layer = LayerMask.NameToLayer(layer);
        // The trigger flag is used only for boxes, that is, when the radius is 0.
        if (radius > 0)
            go.AddComponent<CircleCollider2D>().radius = radius;
        else
            go.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return go;
    }

    static GameObject Child(Transform parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        // The object is made at the root, then parented, then zeroed, so it sits at its parent's
        // origin. SetActive comes last, before any component is added.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Only public instance fields whose declared type is exactly T are matched.
    /// </summary>
    static IEnumerable<FieldInfo> Fields<T>(object script) => script.GetType().GetFields().Where(f => f.FieldType == typeof(T));

    /// <summary>A blank object for each GameObject field of the script that the scene leaves empty.</summary>
    static void Placeholders(MonoBehaviour script, Transform parent, bool active)
    {
        // The test is on the boxed value, so a field holding a destroyed object still counts as
        // set.
        foreach (var f in Fields<GameObject>(script).Where(f => f.GetValue(script) == null))
            f.SetValue(script, Child(parent, f.Name, active));
    }

    /// <summary>The on-screen joystick: the stick's axes.</summary>
    public static void Stick(float x, float y)
    {
        CnInputManager.SetAxis("Horizontal", x);
        CnInputManager.SetAxis("Vertical", y);
    }

    /// <summary>The joystick let go: the axes rest and the player's touchUp is called, as the scene's joystick does.</summary>
    public static void Release()
    {
        Stick(0, 0);
        // Player is looked up by name on each call, which finds the first active object with that
        // name, such as a restarted level's player.
        GameObject.Find("Player").GetComponent<PlayerMove>().touchUp();
    }

    /// <summary>Runs frames until the condition holds, at most the given count; returns whether it held.</summary>
    public static bool RunUntil(System.Func<bool> condition, int frames = 1000)
    {
        // The condition is tested before each frame, so one that already holds runs no frame. The
        // last test gives false if the limit ran out first.
        for (int i = 0; i < frames && !condition(); i++) Engine.Frame();
        return condition();
    }
}
