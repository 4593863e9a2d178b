// The prefabs and other assets that exist only as Unity asset files, registered under their resource paths.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

public static class Prefabs
{
    // The tags of the objects a ProjectCamera may see, each with its copy prefab.
    static readonly string[] copyTags = { "Player", "Floor", "Block", "Ball", "OneWayWall", "Switch", "Goal" };

    public static GameObject Get(string path) => (GameObject)Resources.Load(path);

    static GameObject Asset(string path, string name)
    {
        var g = new GameObject(name);
        Engine.RegisterAsset(path, g);
        return g;
    }

    public static void Register()
    {
        Effect("Prefab/Door", "Door", 0.5f);
        Effect("Effect/DoorParticle", "DoorParticle", 1f);
        foreach (var e in new[] { "Dead", "Smoke", "BlockDead", "Reborn", "RebornMini", "RebornFlush", "Drop", "Move", "ShowParticle" })
            Effect("Effect/" + e, e, 0.5f);
        Effect("Effect/Crash", "Crash", 2f);   // the title waits for it to end before the logo stops fading

        var star = Asset("Prefab/FinalStageParticle", "FinalStageParticle");
        star.AddComponent<ParticleSystem>();
        Show(star, "FinalStar");

        var debris = Asset("Prefab/Debris", "Debris");
        Show(debris, "Debris");
        debris.AddComponent<Rigidbody2D>().gravityScale = 10;

        var mask = Asset("Prefab/MaskPlayer", "MaskPlayer");
        Show(mask, "MaskPlayer_0");
        mask.AddComponent<Animator>().controller = Controllers.Hero("MaskPlayer");

        Engine.RegisterAsset("Prefab/SceneBox", SceneBox("SceneBox", null, 0, 0));

        var copies = ScriptableObject.CreateInstance<ScreenObjects>();
        copies.name = "ScreenObjects";
        copies.SreenObjects = new List<GameObject>();
        foreach (var tag in copyTags) copies.SreenObjects.Add(Copy(tag));
        Engine.RegisterAsset("Prefab/ScreenObjects", copies);

        Engine.RegisterAsset("StageTexture/StageTexture", new RenderTexture(1280, 720, 24) { name = "StageTexture" });
        foreach (var s in new[] { "Hidden/Post FX/Uber Shader", "Hidden/Post FX/Bloom" })
            Engine.RegisterAsset("Shaders/" + s, new Shader(s));
    }

    // An effect: a particle system that removes itself when its animation has played once.
    static void Effect(string path, string name, float seconds)
    {
        var g = Asset(path, name);
        g.AddComponent<ParticleSystem>();
        Show(g, name);
        g.AddComponent<Animator>().controller = Controllers.Once(name, seconds);
        g.AddComponent<DestroyAnimation>();
    }

    // The copy that a ProjectCamera puts on each Screen for an object with this tag (its outline is set each frame).
    static GameObject Copy(string tag)
    {
        var g = Asset("Prefab/ScreenObject/" + tag, tag + "ScreenObject");
        g.tag = tag;
        g.layer = tag == "OneWayWall" ? OneWayWallLayer : ProjectedLayer;
        Show(g, tag + "Copy");
        g.AddComponent<PolygonCollider2D>().isTrigger = tag == "Switch" || tag == "Goal";
        if (tag == "Switch") g.AddComponent<ScreenPushSwitch>();
        if (tag == "Goal") g.AddComponent<ScreenGoal>();
        if (tag == "Player") g.AddComponent<Rigidbody2D>().gravityScale = 0;
        g.AddComponent<OneFrameDestroy>();
        return g;
    }
}
