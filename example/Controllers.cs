// The animator controllers (stand-ins for the .controller assets): states, their sprite frames and transitions.
using UnityEngine;

public static class Controllers
{
    static AnimatorController New(string name) => new AnimatorController { name = name };

    // The hero (p = "Player") and the masked hero of the credits (p = "MaskPlayer").
    // Layer 0 (normal): out of the door, idle, walk, jump, fall, ladders, hold/push/pull, into the door
    // (ending on the frames p_13, p_14, p_15). Layer 1 (production): idle, walk, fall.
    public static AnimatorController Hero(string p)
    {
        var c = New(p);
        string F(int i) => p + "_" + i;
        c.AddState(0, "DoorOut", 1f, false, F(0), F(1), F(2), F(3));
        c.AddState(0, "Idle", 1f, true, F(4));
        c.AddState(0, "Walk", 0.5f, true, F(5), F(6));
        c.AddState(0, "Jump", 0.5f, true, F(7));
        c.AddState(0, "Fall", 0.5f, true, F(8));
        c.AddState(0, "Ladders", 0.5f, true, F(9), F(10));
        c.AddState(0, "Hold", 0.5f, true, F(11));
        c.AddState(0, "Push", 0.5f, true, F(12), F(11));
        c.AddState(0, "Pull", 0.5f, true, F(16), F(11));
        c.AddState(0, "DoorIn", 1f, false, F(3), F(2), F(13), F(14), F(15));
        c.AddEndTransition(0, "DoorOut", "Idle");
        c.AddTransition(0, null, "DoorIn", "isClear", true);
        foreach (var s in new[] { "Idle", "Walk", "Jump", "Fall" }) c.AddTransition(0, s, "Ladders", "isLadders", true);
        c.AddTransition(0, "Ladders", "Idle", "isLadders", false);
        foreach (var s in new[] { "Idle", "Walk" })
        {
            c.AddTransition(0, s, "Hold", "isHold", true);
            c.AddTransition(0, s, "Jump", "isJump", true);
            c.AddTransition(0, s, "Fall", "isFall", true);
        }
        c.AddTransition(0, "Idle", "Walk", "isWalk", true);
        c.AddTransition(0, "Walk", "Idle", "isWalk", false);
        c.AddTransition(0, "Jump", "Idle", "isJump", false);
        c.AddTransition(0, "Fall", "Idle", "isFall", false);
        foreach (var s in new[] { "Hold", "Push", "Pull" }) c.AddTransition(0, s, "Idle", "isHold", false);
        c.AddTransition(0, "Hold", "Push", "isPush", true);
        c.AddTransition(0, "Hold", "Pull", "isPull", true);
        c.AddTransition(0, "Push", "Hold", "isPush", false);
        c.AddTransition(0, "Pull", "Hold", "isPull", false);

        c.AddState(1, "ProductionIdle", 1f, true, F(4));
        c.AddState(1, "ProductionWalk", 0.5f, true, F(5), F(6));
        c.AddState(1, "ProductionFall", 0.5f, true, F(8));
        c.AddTransition(1, null, "ProductionFall", "isFall", true);
        c.AddTransition(1, "ProductionFall", "ProductionIdle", "isFall", false);
        c.AddTransition(1, "ProductionIdle", "ProductionWalk", "isWalk", true);
        c.AddTransition(1, "ProductionWalk", "ProductionIdle", "isWalk", false);
        return c;
    }

    // The goal door: it appears, stays closed (Close) until isOpen, opens, stands open (OpenIdle), and shuts at the end.
    public static AnimatorController Goal()
    {
        var c = New("Goal");
        c.AddState(0, "Appear", 0.5f, false, "Goal_0");
        c.AddState(0, "Close", 1f, true, "Goal_1");
        c.AddState(0, "Open", 0.5f, false, "Goal_2", "Goal_3");
        c.AddState(0, "OpenIdle", 1f, true, "Goal_4");
        c.AddState(0, "End", 0.5f, false, "Goal_3", "Goal_1");
        c.AddEndTransition(0, "Appear", "Close");
        c.AddTransition(0, "Close", "Open", "isOpen", true);
        c.AddEndTransition(0, "Open", "OpenIdle");
        c.AddTransition(0, "OpenIdle", "End", "isEnd", true);
        c.AddTransition(0, "OpenIdle", "Close", "isOpen", false);
        return c;
    }

    // A switch: layer 0 for the goal's own switch, layer 1 for the others.
    public static AnimatorController Switch()
    {
        var c = New("Switch");
        for (int l = 0; l < 2; l++)
        {
            c.AddState(l, "Off", 1f, true, "Switch_" + 2 * l);
            c.AddState(l, "On", 1f, true, "Switch_" + (2 * l + 1));
            c.AddTransition(l, "Off", "On", "switch", true);
            c.AddTransition(l, "On", "Off", "switch", false);
        }
        return c;
    }

    public static AnimatorController Mask()
    {
        var c = New("Mask");
        c.AddState(0, "Mask@Idle", 1f, true, "Mask_0");
        c.AddState(0, "Mask@Middle", 1f, false, "Mask_1", "Mask_2");
        c.AddState(0, "Mask@Finish", 1f, true, "Mask_3");
        c.AddTransition(0, "Mask@Idle", "Mask@Middle", "IsStart", true);
        c.AddTransition(0, "Mask@Middle", "Mask@Finish", "IsFinish", true);
        return c;
    }

    public static AnimatorController Tutorial()
    {
        var c = New("Tutorial");
        c.AddState(0, "UITutorial@Camera", 1f, true, "Tutorial_0");
        c.AddState(0, "UITutorial@Finish", 0.5f, false, "Tutorial_1");
        c.AddTransition(0, "UITutorial@Camera", "UITutorial@Finish", "Finish", true);
        c.AddState(1, "UITutorial@Hold", 1f, true, "Tutorial_2");
        c.AddState(1, "UITutorial@HoldFinish", 0.5f, false, "Tutorial_3");
        c.AddTransition(1, "UITutorial@Hold", "UITutorial@HoldFinish", "Finish", true);
        return c;
    }

    // One state played once (effects, the door, the falling star).
    public static AnimatorController Once(string name, float length, params string[] frames)
    {
        var c = New(name);
        c.AddState(0, name, length, false, frames.Length > 0 ? frames : new[] { name });
        return c;
    }
}
