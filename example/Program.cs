using System;
using UnityEngine;

/// <summary>
/// The start: registers the scene builders, opens a scene (or the networked match), then reads
/// commands from standard input until quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Main";
        bool network = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene")
                scene = args[++i];
            else if (args[i] == "--seed")
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            else if (args[i] == "--network")
                network = true;
        }

        Start(scene, network);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                bool goOn = Commands.Run(line, out string output);
                if (output.Length > 0)
                    Console.WriteLine(output);
                if (!goOn)
                    break;
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
            }
        }
        return 0;
    }

    /// <summary>
    /// What pressing play does: the scenes are registered and the first one opens.
    /// </summary>
    public static void Start(string scene, bool network = false)
    {
        Host.RegisterScene("Main", MainScene.Build);
        Host.RegisterScene("Game", GameScene.Build);
        if (network)
            NetworkMatch.Start();
        else
            Host.LoadScene(scene);
        Host.RunFrame();
    }
}
