// Plays the Unity player's part: starts the level, then runs the commands read from standard input, one a line.
using System;

Level.Start(args);
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    try
    {
        Level.Command(line);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
UnityEngine.Engine.Quit();
