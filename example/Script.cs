// The input script: one step per line.
//   <frames> [names...]   hold these for that many frames (a KeyCode, a button A/B/X/Back/Start, or Axis=value);
//                         what a line does not name is released; the arrow keys also move the Horizontal and
//                         Vertical axes (as the default axes of Unity's Input Manager do) unless the line sets them
//   screen                print the text screen
//   call <object> <Component>.<Method>   run that method as an inspector button or context menu would
//                         (Application.isPlaying is false during the call); <object> may be a path "a/b"
//   edit <frames>         run only the [ExecuteInEditMode] updates, as the editor does outside play mode
//   pad                   connect a gamepad (Input.GetJoystickNames lists it from then on)
//   # ...                 a comment
// It stops early when the game quits (Application.Quit).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Script
{
    static readonly string[] buttons = { "A", "B", "X", "Back", "Start" };

    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.quit && (line = input.ReadLine()) != null) Step(line);
    }

    public static void Step(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "screen":
                Engine.Print(Engine.ScreenText().TrimEnd('\n'));
                return;
            case "edit":
                for (int i = 0, n = w.Length > 1 ? int.Parse(w[1]) : 1; i < n; i++) Engine.EditFrame();
                return;
            case "pad":
                Input.SetJoystickNames("Pad");
                return;
            case "call":
                if (w.Length < 3) throw new FormatException("call <object> <Component>.<Method>");
                Call(string.Join(" ", w.Skip(1).Take(w.Length - 2)), w[w.Length - 1]);
                return;
        }
        if (!int.TryParse(w[0], out int frames)) throw new FormatException("not a step: " + line);
        Input.ReleaseAll();
        foreach (var name in w.Skip(1)) Hold(name);
        Arrows("Horizontal", w, KeyCode.RightArrow, KeyCode.LeftArrow);
        Arrows("Vertical", w, KeyCode.UpArrow, KeyCode.DownArrow);
        Engine.Run(frames);
    }

    static void Arrows(string axis, string[] names, KeyCode plus, KeyCode minus)
    {
        if (names.Any(n => n.StartsWith(axis + "="))) return;
        float v = (Input.GetKey(plus) ? 1 : 0) - (Input.GetKey(minus) ? 1 : 0);
        if (v != 0) Input.SetAxis(axis, v);
    }

    static void Hold(string name)
    {
        int eq = name.IndexOf('=');
        if (eq > 0) Input.SetAxis(name.Substring(0, eq), float.Parse(name.Substring(eq + 1), CultureInfo.InvariantCulture));
        else if (buttons.Contains(name)) Input.SetButton(name, true);
        else if (Enum.TryParse(name, out KeyCode key)) Input.SetKey(key, true);
        else throw new FormatException("not a key, button or axis: " + name);
    }

    // An inspector button or context menu: the method (any access, no parameter) of that component on that object.
    static void Call(string path, string member)
    {
        var parts = path.Split('/');
        var go = GameObject.Find(parts[0]);
        var t = go == null ? null : parts.Length > 1 ? go.transform.Find(string.Join("/", parts.Skip(1))) : go.transform;
        if (t == null) throw new ArgumentException("no object " + path);
        int dot = member.LastIndexOf('.');
        var comp = t.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == member.Substring(0, dot))
            ?? throw new ArgumentException("no " + member.Substring(0, dot) + " on " + path);
        var method = comp.GetType().GetMethod(member.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Static
            | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
            ?? throw new ArgumentException("no method " + member);
        Engine.EditorCall(() =>
        {
            try { method.Invoke(method.IsStatic ? null : comp, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine("exception in " + member + ": " + e.InnerException); }
        });
    }
}
