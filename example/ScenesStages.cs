// The stage scenes (build index 3 and on, one per line of Text/SceneText) and their parts.
// The stage frame is 1280x720 centred on the origin; the hero's feet are 40 below his position, his head 16 above.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Stage(string name)
    {
        switch (name)
        {
            case "Stage1": Stage1(); break;
            case "Stage2": Stage2(); break;
            case "Stage3": Stage3(); break;
            case "Extra1": Extra1(); break;
            default: StageBase(-560, -160); Floor(-640, -200, 1280, 160); GoalDoor(560, -160); break;
        }
    }

    // Floors, a gap to jump, the goal.
    public static void Stage1()
    {
        StageBase(-560, -160);
        Floor(-640, -200, 560, 160);
        Floor(0, -200, 640, 160);
        GoalDoor(560, -160);
        Hint("uiMove");
    }

    // A ladder up to a one-way floor over a wall (press down to drop through it), a spring under a one-way ledge
    // (the bounce passes up through it), a lift up to the goal, with a ladder hanging at its left side up to its top.
    public static void Stage2()
    {
        StageBase(-560, -160);
        Floor(-640, -200, 1280, 160);
        Floor(-300, -60, 40, 140);
        OneWay(-460, -60, 360);
        Ladder(-420, -200, -60);
        var spring = Go("Spring", 40, -193, GameObject.Find("Grid"));
        var trigger = spring.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(40, 14);
        Show(spring, "Spring");
        spring.AddComponent<SpringScript>();
        OneWay(-20, -80, 280);
        var lift = Lift(260, -80, 120, 320, 40);
        var ladders = Go("Ladders", -34, -60, lift.transform.Find("Box").gameObject, "Ladders");
        var rungs = ladders.AddComponent<BoxCollider2D>();
        rungs.isTrigger = true;
        rungs.offset = new Vector2(20, 0);
        rungs.size = new Vector2(30, 120);
        Show(ladders, "Ladders").size = rungs.size;
        ladders.AddComponent<LiftMove>();
        Add(ladders, "LiftLadders");
        Floor(380, 60, 260, 260);
        GoalDoor(540, 100);
        var gear = Go("Gear", -550, 200);
        Show(gear, "Gear");
        gear.AddComponent<Rotation>().speed = 2;
        Show(Go("Bolt", 0, 20, gear), "Bolt");
        gear.transform.GetChild(0).gameObject.AddComponent<RotationReset>();
    }

    // A block and a ball to put on the switch that opens the goal and raises the lift over the needle pit; behind
    // the hero, a ledge just above his head with a block at its edge, to pull down onto the floor or onto himself.
    public static void Stage3()
    {
        StageBase(-560, -160);
        Floor(-640, -200, 840, 160);
        Floor(440, -200, 200, 160);
        Needle(200, -340, 240);
        var sw = Switch(-40, -200);
        Lift(260, -300, 120, 320, -220, sw);
        Block(-250, -184);
        Ball(-420, -184);
        Floor(-640, -143, 40, 57);
        Block(-616, -127);
        GoalDoor(560, -160, sw);
        Hint("uiHold");
        Tutorial("tutorialhold");
    }

    // The camera stage: over the right floor, lower than the hero's height and out of his reach, a floor piece with
    // a switch and the goal on it, seen by the virtual camera and copied onto the Screen in the gap; the hero lands
    // on the copied floor (the camera moved down raises it), the copied switch opens the goal, and the copied goal
    // takes him in. From the copied floor he can also cross to the right floor, up to the piece, near the real goal.
    public static void Extra1()
    {
        var player = StageBase(-560, -160);
        player.transform.Find("check").gameObject.AddComponent<ScreenObjectMove>();
        Floor(-640, -200, 480, 160);
        Floor(160, -200, 480, 160);
        Show(Go("Screen", 0, -230, tag: "Screen"), "Screen");
        var piece = Go("Floor", 400, -140, GameObject.Find("Grid"), "Floor", ProjectedLayer);
        piece.AddComponent<PolygonCollider2D>().points = Rect(-80, -10, 80, 10);
        piece.AddComponent<ProjectedObject>();
        Show(piece, "Floor").size = new Vector2(160, 20);
        var sw = Switch(440, -130);
        var remake = Go("ReMake", 440, -126, tag: "Switch");
        var area = remake.AddComponent<PolygonCollider2D>();
        area.isTrigger = true;
        area.points = Rect(-25, -6, 25, 10);
        remake.AddComponent<ReMake>();
        GoalDoor(342, -90, sw);
        Go("ObjectPool").AddComponent<ObjectPool>();
        var cam = Go("VirtualCamera", -300, -140, tag: "Camera");
        cam.AddComponent<Camera>().orthographicSize = 90;
        cam.AddComponent<BoxCollider2D>().size = new Vector2(180, 180);
        cam.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Set(cam.AddComponent<ProjectCamera>(), "screenObjects", Resources.Load("Prefab/ScreenObjects"));
        cam.AddComponent<CameraMove>().speed = 300;
        Hint("uiCamera");
        Tutorial("tutorialcamera");
    }

    // ---- the parts ----

    // What every stage has: the managers, the camera, the wipes, the rules, the start, the pause menu, the
    // stage name and number, the Grid, and the hero.
    static GameObject StageBase(float x, float y)
    {
        Managers();
        var cam = MainCamera();
        cam.GetComponent<Camera>().targetTexture = new RenderTexture(1280, 720, 24);
        cam.AddComponent<Capture>();
        Set(cam.AddComponent<ShaderSet>(), "mat", new Material(), "color", new Color(1, 0.95f, 0.9f));
        Wipes();
        var rules = Go("ResetArea");
        rules.AddComponent<RuleManager>();
        rules.AddComponent<GimmickRuleManager>();
        Go("StartManager").AddComponent<StartManager>();

        var pause = Go("Pause");
        var canvas = Go("Canvas", 0, 0, pause);
        var buttons = new[] { "Skip", "Back", "Retry", "Select", "Title", "End" }.Select((n, i) =>
        {
            var b = Go(n, 0, 100 - 40 * i, canvas);
            b.AddComponent<Image>();
            b.AddComponent<Button>();
            return b;
        }).ToArray();
        Set(pause.AddComponent<PauseScene>(), "canvas", canvas, "buttons", buttons);

        var name = Go("Name", 0, 0, Go("NamePallet", 0, 250));
        Label(name, "", 0);
        name.AddComponent<NamePositionSet>();
        var number = Go("PlayNumber", 560, 320);
        Set(number.AddComponent<PlayNumber>(), "text", Label(number, ""));
        Go("Grid");
        var player = Player(x, y);
        Set(cam.AddComponent<FollowCamera>(), "target", player.transform, "maxPos", new Vector3(40, 20, 0), "minPos", new Vector3(-40, -20, 0));
        return player;
    }

    static void OneWay(float left, float top, float w) => Floor(left, top, w, 10, "OneWayWall", OneWayWallLayer);

    // Solid needles, with a trigger over their points that the Embedded trigger of a block or ball resting on them meets.
    static void Needle(float left, float top, float w)
    {
        var points = Go("Points", 0, 14, Floor(left, top, w, 20, "Needle"), "Needle").AddComponent<BoxCollider2D>();
        points.isTrigger = true;
        points.size = new Vector2(w, 8);
    }

    // The hero climbs at the ladder's x + 20, so the rungs' collider is offset by 20.
    static void Ladder(float x, float bottom, float top)
    {
        var l = Go("Ladders", x, (top + bottom) / 2, GameObject.Find("Grid"), "Ladders");
        var col = l.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        col.offset = new Vector2(20, 0);
        col.size = new Vector2(30, top - bottom);
        Show(l, "Ladders").size = new Vector2(30, top - bottom);
    }

    // A lift (SetMove): the Box (top-left pivot, 40 high) moves between its place and EndPos (the centre at
    // the other end); with a switch it follows the switch.
    static GameObject Lift(float left, float top, float w, float endX, float endY, PushSwitch switchs = null)
    {
        var lift = Go("Lift", 0, 0, GameObject.Find("Grid"));
        var box = Go("Box", left, top, lift, "Floor");
        Show(box, "Lift").size = new Vector2(w, 40);
        box.AddComponent<PolygonCollider2D>().points = new[] { Vector2.zero, new Vector2(w, 0), new Vector2(w, -40), new Vector2(0, -40) };
        box.AddComponent<LiftSetCollider>();
        box.AddComponent<LiftMove>();
        Show(Go("EndPos", endX, endY, lift), "EndPos");
        Show(Go("LiftLine", left + w / 2, top - 20, lift), "LiftLine");
        var move = lift.AddComponent<SetMove>();
        move.speed = 100;
        move.timeSet = 120;
        move.switchs = switchs;
        return lift;
    }

    static PushSwitch Switch(float x, float y)
    {
        var s = Go("Switch", x, y, tag: "Switch", layer: ProjectedLayer);
        var col = s.AddComponent<PolygonCollider2D>();
        col.isTrigger = true;
        col.points = Rect(-20, 0, 20, 8);
        s.AddComponent<ProjectedObject>();
        Show(s, "Switch_0");
        s.AddComponent<Animator>().controller = Controllers.Switch();
        var push = s.AddComponent<PushSwitch>();
        push.size = new Vector2(40, 20);
        push.offset = new Vector2(0, 10);
        AddInCameraEffect(s);
        return push;
    }

    // A block (32x32) or a ball (radius 16) under the Grid: children EmbeddedReset, FloorCheck, ResetPosition.
    static GameObject Block(float x, float y) => Carried("Block", x, y);

    static GameObject Ball(float x, float y) => Carried("Ball", x, y);

    static GameObject Carried(string tag, float x, float y)
    {
        var b = Go(tag, x, y, GameObject.Find("Grid"), tag, ProjectedLayer);
        if (tag == "Ball")
        {
            b.AddComponent<PolygonCollider2D>().points = Enumerable.Range(0, 16).Select(i =>
                new Vector2(Mathf.Cos(i * Mathf.PI / 8), Mathf.Sin(i * Mathf.PI / 8)) * 16).ToArray();
            var set = b.AddComponent<BallColliderSet>();
            set.radius = 16;
            set.pointNum = 16;
        }
        else b.AddComponent<BoxCollider2D>().size = new Vector2(32, 32);
        var rb = b.AddComponent<Rigidbody2D>();
        rb.gravityScale = 50;
        rb.mass = 10;
        Show(b, tag);
        var carry = b.AddComponent<CarryObject>();
        carry.deadParticle = Prefabs.Get("Effect/BlockDead");
        carry.rebornParticle = Prefabs.Get("Effect/Reborn");
        carry.rebornMiniParticle = Prefabs.Get("Effect/RebornMini");
        carry.rebornFlushParticle = Prefabs.Get("Effect/RebornFlush");
        carry.groundSmokeParticle = Prefabs.Get("Effect/Smoke");

        var embedded = Go("Embedded", 0, 0, b);
        if (tag == "Ball")
        {
            var circle = embedded.AddComponent<CircleCollider2D>();
            circle.isTrigger = true;
            circle.radius = 10;
        }
        else
        {
            var box = embedded.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(20, 20);
        }
        embedded.AddComponent<EmbeddedReset>().resetLoadTime = 0.5f;
        var check = Go("FloorCheck", 0, 0, b);
        var feet = check.AddComponent<BoxCollider2D>();
        feet.isTrigger = true;
        feet.offset = new Vector2(0, -16);
        feet.size = new Vector2(28, 4);
        check.AddComponent<FloorCheck>();
        Go("ResetPosition", 0, 0, b);
        return b;
    }

    // A hint that follows the hero (UIAnimation) and a tutorial panel (TutorialUI).
    static void Hint(string mode)
    {
        var h = Go("Hint");
        h.AddComponent<SimpleAnimation>().clip = new AnimationClip { name = "fadein", frameRate = 30 };
        var a = Go("Action", 0, 0, h);
        a.AddComponent<SimpleAnimation>();
        var b = Go("Action2", 0, 20, h);
        b.AddComponent<SimpleAnimation>();
        Set(h.AddComponent<UIAnimation>(), mode, true, "uiAction", a, "uiAction2", b);
    }

    static void Tutorial(string mode)
    {
        var t = Go("Tutorial", 0, 200);
        Show(t, "Tutorial_0");
        t.AddComponent<Animator>().controller = Controllers.Tutorial();
        Set(t.AddComponent<TutorialUI>(), mode, true);
    }
}
