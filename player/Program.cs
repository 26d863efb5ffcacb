/*
 * Registers the scenes, loads scene 0 and passes standard input to Commands.Execute one line at a
 * time until it returns false; end of input counts as quit.
 */
using System;
using UnityEngine;

namespace MelriTro.Player
{
    public static class Program
    {
        public static void Main()
        {
            Scenes.Register();
            EngineHost.LoadScene(0);
            string line;
            do
            {
                line = Console.ReadLine();
                // 从文件重放时回显命令
                if (line != null && Console.IsInputRedirected) Console.WriteLine("> " + line);
            }
            while (Commands.Execute(line ?? "quit", Console.Out));
        }
    }
}
