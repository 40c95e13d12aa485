// The start: plays the Unity player's part. It builds the scene, prints the screen, then takes one
// typed command a line from standard input until the Exit button or the end of the input.
using System;

namespace BuffaloPlayer
{
    public static class Program
    {
        public static void Main()
        {
            var scene = new Scene();
            Console.Write(scene.Show());
            string command;
            while ((command = Console.ReadLine()) != null && scene.Execute(command, Console.Out))
            {
            }
        }
    }
}
