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
            do line = Console.ReadLine();
            while (Commands.Execute(line ?? "quit", Console.Out));
        }
    }
}
