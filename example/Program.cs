// The start: the host opens the main menu and reads typed commands, one a line, until the program
// quits or the input ends.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Open();
        string line;
        while (!Application.hasQuit && (line = System.Console.ReadLine()) != null)
            Host.Run(line);
    }
}
