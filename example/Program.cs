using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Does the engine's part in the console: builds the scene, runs the first frame, then one frame for
/// each line typed, its words the keys pressed in it; after each frame, the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene scene = GameScene.Build();
        EngineHost.RunFrame();
        Console.Write(scene.Screen());

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            List<KeyCode> keys = new List<KeyCode>();
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
                {
                    keys.Add(key);
                }
                else
                {
                    Console.Error.WriteLine("No such key: " + word);
                }
            }
            EngineHost.RunFrame(keys.ToArray());
            Console.Write(scene.Screen());
        }
    }
}
