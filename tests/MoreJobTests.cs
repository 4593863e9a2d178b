// Jobs 10-18 of the game (see /work/shared/JOBS.md), each through the example's scenes and a player's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreJobTests
{
    static readonly string[] Stage1Walk = { "240", "135 RightArrow", "1 RightArrow Z", "60 RightArrow", "150 RightArrow", "150" };

    static string[] Lines(string save) => Game.ReadSave(save).Replace("\r", "").TrimEnd('\n').Split('\n');

    static string ResourceText(string name) => File.ReadAllText(Path.Combine(Game.Dir, "Assets", "Resources", "Text", name + ".txt")).Replace("\r", "");

    // 10: reaching the open goal of Stage1 records the clear, saves it, and the one uncleared branch (Stage2) loads.
    [Fact]
    public void ClearLoadsTheNextStageAndSaves()
    {
        Game.Boot("Stage1");
        Game.Play(Stage1Walk);
        Assert.Equal("Stage2", Game.Scene);
        Assert.Contains("scene 4 Stage2", Game.Log);
        Assert.True(StageManager.Clears[0]);
        Assert.Equal(new[] { "True", "False", "False", "False" }, Lines("SaveClear"));
    }

    // 11: Escape pauses (the hero stops under held input, time stands still), up moves the cursor to skip, the decision key uses one
    // skip: the next stage opens and loads, and 9 skips are left in SaveFlag.
    [Fact]
    public void PauseStopsTheHeroAndSkipUsesOneSkip()
    {
        Game.Boot("Stage1");
        Game.Play("240", "1 Escape");
        float x = Game.Hero.transform.position.x;
        Game.Play("60 RightArrow");
        Assert.Equal(x, Game.Hero.transform.position.x);
        Assert.Equal(0, Time.timeScale);                        // time stands still
        Assert.True(Game.Find("Canvas").activeSelf);
        Game.Play("1 UpArrow", "1", "1 Z");
        Game.Until(() => Game.Scene == "Stage2", "", 600);
        Game.Play("1");
        Assert.True(StageManager.Selects[1]);
        Assert.False(StageManager.Clears[0]);
        Assert.Equal("9", Lines("SaveFlag")[1]);
    }

    // 12: the Credit scene's PauseManager: Escape shows the menu, down twice moves the cursor to "Select",
    // the decision key loads the stage select.
    [Fact]
    public void OtherPauseMenuSelectLoadsStageSelect()
    {
        Game.Boot("Credit");
        Game.Play("120", "1 Escape", "1");
        var cursor = Game.Find("Cursor");
        Assert.NotNull(cursor);
        Assert.Equal(90f, cursor.transform.localPosition.y, 1);  // over the first row, "Close"
        Game.Play("1 DownArrow", "1", "1 DownArrow", "1");
        Assert.Equal(-30f, cursor.transform.localPosition.y, 1); // over the third, "Select"
        Game.Play("1 Z");
        Game.Until(() => Game.Scene == "StageSelect", "", 300);
        Assert.Contains("scene 2 StageSelect", Game.Log);
    }

    // A next launch starts with the statics a new process has.
    static void ForgetProgress()
    {
        StageManager.Clears = null;
        StageManager.Selects = null;
        StageManager.normalClear = false;
        StageManager.skipRemit = 10;
        LanguageManager.Set(false);
    }

    // 13: English chosen in the opening and the clear of Stage1 are written to StreamingAssets/Text and read back
    // at the next launch.
    [Fact]
    public void SaveAndLoadAtTheNextLaunch()
    {
        Game.Boot("Opening");
        Game.Play("10", "1 DownArrow", "200", "1 Escape");   // Escape (or Start) skips the opening
        Game.Until(() => Game.Scene == "Title", "", 300);
        Game.Play("1");
        Assert.Equal("True", Lines("SaveFlag")[4]);
        ForgetProgress();
        Game.Boot("Stage1", keepSaves: true);
        Assert.True(LanguageManager.Get());
        Game.Play(Stage1Walk);
        Assert.Equal("Stage2", Game.Scene);
        ForgetProgress();
        Game.Boot("StageSelect", keepSaves: true);
        Assert.True(StageManager.Clears[0]);
        Assert.False(StageManager.Clears[1]);
        Assert.True(StageManager.Selects[1]);
        Assert.True(LanguageManager.Get());
    }

    // 14: main gives way to caveWind; the hero walks right through the credits (the first group shows), the end
    // trigger draws him to the last point and the scene before (build index 6, the Extra stage) loads.
    [Fact]
    public void CreditsEndLoadsTheSceneBefore()
    {
        Game.Boot("Credit");
        Game.Play("1");
        Assert.True(AudioManager.instance.IsPlaying(AudioKey.Main));    // main plays until the credits fade it out
        Game.Play("119", "300 RightArrow");
        Assert.True(AudioManager.instance.IsPlaying(AudioKey.caveWind));
        Assert.True(Game.Hero.transform.position.x > 400);
        Assert.True(Game.Find("Planning").transform.GetChild(0).GetComponent<Text>().color.a > 0.9f);
        Game.Until(() => Game.Scene == "Extra1", "RightArrow", 1200);
        Assert.Contains("scene 6 Extra1", Game.Log);
    }

    // 15: Escape+LeftShift quits only without a pad; Back+Start quits with one; Escape alone never quits.
    [Theory]
    [InlineData(false, "Escape LeftShift", true)]
    [InlineData(true, "Escape LeftShift", false)]
    [InlineData(true, "Back Start", true)]
    [InlineData(false, "Back Start", true)]
    [InlineData(false, "Escape", false)]
    public void QuitKeys(bool pad, string keys, bool quits)
    {
        Game.Boot("Stage1");
        if (pad) Game.Play("pad");
        Game.Play("60", "1 " + keys, "1");
        Assert.Equal(quits, Engine.quit);
    }

    // 16: the stage camera follows the hero within its limits (-40..40, -20..20); the title's rock crash shakes
    // the camera off its place and it settles back exactly.
    [Fact]
    public void CameraFollowsWithinLimitsAndShakeSettles()
    {
        Game.Boot("Stage1");
        var cam = Game.Find("Main Camera").transform;
        Game.Play("240");
        Assert.Equal(new Vector2(-40, -20), (Vector2)cam.position);
        Game.Play("135 RightArrow", "1 RightArrow Z", "60 RightArrow");
        Assert.InRange(cam.position.x, -39f, Game.Hero.transform.position.x - 50);
        Game.Play("100 RightArrow");
        Assert.Equal(new Vector2(40, -20), (Vector2)cam.position);

        Game.Boot("Title");
        cam = Game.Find("Main Camera").transform;
        var rest = cam.position;
        Game.Until(() => cam.position != rest, "", 300);
        Game.Until(() => cam.position == rest, "", 600);
        Game.Play("30");
        Assert.Equal(rest, cam.position);
    }

    // 17: the editor's buttons: SelectParent.ResetScenes rebuilds the boxes and writes BranchText from their
    // links; StageNameSet.NameSet writes the stage names (files in the temp copy, removed first).
    [Fact]
    public void EditorToolsRewriteBranchAndNameTexts()
    {
        Game.Boot("StageSelect");
        Game.Play("5");
        string names = ResourceText("StageNameText");
        File.Delete(Path.Combine(Game.Dir, "Assets", "Resources", "Text", "BranchText.txt"));
        File.Delete(Path.Combine(Game.Dir, "Assets", "Resources", "Text", "StageNameText.txt"));
        Game.Play("call Box SelectParent.ResetScenes", "call StageName StageNameSet.NameSet");
        Assert.Equal("0:1,\n1:3,0,2,\n2:1,\n3:1,\n", ResourceText("BranchText"));
        Assert.Equal(names, ResourceText("StageNameText"));
        Assert.Equal(new[] { "1:Stage1", "2:Stage2", "3:Stage3", "4:Extra1" },
            Game.Find("Box").transform.Cast<Transform>().Select(t => t.name).ToArray());
    }

    static float Upright(Transform t) => (t.eulerAngles.z % 360 + 540) % 360 - 180;

    // 18: the stage-start door removes itself when its animation ends (DestroyAnimation); the gear's bolt stays
    // upright while the gear spins (RotationReset), and so does a turned block's floor check (FloorCheck).
    [Fact]
    public void DoorDestroysItselfAndBoltStaysUpright()
    {
        Game.Boot("Stage2");
        Game.Until(() => Game.Find("Door(Clone)") != null, "", 300);
        Game.Until(() => Game.Find("Door(Clone)") == null, "", 60);
        Game.Until(() => Math.Abs(Upright(Game.Find("Gear").transform)) > 45, "", 60);
        Assert.InRange(Upright(Game.Find("Bolt").transform), -0.01f, 0.01f);

        Game.Boot("Stage3");
        Game.Play("240");
        var block = Game.Find("Block");
        block.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        block.transform.rotation = Quaternion.Euler(0, 0, 90);
        Game.Play("1");
        Assert.InRange(Upright(block.GetComponentInChildren<FloorCheck>().transform), -0.01f, 0.01f);
    }
}
