// One test per job 1-9 of JOBS.md, run from the start (example/) on a player's input.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    static Transform T(string name) => Game.Find(name).transform;
    static bool GoalOpen() => Game.Get<Animator>("Goal").GetCurrentAnimatorStateInfo(0).IsName("OpenIdle");

    // Stage3 from the start: over the ball, then against the block's left side.
    static readonly string[] ToBlock = { "240", "30 RightArrow", "1 RightArrow Z", "60 RightArrow" };

    [Fact]
    public void Job1_OpeningTakesTheLanguageAndEndsOnTheTitle()
    {
        Game.Boot("Opening");
        Game.Play("10", "1 UpArrow", "150", "120 RightArrow");   // Japanese; to the mark, then into the mask's reach
        var mask = Game.Find("Mask").GetComponent<MaskAnimation>();
        Game.Until(() => mask.nextProduction, "", 1200);        // the mask, the fall, the wipe out
        Game.Play("1");
        Assert.Equal(Vector2.zero, (Vector2)T("Main Camera").position);   // the quake stopped: the camera is back
        Game.Until(() => Game.Scene == "Title", "", 1200);      // the spiral drop
        Assert.False(LanguageManager.Get());                    // up = Japanese (Awake had set English)
        Assert.Equal(new[] { "scene 0 Opening", "scene 1 Title" }, Game.Log);
    }

    [Fact]
    public void Job2_TitleHeroWalksThroughTheDoorToTheSelect()
    {
        Game.Boot("Title");
        Game.Play("300");
        Assert.Equal("Title", Game.Scene);                      // nothing happens without the player
        Game.Until(() => Game.Scene != "Title", "RightArrow", 600);
        Assert.Equal(new[] { "scene 1 Title", "scene 2 StageSelect" }, Game.Log);
    }

    [Fact]
    public void Job3_StageSelectEntersByItselfFirstThenByArrowsAndDecision()
    {
        Game.Boot("StageSelect");                               // first visit: slides and enters stage 1 itself
        Game.Until(() => Game.Scene != "StageSelect", "", 600);
        Game.Play("10");                                        // the stage saves that the slide was seen
        Assert.Equal(new[] { "scene 2 StageSelect", "scene 3 Stage1" }, Game.Log);

        Game.Boot("StageSelect", keepSaves: true);              // a later visit: the player chooses
        var select = Game.Get<SelectStage>("Box");
        Game.Play("60", "1 RightArrow", "60");
        Assert.Equal(1, select.Number);                         // moved along the link to stage 2
        Assert.Equal("はしごとバネ", Game.Get<Text>("StageName").text);
        Game.Play("1 Z", "120");
        Assert.Equal("StageSelect", Game.Scene);                // stage 2 is still closed
        Game.Play("1 LeftArrow", "60", "1 Z");
        Assert.Equal(0, select.Number);
        Game.Until(() => Game.Scene != "StageSelect", "", 300);
        Assert.Equal(new[] { "scene 2 StageSelect", "scene 3 Stage1" }, Game.Log);
    }

    [Fact]
    public void Job4_StageStartNameDoorHeroAndNumber()
    {
        Game.Boot("Stage2");
        var name = Game.Get<Text>("Name");
        var hero = Game.Hero.GetComponentInChildren<Animator>();
        Game.Play("120");
        Assert.False(GoalOpen());
        Assert.False(hero.GetBool("isIn"));
        Game.Until(() => Game.Find("Door(Clone)") != null, "", 120);   // the hero's door
        Game.Play("100");                                       // frame ~265
        Assert.True(GoalOpen());
        Assert.True(hero.GetBool("isIn"));                      // he came out and can be played
        Assert.Equal(1f, Game.Hero.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.Null(Game.Find("Door(Clone)"));
        Assert.Equal("はしごとバネ", name.text);
        Game.Play("5");
        float high = name.color.a;
        Game.Play("90");
        Assert.True(high > 0.6f && name.color.a < 0.1f, "name alpha " + high + " then " + name.color.a);
        Assert.Contains("PlayNumber (560, 320) text=\"2 / 3\"", Engine.ScreenText());
    }

    [Fact]
    public void Job5_WalkJumpAndLadder()
    {
        Game.Boot("Stage2");
        Game.Play("240");
        var h = Game.Hero.transform;
        Assert.Equal(new Vector3(-560, -160), h.position);
        Game.Play("1 Z");                                       // jump: 40 high, top after 0.4 s
        float top = h.position.y;
        int at = 0;
        for (int i = 1; i <= 60; i++)
        {
            Game.Play("1");
            if (h.position.y > top) { top = h.position.y; at = i; }
        }
        Assert.InRange(top + 160, 35f, 41f);
        Assert.InRange(at, 20, 27);
        Assert.Equal(-160f, h.position.y, 1);                   // back on the floor
        Game.Play("45 RightArrow");                             // 200 per second
        Assert.InRange(h.position.x + 560, 140f, 155f);
        Game.Play("60 UpArrow", "30");                          // up the ladder, through the one-way floor
        Assert.Equal(-20f, h.position.y, 1);                    // standing on it (top -60)
    }

    // Stage3: back to the ledge behind the start, hold its block and pull it off.
    static readonly string[] FromLedge = { "40 LeftArrow", "5", "2 C", "40 RightArrow C" };

    [Fact]
    public void Job6_HoldPushAndPullABlock()
    {
        Game.Boot("Stage3");
        Game.Play("240");
        Game.Play(FromLedge);
        Game.Until(() => Game.Find("Smoke(Clone)") != null, "", 60);   // it lands on the floor
        Assert.True((float)Game.Field(T("Main Camera").GetComponent<ShakeCamera>(), "power") > 0);   // and shakes
        Game.Play(ToBlock.Skip(1).ToArray());                   // over the ball to the other block
        var block = T("Block");
        float x0 = block.position.x;
        Game.Play("30 RightArrow");
        Assert.Equal(x0, block.position.x, 1);                  // not held: it does not move
        Game.Play("60 RightArrow C");                           // held: pushed at the holding speed (60)
        Assert.InRange(block.position.x - x0, 50f, 70f);
        float x1 = block.position.x;
        Game.Play("60 LeftArrow C");                            // pulled back
        Assert.InRange(x1 - block.position.x, 50f, 70f);
        float x2 = block.position.x;
        Game.Play("30 LeftArrow");                              // let go: it stays (one frame's drift)
        Assert.InRange(block.position.x - x2, -3f, 3f);
        Assert.Equal(-184f, block.position.y, 1);
    }

    [Fact]
    public void Job7_HeroOnTheSwitchOpensTheGoalAndRaisesTheLift()
    {
        Game.Boot("Stage3");
        Game.Play(ToBlock);
        Game.Play("10 LeftArrow", "1 RightArrow Z");            // over the block
        var sw = Game.Get<PushSwitch>("Switch");
        var lift = T("Lift").Find("Box");
        Assert.False(sw.switchOn);
        Assert.False(GoalOpen());
        Game.Until(() => sw.switchOn, "RightArrow", 120);
        Game.Play("60");                                        // stand on it
        Assert.True(GoalOpen());
        Assert.True(lift.position.y > -220, "lift at " + lift.position.y);
        Game.Play("60 RightArrow", "60");                       // step off
        Assert.False(sw.switchOn);
        Assert.False(GoalOpen());
        Assert.Equal(-300f, lift.position.y, 1);
    }

    [Fact]
    public void Job8_CameraCopiesOntoTheScreenWhereTheCopiesWork()
    {
        Game.Boot("Extra1");
        Game.Play("240");
        var effect = T("Switch").Find("InCameraEffect").GetComponent<SpriteRenderer>();
        Assert.False(effect.enabled);                           // the switch is out of the camera's view
        Game.Play("140 X RightArrow");                          // hold the camera key, move the stick
        Assert.Equal(-560f, Game.Hero.transform.position.x, 1); // the hero stopped
        Assert.InRange(T("VirtualCamera").position.x, 395f, 405f); // the camera moved 700
        var copies = T("ObjectPool").Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name).ToList();
        foreach (var tag in new[] { "Floor", "Switch", "Goal" }) Assert.Contains(tag + "ScreenObject(Clone)", copies);
        Assert.True(effect.enabled);                            // wholly in view: the effect shows on the copy
        Assert.NotNull(Game.Find("ShowParticle(Clone)"));
        Game.Play("110 RightArrow", "1 RightArrow Z", "45 RightArrow", "30");   // onto the copied floor
        Assert.Equal(-180f, Game.Hero.transform.position.y, 1); // the copy is solid
        Game.Play("1 Z", "10");
        Assert.True(Game.Hero.transform.position.y > -170);     // a copy that stands still is ground to jump from
        Game.Play("50", "25 RightArrow", "20");                 // onto the copied switch
        Assert.True(Game.Get<PushSwitch>("Switch").switchOn);   // the copied switch works the real one
        var hint = Game.Find("Hint").GetComponent<SimpleAnimation>();
        Assert.True(hint.isPlaying);
        var carry = Game.Hero.transform.Find("check").GetComponent<ScreenObjectMove>();
        Game.Play("4 X DownArrow");                             // the camera down: the copies rise
        Assert.True(carry.IsCarry());
        Game.Play("4 X DownArrow", "20");
        Assert.Equal(-140f, Game.Hero.transform.position.y, 1); // carried up with the copied floor
        Game.Play("8 RightArrow", "1 RightArrow Z", "70 RightArrow", "30");   // across, up to the piece
        Assert.Equal(new Vector3(306, -160), Game.Hero.transform.position);
        Assert.False(hint.isPlaying);                           // within 80 of the real goal
        Assert.Null(Game.Find("Tutorial"));                     // finished within 130, and gone
        Assert.False(Game.Get<Goal>("Goal").screenGoalOn);
        Game.Play("40 LeftArrow", "1 LeftArrow Z", "40 LeftArrow", "20", "8 X UpArrow", "20");   // back, camera up
        Game.Play("30 LeftArrow");                              // into the copied goal, wholly in view again
        Assert.True(Game.Get<Goal>("Goal").screenGoalOn);
        Game.Until(() => Game.Scene != "Extra1", "", 300);
    }

    // Job 8: a copy that leaves the screen (the piece out of the camera's view) stops carrying the hero at once.
    [Fact]
    public void Job8_ACopyGoneFromUnderTheHeroCarriesHimNoMore()
    {
        Game.Boot("Extra1");
        Game.Play("240", "140 X RightArrow", "110 RightArrow", "1 RightArrow Z", "45 RightArrow", "30");
        var carry = Game.Hero.transform.Find("check").GetComponent<ScreenObjectMove>();
        Game.Until(() => Game.Find("FloorScreenObject(Clone)") == null, "X DownArrow", 60);
        Game.Play("2 X DownArrow");
        Assert.True(Game.Hero.GetComponent<Rigidbody2D>().velocity.y < -10);   // falling, the camera still moving
        Assert.False(carry.IsCarry());
    }

    [Theory]
    [InlineData("Stage3", "needle")]
    [InlineData("Stage3", "block")]
    [InlineData("Stage1", "frame")]
    public void Job9_DeathReloadsTheStage(string scene, string how)
    {
        Game.Boot(scene);
        Game.Play("240");
        var hero = Game.Hero;
        if (how == "needle")                                    // over the ball and block, past the pit's edge
        {
            Game.Play(ToBlock.Skip(1).ToArray());
            Game.Play("10 LeftArrow", "1 RightArrow Z");
            Game.Until(() => Game.Hero.transform.position.x > 240, "RightArrow", 300);
        }
        if (how == "block")                                     // the block pulled off the ledge, then under it
            Game.Play(FromLedge.Concat(new[] { "9 LeftArrow" }).ToArray());
        // then down onto the needles, or left off the edge
        Game.Until(() => !hero.activeSelf || Game.Log.Count > 1, how == "frame" ? "LeftArrow" : "", 300);
        Game.Until(() => Game.Log.Count > 1, "", 300);
        Assert.Equal(2, Game.Log.Count(l => l == Game.Log[0]));
        Assert.Equal(new Vector3(-560, -160), Game.Hero.transform.position);
    }
}
