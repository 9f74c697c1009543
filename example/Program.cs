using System;
using UnityEngine;

// Starts the app as the engine does: loads the main scene, runs frames until the settings window
// opens, then runs the terminal's commands, one frame after each, until the input ends or the app
// quits.
bool quit = false;
Application.quitting += () => quit = true;
Scene.Load();
Player.RunFor(0.1);
Console.WriteLine(Terminal.COMMANDS);
Terminal.Show();
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    try
    {
        Terminal.Execute(line);
    }
    catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
    {
        Console.WriteLine(Terminal.COMMANDS);
    }
    Terminal.Show();
}
