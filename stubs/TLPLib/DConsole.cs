// Stand-in for the studio's library (com.tinylabproductions.TLPLib.Components.DebugConsole): the debug console; commands registered by name, run by name from the host.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Data.typeclasses;

namespace com.tinylabproductions.TLPLib.Components.DebugConsole {
  public class DConsole {
    public static readonly DConsole instance = new DConsole();
    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(group);
  }

  public class DConsoleRegistrar {
    readonly string group;
    readonly Dictionary<string, Fn<string>> commands = new Dictionary<string, Fn<string>>();
    public DConsoleRegistrar(string group) { this.group = group; }

    public string run(string input) =>
      commands.TryGetValue(input, out var c) ? c() : $"unknown {group} command '{input}', commands: {string.Join(", ", commands.Keys)}";

    public void register(string name, Action act) => commands[name] = () => { act(); return "done"; };
    public void register<A>(string name, Fn<A> fn) => commands[name] = () => $"{fn()}";

    public void registerToggle(string name, Ref<bool> r) => commands[name] = () => $"{name} = {r.value = !r.value}";

    // "name" shows the value, "name +1" and "name -1" step it, "name = V" sets a quick value.
    public void registerNumeric<A>(string name, Ref<A> r, Numeric<A> num, ImmutableList<A> quickSetValues) {
      string set(A a) { r.value = a; return $"{name} = {r.value}"; }
      commands[name] = () => $"{name} = {r.value}";
      commands[$"{name} +1"] = () => set(num.add(r.value, num.fromInt(1)));
      commands[$"{name} -1"] = () => set(num.subtract(r.value, num.fromInt(1)));
      foreach (var v in quickSetValues) commands[$"{name} = {v}"] = () => set(v);
    }
  }
}
