using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as a new run of the player: every static value back to its start and a data
/// folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    readonly TextWriter _console = Console.Out;
    protected readonly StringWriter Output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Restart();
        Console.SetOut(Output);
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        if (Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
    }

    // Every static field of the game with its value at the start, and the items of the collections it held.
    static List<(FieldInfo Field, object Value, object[] Items)> _start;

    /// <summary>
    /// Forgets everything that lives in memory only, as quitting the player does; saved files stay.
    /// </summary>
    protected static void Restart()
    {
        if (_start == null)
        {
            var types = new[] { typeof(Engine), typeof(App), typeof(Program) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
            types.ForEach(t => RuntimeHelpers.RunClassConstructor(t.TypeHandle));
            _start = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null), (f.GetValue(null) as IEnumerable)?.Cast<object>().ToArray())).ToList();
        }
        foreach (var (field, value, items) in _start)
        {
            if (!field.IsInitOnly)
                field.SetValue(null, value);
            if (value is IDictionary dictionary)
            {
                dictionary.Clear();
                foreach (DictionaryEntry entry in items)
                    dictionary[entry.Key] = entry.Value;
            }
            else if (value is IList list && !list.IsFixedSize)
            {
                list.Clear();
                foreach (var item in items)
                    list.Add(item);
            }
        }
        Program.Register();
        UnityEngine.Random.InitState(1);
    }

    protected static void Open(string scene, int difficulty = 0, int level = 0)
    {
        App.CurrentDifficulty = difficulty;
        App.CurrentGameLevel = level;
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>
    /// Player commands, one a line.
    /// </summary>
    protected static void Run(string commands)
    {
        foreach (var line in commands.Split('\n'))
            Program.Command(line);
    }

    protected static T Find<T>(string name = null) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => name == null || c.name == name);
    }

    protected static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }

    protected static void Save(PlayerData data)
    {
        data.CheckProperties();
        App.SavePlayerData(data);
    }

    /// <summary>
    /// Steps frames until the condition holds, failing after the given seconds of game time.
    /// </summary>
    protected static void WaitFor(Func<bool> condition, float seconds = 30)
    {
        for (var frames = 0; !condition(); frames++)
        {
            Assert.True(frames * Engine.FrameTime < seconds, "Waited " + seconds + " s in vain");
            Engine.Step();
        }
    }
}
