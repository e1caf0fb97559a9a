// The start: does Unity's part (builds the scene, runs the player loop) and reads typed commands.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
            int seed = 1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            }
            var game = new Game(data, seed, Console.Out);
            Console.Out.Write(game.Show());
            string line;
            while (!game.quit && (line = Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) Console.Out.Write(game.Do(line));
            }
            if (!game.quit) game.Do("quit");
            return 0;
        }
    }
}
