// The start: plays the engine's part. Loads the Menu scene (or the one named), then runs a player's
// typed commands from standard input until its end, printing what the game logs.
using System;
using StandIn;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Engine.Output = Console.WriteLine;
            Game.Boot(args.Length > 0 ? args[0] : "Menu");
            // The first frame is shown before the player can act.
            Engine.Frame();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    var output = Commands.Run(line);
                    if (output != null) Console.WriteLine(output);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"! {e.Message}");
                }
            }
            return 0;
        }
    }

    public static class Game
    {
        /// <summary>A fresh engine with both scenes registered, then the named scene loaded.</summary>
        public static void Boot(string scene)
        {
            Engine.Reset();
            Engine.RegisterScene("Menu", Scenes.Menu);
            Engine.RegisterScene("Game_Rose", Scenes.GameRose);
            Engine.LoadScene(scene);
        }
    }
}
