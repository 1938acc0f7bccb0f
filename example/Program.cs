// Starts the game as Unity's player would: the tutorial scene, or the scene the first argument
// names; a second argument seeds Random. Each input line, "SECONDS [KEY ...]", runs frames of
// 1/60 s for that long with those keys held, then prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;

Scenes.Register();
if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
Engine.Load(args.Length > 0 ? args[0] : "Tutorial");
Console.WriteLine(Scenes.Screen());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null) {
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    KeyCode[] keys = words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray();
    Scenes.Run(float.Parse(words[0], System.Globalization.CultureInfo.InvariantCulture), keys);
    Console.WriteLine(Scenes.Screen() + (Engine.quit ? " | quit" : ""));
}
