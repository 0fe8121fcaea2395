using System;
using UnityEngine;

/// <summary>
/// Builds the scene, then runs a command from each line of standard input and prints the status line after
/// it, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = new Scene();
        Console.WriteLine(scene.Status());
        string command;
        while (!Application.quitRequested && (command = Console.ReadLine()) != null)
        {
            if (command.Trim().Length == 0)
                continue;
            try
            {
                Console.WriteLine(scene.Run(command));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        if (Application.quitRequested)
            Console.WriteLine("Application.Quit: the game ends");
    }
}
