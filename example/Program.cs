// The start: registers the build list, loads the first scene (build index 0, or the scene named by the
// argument), runs the input script read on standard input, and prints the text screen at the end.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        if (args.Length == 0) Engine.Start(0);
        else if (int.TryParse(args[0], out int index)) Engine.Start(index);
        else Engine.Start(args[0]);
        Script.Run(Console.In);
        Engine.Print(Engine.ScreenText().TrimEnd('\n'));
    }
}
