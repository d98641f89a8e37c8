// The host's part: builds the game scene in code, runs the frame loop and delivers input read from
// standard input (or a file named on the command line, else example/demo.txt), one command a line, printing what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example {
  /// <summary>
  /// commands and shows are static registries that build fills and every part adds to; run
  /// dispatches into commands, and the "show" command calls each entry of shows.
  /// </summary>
  public static class Program {
    /// <summary>
    /// Keyed by a line's first word; a part can add its own, as PlayPart does with "spine", and
    /// adding an existing key replaces its action.
    /// </summary>
    public static readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>();
    public static readonly List<Action> shows = new List<Action>();

    // Sets a serialized field, private ones too, as the engine's scene loader does.
    public static T set<T>(this T target, string field, object value) {
      var type = target.GetType();
      FieldInfo info = null;
      while (info == null && type != null) {
        info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        type = type.BaseType;
      }
      (info ?? throw new ArgumentException($"{target.GetType().Name} has no field '{field}'")).SetValue(target, value);
      return target;
    }

    public static GameObject obj(string name) =>
      Host.find(name) ?? throw new ArgumentException($"no object named '{name}'");

    public static void build() {
      // Clearing first lets build run again without leftover commands or shows.
      Host.reset();
      commands.Clear();
      shows.Clear();
      commands["frames"] = a => Host.step(int.Parse(a[0]));
      commands["click"] = a => Host.click(obj(a[0]));
      commands["down"] = a => Host.down(obj(a[0]));
      commands["up"] = a => Host.up(obj(a[0]));
      commands["trigger"] = a => Host.trigger(obj(a[0]), obj(a[1]));
      // The contact normal is used only when both numbers are given, e.g. "collide car rock 0 1";
      // otherwise it is Vector2.up.
      commands["collide"] = a => Host.collide(
        obj(a[0]), obj(a[1]),
        a.Length > 3 ? new Vector2(float.Parse(a[2]), float.Parse(a[3])) : Vector2.up
      );
      commands["uncollide"] = a => Host.collideExit(obj(a[0]), obj(a[1]));
      commands["untrigger"] = a => Host.triggerExit(obj(a[0]), obj(a[1]));
      commands["show"] = a => { foreach (var show in shows) show(); };
      // Parts are static classes in Example whose names end in "Part", run in ordinal name order,
      // so MenuPart builds before PlayPart, which reads MenuPart.main; a part without a build
      // method is skipped.
      var parts = typeof(Program).Assembly.GetTypes()
        .Where(t => t.Namespace == "Example" && t.Name.EndsWith("Part") && t.IsAbstract && t.IsSealed)
        .OrderBy(t => t.Name, StringComparer.Ordinal);
      foreach (var part in parts) part.GetMethod("build")?.Invoke(null, null);
    }

    public static void run(string line) {
      line = line.Trim();
      if (line.Length == 0) return;
      // Lines starting with "#" are echoed as they are and not run.
      if (line.StartsWith("#")) { Console.WriteLine(line); return; }
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      Console.WriteLine("> " + line);
      // The first word picks the command and the rest become its arguments.
      if (commands.TryGetValue(words[0], out var command)) command(words.Skip(1).ToArray());
      else Console.WriteLine($"unknown command '{words[0]}'");
    }

    public static void Main(string[] args) {
      // Piped standard input is read only when no argument is given and it has data; otherwise the
      // named file or demo.txt beside the program is read. Reading stops at end of input or a
      // "quit" line.
      var input = args.Length == 0 && Console.IsInputRedirected && Console.In.Peek() >= 0
        ? Console.In
        : new StreamReader(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "demo.txt"));
      build();
      string line;
      while ((line = input.ReadLine()) != null && line.Trim() != "quit") run(line);
    }
  }
}
