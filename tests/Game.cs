// Starts the game as example/ does, on a fresh copy of Assets/ so that saves and editor writes stay out of the tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static readonly string Root = FindRoot();

    // Every line the engine printed since Boot (the scene loads).
    public static List<string> Log = new List<string>();

    public static string Dir;

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Game.sln"))) d = d.Parent;
        return d.FullName;
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    // A new launch of the game at that scene, with the save files of a new game unless keepSaves.
    public static void Boot(string scene, bool keepSaves = false)
    {
        if (!keepSaves || Dir == null)
        {
            Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(Root, "Assets"), Path.Combine(Dir, "Assets"));
        }
        Directory.SetCurrentDirectory(Dir);
        Engine.Reset();
        Application.dataPath = Path.Combine(Dir, "Assets");
        Log = new List<string>();
        Engine.Print = Log.Add;
        Scenes.Register();
        Engine.Start(scene);
    }

    // Lines of the input script (example/Script.cs), e.g. "30 RightArrow Z".
    public static void Play(params string[] lines)
    {
        foreach (var l in lines) Script.Step(l);
    }

    // Runs frames with the given input held until the condition holds; fails after max frames.
    public static void Until(Func<bool> done, string input = "", int max = 1800)
    {
        for (int i = 0; i < max && !done(); i++) Script.Step("1 " + input);
        Assert.True(done(), "condition not reached after " + max + " frames");
    }

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public static GameObject Find(string name) => GameObject.Find(name);

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static GameObject Hero => GameObject.FindWithTag("Player");

    // A private field or property of a game script.
    public static object Field(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(o);
            var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (p != null) return p.GetValue(o);
        }
        throw new MissingMemberException(o.GetType().Name, name);
    }

    // A private method of a game script (or a static one of a type).
    public static object Call(object o, string name, params object[] args)
    {
        var t = o as Type ?? o.GetType();
        var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == name && x.GetParameters().Length == args.Length);
        return m.Invoke(o is Type ? null : o, args);
    }

    public static string ReadSave(string name) => File.ReadAllText(Path.Combine(Dir, "Assets", "StreamingAssets", "Text", name + ".txt"));
}
