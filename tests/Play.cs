using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the start does and plays it through its commands.
static class Play
{
    public static readonly int[][] Small = Grid(new[] { 1, 2, 3, 4, 5 }, new[] { 0, 0, 0, 6, 7 }, new[] { 2, 3, 4, 5, 6 });
    public static readonly int[][] Loss = Grid(new[] { 1, 2, 3, 4, 5 }, new[] { 6, 7, 8, 1, 2 }, new[] { 3, 4, 5, 6, 7 });
    public static readonly int[][] Scatter = Grid(new[] { 9, 2, 3, 4, 9 }, new[] { 6, 7, 8, 1, 2 }, new[] { 3, 4, 9, 6, 7 });

    static Dictionary<FieldInfo, object> launch;

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is IList || value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
        return value;
    }

    // A new launch: the engine and the game's statics as a new process has them.
    public static string Boot(string saveDir = null)
    {
        Engine.Reset();
        FieldInfo[] fields = new[] { typeof(User), typeof(Bot), typeof(GM), typeof(Mission), typeof(GameMath), typeof(JackPot) }
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral).ToArray();
        if (launch == null) launch = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
        foreach (FieldInfo f in fields) f.SetValue(null, Copy(launch[f]));
        Application.persistentDataPath = saveDir ?? Path.Combine(Path.GetTempPath(), "slots-test-" + Guid.NewGuid());
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        SceneManager.LoadScene((int)SceneID.START);
        Engine.Run(2f);
        return Application.persistentDataPath;
    }

    public static string Do(string command)
    {
        return Program.Command(command);
    }

    // Boots and enters a stage from the lobby with these coins.
    public static Stage Enter(string stage, ulong coin = 10000000, int room = 1)
    {
        Boot();
        User.coin = coin;
        Do("click Lobby.Btn_Room" + room + " " + stage);
        Do("wait 0.2");
        return GM.stage;
    }

    // A math table of the stage as just these outcomes, each three rows of five symbols.
    public static void Table(GameMath.MathType type, params int[][][] outcomes)
    {
        List<int> ids = type == GameMath.MathType.NormalMath ? GameMath.normalId : GameMath.freeId;
        List<int[]> data = type == GameMath.MathType.NormalMath ? GameMath.normalData : GameMath.freeData;
        ids.Clear();
        data.Clear();
        GameMath.id = 0;
        for (int i = 0; i < outcomes.Length; i++)
        {
            ids.Add(i + 1);
            foreach (int[] row in outcomes[i]) data.Add(new[] { i + 1 }.Concat(row).ToArray());
        }
    }

    public static int[][] Grid(int[] top, int[] middle, int[] bottom)
    {
        return new[] { top, middle, bottom };
    }

    public static int[,] Cells(int[][] grid)
    {
        int[,] cells = new int[3, 5];
        for (int r = 0; r < 3; r++)
        {
            for (int c = 0; c < 5; c++) cells[r, c] = grid[r][c];
        }
        return cells;
    }

    // A spin by the space bar, played until the reels stand.
    public static void Spin()
    {
        Do("key Space");
        Do("wait 2.5");
    }

    public static bool Logged(string line)
    {
        return Engine.log.Contains(line);
    }
}
