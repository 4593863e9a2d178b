// The rules, branches and error paths the jobs rest on, each group through the game's own code in scenes built by
// the example (Game.Boot), with private methods reached by reflection on the live scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    static List<bool> Flags(string bits) => bits.Select(c => c == '1').ToList();

    static string TextPath(string name) => Path.Combine(Game.Dir, "Assets", "Resources", "Text", name + ".txt");

    static string SavePath(string name) => Path.Combine(Game.Dir, "Assets", "StreamingAssets", "Text", name + ".txt");

    // RuleManager.GetSceneNumber after a clear (build list: 0 Opening, 1 Title, 2 StageSelect, 3 Stage1, 4 Stage2,
    // 5 Stage3 = NormalLast, 6 Extra1, 7 Credit; branches 0:1  1:3,0,2  2:1  3:1). Clears are per stage (bit i).
    [Theory]
    [InlineData("Stage1", "0000", false, 4)]   // one uncleared branch (1): that stage
    [InlineData("Stage2", "1010", false, 6)]   // of 3,0,2 only 3 is uncleared: that one, not the last listed
    [InlineData("Stage2", "1000", false, 2)]   // two uncleared branches: stage select
    [InlineData("Stage2", "1011", false, 5)]   // none uncleared: the lowest branch above (2), not the first listed (3)
    [InlineData("Extra1", "0100", false, 2)]   // none uncleared and none above: stage select
    [InlineData("Stage3", "0000", false, 7)]   // first clear of the last normal stage: the last scene
    [InlineData("Stage3", "0000", true, 4)]    // later clears of it follow the branches
    [InlineData("Title", "0000", false, 1)]    // below the stages: the title
    [InlineData("Credit", "0000", false, 2)]   // from the last scene: stage select
    public void SceneAfterAClearFollowsTheBranches(string scene, string clears, bool normalClear, int expected)
    {
        Game.Boot(scene == "Credit" ? "Stage1" : scene);
        var rules = Game.Get<RuleManager>("ResetArea");
        if (scene == "Credit")   // it has no RuleManager: the stage's one, asked after the load
        {
            SceneManager.LoadScene("Credit");
            Engine.Frame();
        }
        StageManager.Clears = Flags(clears);
        StageManager.normalClear = normalClear;
        Assert.Equal(expected, (int)Game.Call(rules, "GetSceneNumber"));
        Assert.Equal(normalClear || expected == 7, StageManager.normalClear);
    }

    // StageManager's parsing of Text/BranchText and Text/Extra: empty entries are dropped; NormalLast is the last
    // line without "Extra", or the last stage when no line has it.
    [Fact]
    public void StageTextsParseBranchesAndExtraLines()
    {
        Game.Boot("Stage1");
        File.WriteAllText(TextPath("BranchText"), "0:1,\n1:3,0,2,\n2:1,\n3:1,\nx:4,,5,\n");
        File.WriteAllText(TextPath("Extra"), "Extra\nNormal\nMy Extra\nextra\n");
        Game.Boot("Stage1", keepSaves: true);
        var extras = typeof(StageManager).GetField("extras", BindingFlags.NonPublic | BindingFlags.Static);   // kept across launches
        try
        {
            Assert.Equal(new[] { 4, 5 }, StageManager.GetBranchNumber(4));
            Assert.Equal(new[] { 3, 0, 2 }, StageManager.GetBranchNumber(1));
            extras.SetValue(null, null);
            Assert.Equal(new[] { true, false, true, false }, StageManager.Extras);   // "Extra" anywhere, case-sensitive
            File.WriteAllText(TextPath("Extra"), "Extra\nNormal\nExtra\nExtra\n");
            Game.Boot("Stage1", keepSaves: true);
            extras.SetValue(null, null);
            Assert.Equal(1, StageManager.NormalLast());
            File.WriteAllText(TextPath("Extra"), "Normal\nNormal\n");
            Game.Boot("Stage1", keepSaves: true);
            extras.SetValue(null, null);
            Assert.Equal(3, StageManager.NormalLast());   // no Extra line: the last of the 4 stages
        }
        finally { extras.SetValue(null, null); }
    }

    // SaveScript: what Set writes, a next launch loads back; a SaveFlag with fewer lines loads only those fields, and
    // an empty SaveClear leaves the clears in memory.
    [Fact]
    public void SavesRoundTripAndShortFilesKeepTheRest()
    {
        Game.Boot("Stage1");
        StageManager.Clears = Flags("1010");
        StageManager.Selects = Flags("0110");
        StageManager.gameInit = true;
        StageManager.skipRemit = 7;
        StageManager.Number = 2;
        StageManager.normalClear = true;
        LanguageManager.Set(true);
        SaveScript.Set();
        StageManager.Clears = Flags("0000");
        StageManager.Selects = Flags("0000");
        StageManager.gameInit = false;
        StageManager.skipRemit = 10;
        StageManager.Number = 0;
        StageManager.normalClear = false;
        LanguageManager.Set(false);
        Game.Boot("Stage1", keepSaves: true);
        Assert.Equal(Flags("1010"), StageManager.Clears);
        Assert.Equal(Flags("1110"), StageManager.Selects);   // stage 1 is always selectable
        Assert.True(StageManager.gameInit);
        Assert.Equal(7, StageManager.skipRemit);
        Assert.Equal(2, StageManager.Number);
        Assert.True(StageManager.normalClear);
        Assert.True(LanguageManager.Get());

        File.WriteAllText(SavePath("SaveFlag"), "False\n3\n");
        File.WriteAllText(SavePath("SaveClear"), "");
        SaveScript.Load();   // as at a launch, where an exception would only be logged
        Assert.False(StageManager.gameInit);
        Assert.Equal(3, StageManager.skipRemit);
        Assert.Equal(2, StageManager.Number);
        Assert.True(StageManager.normalClear);
        Assert.True(LanguageManager.Get());
        Assert.Equal(Flags("1010"), StageManager.Clears);
    }

    // InputManager: an axis counts only past 0.8 (either way), and the ...Down edges last one frame.
    [Fact]
    public void InputThresholdAndOneFrameEdges()
    {
        Game.Boot("Stage1");
        var input = InputManager.instance;
        Game.Play("1 Horizontal=0.5");
        Assert.Equal(0f, input.GetAxisRaw(Code.Horizontal));
        Assert.False(input.GetRight());
        Game.Play("1 Horizontal=0.8");
        Assert.Equal(0f, input.GetAxisRaw(Code.Horizontal));
        Game.Play("1 Horizontal=0.9");
        Assert.Equal(0.9f, input.GetAxisRaw(Code.Horizontal));
        Assert.True(input.GetRightDown());
        Game.Play("1 Horizontal=0.9");
        Assert.False(input.GetRightDown());
        Assert.True(input.GetRight());
        Game.Play("1 Vertical=-0.9");
        Assert.Equal(-0.9f, input.GetAxisRaw(Code.Vertical));
        Assert.True(input.GetDownDown());
        Assert.False(input.GetRight());
        Game.Play("1 Vertical=-0.9");
        Assert.False(input.GetDownDown());
    }

    static int Cursor() => (int)Game.Field(Game.Get<PauseScene>("Pause"), "number");

    static void Press(string key, int times)
    {
        for (int i = 0; i < times; i++) Game.Play("1 " + key, "1");
    }

    // PauseScene: the cursor stops at the first and last rows; skip (row 0) is out of reach when every branch is
    // already open, no skip is left or on the last normal stage (where Up still moves one row below back); choosing
    // it uses one skip, down to 0; a normal clear leaves none.
    [Fact]
    public void PauseCursorLimitsAndSkipCount()
    {
        Game.Boot("Stage1");
        Game.Play("240", "1 Escape", "1");
        Assert.Equal(1, Cursor());
        Press("DownArrow", 6);
        Assert.Equal(5, Cursor());
        StageManager.Selects[1] = true;
        Press("UpArrow", 5);
        Assert.Equal(1, Cursor());
        StageManager.Selects[1] = false;
        Press("UpArrow", 2);
        Assert.Equal(0, Cursor());
        StageManager.skipRemit = 0;
        Press("DownArrow", 1);
        Press("UpArrow", 2);
        Assert.Equal(1, Cursor());
        StageManager.skipRemit = 1;
        Press("UpArrow", 1);
        Assert.Equal(0, Cursor());
        Game.Play("1 Z");
        Game.Until(() => Game.Scene == "Stage2", "", 600);
        Assert.Equal(0, StageManager.skipRemit);
        Assert.Equal("0", Game.ReadSave("SaveFlag").Replace("\r", "").Split('\n')[1]);
        StageManager.skipRemit = 5;
        StageManager.normalClear = true;
        Game.Play("240", "1 Escape", "1");
        Assert.Equal(0, StageManager.skipRemit);
        Press("UpArrow", 2);
        Assert.Equal(1, Cursor());
        Game.Play("1 Z", "120");
        Assert.Equal("Stage2", Game.Scene);
        Assert.Equal(0, StageManager.skipRemit);

        Game.Boot("Stage3");
        StageManager.skipRemit = 1;
        Game.Play("240", "1 Escape", "1");
        Press("DownArrow", 5);
        Press("UpArrow", 1);
        Assert.Equal(4, Cursor());
        Press("UpArrow", 4);
        Assert.Equal(1, Cursor());
    }

    static float Area(Vector2[] p)
    {
        float a = 0;
        for (int i = 0; i < p.Length; i++) a += p[i].x * p[(i + 1) % p.Length].y - p[(i + 1) % p.Length].x * p[i].y;
        return Math.Abs(a) / 2;
    }

    // ProjectCamera's clipping of a ProjectedObject to the camera frame, through its private CreateColliderPoints on the
    // live camera of Extra1 (frame 180x180): the object is put on the frame's centre with the chosen outline (local
    // x,y pairs; the frame is -90..90 on both axes); the copy on the Screen gets the clipped outline: its points lie
    // in the frame, and in an order that encloses the clipped area (a crossed outline encloses less).
    [Theory]
    [InlineData(new float[] { -80, -10, 80, -10, 80, 10, -80, 10 }, 4, 3200)]            // inside: unchanged
    [InlineData(new float[] { -200, -200, 200, -200, 200, 200, -200, 200 }, 4, 32400)]   // covering it: the frame
    [InlineData(new float[] { -200, -200, 320, -200, -200, 320 }, 5, 30600)]             // three corners inside
    [InlineData(new float[] { -200, 200, 200, 200, 200, -200, -20, -200, -50, -50, -200, -20 }, 6, 30480)]   // three, a vertex inside
    [InlineData(new float[] { 40, -10, 140, -10, 140, 10, 40, 10 }, 4, 1000)]            // across a side, no corner
    [InlineData(new float[] { -200, -10, 200, -10, 200, 10, -200, 10 }, 4, 3600)]        // across the frame, no corner
    [InlineData(new float[] { 40, 40, 140, 40, 140, 140, 40, 140 }, 4, 2500)]            // one corner inside
    [InlineData(new float[] { -120, 40, 120, 40, 120, 140, -120, 140 }, 4, 9000)]        // two corners inside
    [InlineData(new float[] { 140, 120, 40, 120, 40, -120, 140, -120 }, 4, 9000)]        // two, the other winding
    public void ProjectCameraClipsToTheFrame(float[] outline, int count, float area)
    {
        Game.Boot("Extra1");
        Game.Play("2");
        var camera = Game.Get<ProjectCamera>("VirtualCamera");
        var piece = Game.Find("Grid").GetComponentInChildren<ProjectedObject>();
        piece.transform.position = camera.transform.position;
        piece.GetComponent<PolygonCollider2D>().points =
            Enumerable.Range(0, outline.Length / 2).Select(i => new Vector2(outline[2 * i], outline[2 * i + 1])).ToArray();
        piece.GetColliderPoints().Clear();
        Game.Call(piece, "Start");
        Game.Call(camera, "CreateColliderPoints", piece);
        var copy = ObjectPool.instance.GetComponentsInChildren<PolygonCollider2D>().Single(c => c.gameObject.activeSelf);
        Assert.Equal(count, copy.points.Length);
        Assert.All(copy.points, p => Assert.True(Math.Abs(p.x) <= 90.01f && Math.Abs(p.y) <= 90.01f, p.ToString()));
        Assert.Equal(area, Area(copy.points), 1);
    }

    // EmbeddedReset: a block overlapping the floor is embedded once the overlap has lasted framTime (0.05 s, three
    // frames); leaving the floor restarts the count, each time (and the block's and the hero's ground checks let
    // go); a needle embeds it at once.
    [Fact]
    public void EmbeddedAfterAnUnbrokenOverlap()
    {
        Game.Boot("Stage3");
        Game.Play("240");
        var block = Game.Find("Block");
        block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;   // held in place: no push-out
        var embedded = new List<float>();
        block.GetComponentInChildren<EmbeddedReset>().isEmbedded.Subscribe(b => { if (b) embedded.Add(Time.time); });
        void Put(float x, float y) => block.transform.position = new Vector3(x, y, 0);
        Put(-250, -205);        // 5 into the floor (the embedded box is 20x20)
        Game.Play("2");
        Put(-250, -184);        // resting on it
        Game.Play("1");
        Put(-250, -205);
        Game.Play("2");
        Assert.Empty(embedded);
        Game.Play("1");
        Assert.Single(embedded);
        Game.Play("120");       // reset and reborn
        block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Put(230, -324);         // resting on the needles
        Game.Play("1");
        Assert.Equal(2, embedded.Count);
        Game.Play("120");
        block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Put(-250, -205);        // into the floor, out, back in, out again: each leave stops the count
        Game.Play("1");
        Put(-250, -100);
        Game.Play("1");
        Put(-250, -205);
        Game.Play("1");
        Put(-250, -100);
        Game.Play("4");
        Assert.Equal(2, embedded.Count);
        Assert.False(((BoolReactiveProperty)Game.Field(block.GetComponent<CarryObject>(), "isGround")).Value);
        var ground = Game.Hero.GetComponentInChildren<JumpScript>().isGround;   // the hero's feet, the same way
        foreach (var y in new[] { -100f, -160f, -100f })
        {
            Game.Hero.transform.position = new Vector3(-560, y, 0);
            Game.Play("1");
        }
        Assert.False(ground.Value);
    }

    // A scene without one of the objects the scripts look up by name or tag still runs: CarryObject's fade check with
    // only one wipe, PauseManager with no buttons (Escape still pauses), PauseScene with no StartManager, and a
    // switch with no goal.
    [Fact]
    public void ScenesWithoutAnOptionalObject()
    {
        Game.Boot("Stage3");
        Game.Play("240");
        Game.Find("FadeOut").name = "Gone";
        Assert.False((bool)Game.Call(Game.Find("Block").GetComponent<CarryObject>(), "IsFade"));
        Game.Find("Goal").tag = "Untagged";
        Game.Get<PushSwitch>("Switch").SpriteSet();

        Game.Boot("Credit");
        var menu = Game.Get<PauseManager>("PauseMenu");
        menu.pauseButtons = null;
        Game.Play("120", "1 Escape", "1");
        Assert.True(menu.IsPause());

        Game.Boot("Stage1");
        Game.Find("StartManager").name = "Other";
        Game.Play("240", "1 Escape", "1");
        Assert.True((bool)Game.Field(Game.Get<PauseScene>("Pause"), "isPause"));
    }

    // Push: a body it never took (touched from a ladder) is left alone when the hero leaves it; in a scene without
    // a Grid, a held ball goes to the root and is pushed at the holding speed.
    [Fact]
    public void PushTakesAndGivesBackOnlyItsOwnBody()
    {
        Game.Boot("Stage3");
        Game.Play("240");
        var push = Game.Hero.GetComponentInChildren<Push>();
        var ball = Game.Find("Ball");
        Game.Call(push, "OnTriggerExit2D", ball.GetComponent<Collider2D>());
        Assert.Same(Game.Find("Grid").transform, ball.transform.parent);

        typeof(Push).GetField("GridTransform", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(push, null);
        Game.Play("34 RightArrow");                            // against the ball
        float x0 = ball.transform.position.x;
        Game.Play("60 RightArrow C");
        Assert.Null(ball.transform.parent);
        Assert.InRange(ball.transform.position.x - x0, 50f, 70f);
    }

    // Stage2's ladder and one-way floor: at the foot of the ladder down neither climbs nor drops through the solid
    // floor, up climbs, jump lets go of it; climbed up through the one-way floor, down there drops through it. The
    // ladder at the lift's side carries the hero who holds on to it, and he climbs to its top without dying.
    [Fact]
    public void LadderAndOneWayFloorTransitions()
    {
        Game.Boot("Stage2");
        var hero = Game.Hero.transform;
        var ladder = Game.Hero.GetComponent<LaddersScript>();
        Game.Play("240", "45 RightArrow", "1");
        Assert.True(ladder.isLadder);
        Game.Play("1 DownArrow", "10");
        Assert.False(ladder.isClimbLadder);
        Assert.Equal(-160f, hero.position.y, 1);
        Game.Play("1 UpArrow", "10 UpArrow", "1");
        Assert.True(ladder.isClimbLadder);
        float y = hero.position.y;
        Assert.True(y > -140, "climbed: " + y);
        Game.Play("1 Z", "20");
        Assert.False(ladder.isClimbLadder);
        Assert.True(hero.position.y < y, "falls off the ladder");
        Game.Play("1 UpArrow", "50 UpArrow", "40");
        Assert.False(ladder.isClimbLadder);
        Assert.Equal(-20f, hero.position.y, 1);   // on the one-way floor (top -60)
        Game.Play("66 RightArrow", "10");          // along it, over the wall below
        Assert.Equal(-20f, hero.position.y, 1);
        Game.Play("1 DownArrow", "60");
        Assert.Equal(-160f, hero.position.y, 1);
        Game.Play("128 RightArrow");                        // along the floor, under the one-way ledge
        var lift = Game.Find("Box").transform;
        Game.Until(() => lift.position.y < -20, "", 600);   // coming down: the ladder reaches the floor
        Game.Play("1 UpArrow", "15 UpArrow");
        Assert.True(ladder.isClimbLadder);
        y = hero.position.y;
        Game.Play("10");                                    // holding on: carried down with the lift
        Assert.True(hero.position.y < y - 10, "carried down: " + hero.position.y);
        Game.Play("40 UpArrow", "60");
        Assert.True(Game.Hero.activeSelf);
        Assert.Single(Game.Log);
    }

    // CreditManager: each credit group fades in between its first two marks and out from its third to the next
    // group's second, keeps its alpha in between, and hides again left of its range; the masked hero fades into the
    // plain one over 200..600; the background fades in over 1800..2300.
    [Fact]
    public void CreditFadesFollowTheHeroX()
    {
        Game.Boot("Credit");
        Game.Play("120");
        var hero = Game.Hero;
        var plain = hero.transform.GetChild(3).GetComponent<SpriteRenderer>();
        var mask = hero.GetComponentsInChildren<SpriteRenderer>().Single(r => r.gameObject.name.StartsWith("MaskPlayer"));
        float Alpha(string group) => Game.Find(group).GetComponentsInChildren<Text>().Select(t => t.color.a).Distinct().Single();
        void At(float x)
        {
            hero.transform.position = new Vector3(x, -160, 0);
            Game.Play("1");
        }
        At(350);
        Assert.Equal(0.5f, Alpha("Planning"), 3);
        At(400);
        Assert.Equal(1f, Alpha("Planning"), 3);
        Assert.Equal(0.5f, mask.color.a, 3);
        Assert.Equal(0.5f, plain.color.a, 3);
        At(450);
        Assert.Equal(1f, Alpha("Planning"), 3);
        At(600);
        Assert.Equal(0.5f, Alpha("Planning"), 3);
        Assert.Equal(0f, Alpha("Programming"), 3);
        Assert.Equal(0f, mask.color.a, 3);
        Assert.Equal(1f, plain.color.a, 3);
        At(700);
        Assert.Equal(0f, Alpha("Planning"), 3);
        Assert.Equal(1f, Alpha("Programming"), 3);
        At(150);
        Assert.Equal(0f, Alpha("Programming"), 3);
        Assert.Equal(1f, mask.color.a, 3);
        Assert.Equal(0f, plain.color.a, 3);
        At(2050);
        Assert.Equal(0.5f, Game.Find("Background").GetComponent<Image>().color.a, 3);
    }

    // ObjectPool hands out a released copy again (at the new place and scale) and a new one while the first is in
    // use; AudioManager plays and stops the entry of the key asked for.
    [Fact]
    public void PoolReusesReleasedCopiesAndAudioPlaysByKey()
    {
        Game.Boot("Extra1");
        Game.Play("2");
        var prefab = Resources.Load<ScreenObjects>("Prefab/ScreenObjects").SreenObjects.First(p => p.tag == "Floor");
        var pool = ObjectPool.instance;
        var a = pool.GetGameObject(prefab, new Vector3(1, 2, 0), Vector3.one, Quaternion.identity);
        var b = pool.GetGameObject(prefab, Vector3.zero, Vector3.one, Quaternion.identity);
        Assert.NotSame(a, b);
        pool.ReleaseGameObject(a);
        Assert.False(a.activeSelf);
        var c = pool.GetGameObject(prefab, new Vector3(5, 6, 0), new Vector3(2, 3, 1), Quaternion.identity);
        Assert.Same(a, c);
        Assert.True(c.activeSelf);
        Assert.Equal(new Vector3(5, 6, 0), c.transform.position);
        Assert.Equal(new Vector3(2, 3, 1), c.transform.localScale);

        var audio = AudioManager.instance;
        var before = audio.sounds.Where(s => s.source.isPlaying).Select(s => s.key).ToList();
        audio.Play(AudioKey.Oldman);
        Assert.Equal(before.Append(AudioKey.Oldman).OrderBy(k => k), audio.sounds.Where(s => s.source.isPlaying).Select(s => s.key).OrderBy(k => k));
        Assert.True(audio.IsPlaying(AudioKey.Oldman));
        audio.Stop(AudioKey.Oldman);
        Assert.False(audio.IsPlaying(AudioKey.Oldman));
        audio.PlayOnShot(AudioKey.Move, 1.5f);
        Assert.Equal(1.5f, audio.sounds.Single(s => s.key == AudioKey.Move).source.pitch);
        Assert.True(audio.IsPlaying(AudioKey.Move));
    }
}
