/*
 * Drives the game from text commands: Main boots a Game, prints its screen, then, for each
 * non-blank line of standard input, echoes the line, hands it to Run, which splits it on spaces
 * and calls the matching Game method, and prints the screen again.
 */
using System;
using System.Globalization;

namespace Host
{
    /// <summary>
    /// The start: plays Unity's part. Boots the game, then reads the player's touches from standard
    /// input, one per line, and prints the screen after each.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = Game.Boot();
            // Application.Quit (the exit dialog's OK) ends the app, as on a phone.
            var quit = false;
            // The flag is checked after each command, so no screen is printed once the app has
            // asked to quit, and the loop goes straight to game.Quit.
            UnityEngine.Application.quitting += () => quit = true;
            Console.WriteLine(game.Screen());
            string line;
            // ReadLine gives null at the end of input, which ends the loop as "quit" does.
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                // The echo puts each command ahead of its output, so the transcript reads as
                // command, then result.
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }

                // A command that cannot be done, such as a view that is not open, is printed with
                // "! " and the screen is still printed after it.
                try
                {
                    Run(game, line);
                }
                catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
                {
                    Console.WriteLine("! " + e.Message);
                }

                if (quit)
                {
                    break;
                }

                Console.WriteLine(game.Screen());
            }

            // Runs however the loop ended: "quit", end of input or the quitting flag.
            game.Quit();
            return 0;
        }

        private static void Run(Game game, string line)
        {
            // Runs of spaces give no empty parts, so "drag Bag.cells 0  Chest.cells 3" still
            // splits into five parts.
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "tap":
                    game.Tap(parts[1]);
                    break;
                case "click":
                    game.Click(parts[1]);
                    break;
                case "wait":
                    // The invariant culture makes "0.5" parse the same on any system locale.
                    game.Wait(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    break;
                case "hold":
                    game.Hold(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
                    break;
                case "drag":
                    game.Drag(parts[1], int.Parse(parts[2]), parts[3], int.Parse(parts[4]));
                    break;
                case "stick":
                    game.Stick(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture),
                        float.Parse(parts[3], CultureInfo.InvariantCulture), float.Parse(parts[4], CultureInfo.InvariantCulture));
                    break;
                // back, pause and resume take no arguments, so any extra parts are ignored.
                case "back":
                    game.Back();
                    break;
                case "pause":
                    game.Pause(true);
                    break;
                case "resume":
                    game.Pause(false);
                    break;
                default:
                    // The ArgumentException is caught in Main, so an unknown command only prints a
                    // message.
                    throw new ArgumentException("unknown touch: " + parts[0]);
            }
        }
    }
}
