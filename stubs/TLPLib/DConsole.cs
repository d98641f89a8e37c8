// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Components.DebugConsole): the debug console; commands registered by name, run by name from the host.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Data.typeclasses;

namespace com.tinylabproductions.TLPLib.Components.DebugConsole {
  public class DConsole {
    public static readonly DConsole instance = new DConsole();
    // A command with an argument runs for input "name argument".
    public class Command {
      public readonly string group, name;
      public readonly bool takesArgument;
      public readonly Fn<string, string> run;
      public Command(string group, string name, bool takesArgument, Fn<string, string> run) {
        this.group = group; this.name = name; this.takesArgument = takesArgument; this.run = run;
      }
    }
    public readonly List<Command> commands = new List<Command>();

    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(this, group);

    public string run(string input) => run(commands, input);

    // Runs the latest command of that name ("group/name" works too); without one, lists the commands.
    internal static string run(List<Command> commands, string input) {
      foreach (var c in Enumerable.Reverse(commands))
        if (!c.takesArgument && (c.name == input || $"{c.group}/{c.name}" == input)) return c.run("");
      foreach (var c in Enumerable.Reverse(commands))
        if (c.takesArgument && input.StartsWith(c.name + " ")) return c.run(input.Substring(c.name.Length + 1).Trim());
      return $"unknown command '{input}', commands: {string.Join(", ", commands.Select(a => a.takesArgument ? a.name + " N" : a.name).Distinct())}";
    }
  }

  public class DConsoleRegistrar {
    readonly DConsole console;
    public readonly string group;
    readonly List<DConsole.Command> own = new List<DConsole.Command>();
    public DConsoleRegistrar(DConsole console, string group) { this.console = console; this.group = group; }

    public string run(string input) => DConsole.run(own, input);

    void add(string name, Fn<string> run) => add(name, false, _ => run());
    void add(string name, bool takesArgument, Fn<string, string> run) {
      var c = new DConsole.Command(group, name, takesArgument, run);
      own.Add(c);
      console.commands.Add(c);
    }

    public void register(string name, Action act) => add(name, () => { act(); return "done"; });
    public void register<A>(string name, Fn<A> fn) => add(name, () => $"{fn()}");

    public void registerToggle(string name, Ref<bool> r) => add(name, () => $"{name} = {r.value = !r.value}");

    // "name" shows the value, "name +1" and "name -1" step it, "name = V" sets a quick value or any integer.
    public void registerNumeric<A>(string name, Ref<A> r, Numeric<A> num, ImmutableList<A> quickSetValues) {
      string show() => $"{name} = {r.value}";
      string set(A a) { r.value = a; return show(); }
      add(name, show);
      add($"{name} +1", () => set(num.add(r.value, num.fromInt(1))));
      add($"{name} -1", () => set(num.subtract(r.value, num.fromInt(1))));
      foreach (var v in quickSetValues) add($"{name} = {v}", () => set(v));
      add($"{name} =", true, arg => int.TryParse(arg, out var i) ? set(num.fromInt(i)) : $"not a number: '{arg}'");
    }
  }
}
