/*
 * Loads per-scene reel tables from comma-separated text resources into static lists and answers
 * lookups into them. Download is a coroutine that clears every list, then parses each table file
 * in turn. For each table it records one id per run of rows sharing the same id column and stores
 * each row as a six-int array. GetRandMathId picks a number from 1 to the count of ids recorded
 * for a table type. GetMathData reads one cell for such a number, caching the rows of the last
 * requested id and type in the shared data list, and it reads only what Download has stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class GameMath
{
    /// <summary>
    /// Member names double as resource file names in the two lists below, and, through ToString, as
    /// the cache key string in GetMathData.
    /// </summary>
    public enum MathType
    {
        NormalMath,
        FreeSpinMath,
        LuckyTimeMath,
        JackPotMath
    }

    public GameMath() { }


    /// <summary>
    /// id and type name the table whose rows currently sit in data; they start as 0 and empty, so
    /// the first GetMathData call always builds data, since no enum name is empty.
    /// </summary>
    public static int id = 0;
    static string type = string.Empty;
    static List<int[]> data = new List<int[]>();

    public static bool useNormalMath = true;
    public static bool useFreeSpinMath = false;
    public static bool useLuckyTimeMath = false;
    public static bool useJackPotMath = false;


    public static string[] listWithOutJackPot = { "NormalMath", "FreeSpinMath", "LuckyTimeMath" };
    public static string[] listWithJackPot = { "NormalMath", "FreeSpinMath", "LuckyTimeMath", "JackPotMath" };

    /// <summary>
    /// Each id list gains one entry per run of consecutive rows with the same id, so a value that
    /// reappears after a different one is counted again; only its Count is read here.
    /// </summary>
    public static List<int> normalId = new List<int>();
    /// <summary>
    /// Each data list holds every row of its table in file order, as arrays whose element 0 is the
    /// row's id.
    /// </summary>
    public static List<int[]> normalData = new List<int[]>();

    public static List<int> freeId = new List<int>();
    public static List<int[]> freeData = new List<int[]>();

    public static List<int> luckyId = new List<int>();
    public static List<int[]> luckyData = new List<int[]>();

    public static List<int> jackPotId = new List<int>();
    public static List<int[]> jackPotData = new List<int[]>();

    static void ClearMath()
    {
        normalId.Clear();
        normalData.Clear();

        freeId.Clear();
        freeData.Clear();

        luckyId.Clear();
        luckyData.Clear();

        jackPotId.Clear();
        jackPotData.Clear(); 
    }
    
    /// <summary>
    /// Per table it loads the text asset at "sceneNum/tableName" and parses all its lines, then
    /// calls res with the number of tables done so far (1 to 3, or 1 to 4 on a jackpot stage) and
    /// yields one frame.
    /// </summary>
    public static IEnumerator Download(int sceneNum, bool isJackPotStage, Action<int> res)
    {
        ClearMath();
        string[] list;
        if (isJackPotStage)
        {
            list = listWithJackPot;
        }
        else
        {
            list = listWithOutJackPot;
        }
        for (int i = 0; i < list.Length; i++)
        {
            string fName = list[i];
            var csv = Resources.Load(sceneNum + "/" + fName,
                        typeof(TextAsset)) as TextAsset;
            var sr = new StringReader(csv.text);
            // splitedString holds the previous line's id column and restarts empty for each table,
            // so the first line of every table always records an id.
            string splitedString = string.Empty;
            string lineString = string.Empty;
            while ((lineString = sr.ReadLine()) != null)
            {
                string[] splitedData = lineString.Split(',');

                if (splitedString != splitedData[1])
                {
                    if (list[i] == "NormalMath")
                    {
                        normalId.Add(Convert.ToInt16(splitedData[1]));
                    }
                    else if (list[i] == "FreeSpinMath")
                    {
                        freeId.Add(Convert.ToInt16(splitedData[1]));
                    }
                    else if (list[i] == "LuckyTimeMath")
                    {
                        luckyId.Add(Convert.ToInt16(splitedData[1]));
                    }
                    else if (list[i] == "JackPotMath")
                    {
                        jackPotId.Add(Convert.ToInt16(splitedData[1]));
                    }

                    splitedString = splitedData[1];
                }
                else
                {
                    splitedString = splitedData[1];
                }

                // Column 0 of the line is skipped and columns 1 onward fill the array from index
                // 0, so "a,3,10,20,30,40,50" gives {3,10,20,30,40,50}; shorter lines leave
                // trailing zeros.
                int[] datas = new int[6];
                for (int num = 1; num < splitedData.Length; num++)
                    datas.SetValue(int.Parse(splitedData[num]), num - 1);

                if (list[i] == "NormalMath")
                {
                    normalData.Add(datas);
                }
                else if (list[i] == "FreeSpinMath")
                {
                    freeData.Add(datas);
                }
                else if (list[i] == "LuckyTimeMath")
                {
                    luckyData.Add(datas);
                }
                else if(list[i] == "JackPotMath")
                {
                    jackPotData.Add(datas);
                }
            }

            sr.Close();

            res(i+1);

            yield return null;

        }
    }

    /// <summary>
    /// Returns a number from 1 to the id count inclusive, since the int overload of Random.Range
    /// excludes its maximum; with 4 ids, Range(1, 5) yields 1 to 4. The number is not looked up in
    /// the id list. Returns 0 only if type matches no case.
    /// </summary>
    public static int GetRandMathId(MathType type)
    {
        switch (type)
        {
            case MathType.NormalMath:
                return UnityEngine.Random.Range(1, normalId.Count + 1);
            case MathType.FreeSpinMath:
                return UnityEngine.Random.Range(1, freeId.Count + 1);
            case MathType.LuckyTimeMath:
                return UnityEngine.Random.Range(1, luckyId.Count + 1);
            case MathType.JackPotMath:
                return UnityEngine.Random.Range(1, jackPotId.Count + 1);
        }

        return 0;
    }

    /// <summary>
    /// idx picks a row among those sharing mathId, in file order, and reel picks a column of that
    /// row, where 0 is the id itself. With rows for id 3 starting {3,10,20,...}, GetMathData(3, 0,
    /// 2, NormalMath) returns 20. Rows are refiltered only when mathId or type differs from the
    /// previous call.
    /// </summary>
    public static int GetMathData(int mathId, int idx, int reel, MathType type)
    {
        int value = 0;
        switch (type)
        {
            case MathType.NormalMath:
                if (id != mathId || GameMath.type != MathType.NormalMath.ToString())
                {
                    MathDataCreate(mathId, MathType.NormalMath);
                    // The cache key is updated after the rebuild, so later calls with the same id
                    // and type go straight to the lookup.
                    GameMath.id = mathId;
                    GameMath.type = MathType.NormalMath.ToString();
                    value = data[idx][reel];
                }
                else
                {
                    value = data[idx][reel];
                }
                break;
            case MathType.FreeSpinMath:
                if (id != mathId || GameMath.type != MathType.FreeSpinMath.ToString())
                {
                    MathDataCreate(mathId, MathType.FreeSpinMath);
                    GameMath.id = mathId;
                    GameMath.type = MathType.FreeSpinMath.ToString();
                    value = data[idx][reel];
                }
                else
                {
                    value = data[idx][reel];
                }
                break;
            case MathType.LuckyTimeMath:
                if (id != mathId || GameMath.type != MathType.LuckyTimeMath.ToString())
                {
                    MathDataCreate(mathId, MathType.LuckyTimeMath);
                    GameMath.id = mathId;
                    GameMath.type = MathType.LuckyTimeMath.ToString();
                    value = data[idx][reel];
                }
                else
                {
                    value = data[idx][reel];
                }
                break;
            case MathType.JackPotMath:
                if (id != mathId || GameMath.type != MathType.JackPotMath.ToString())
                {
                    MathDataCreate(mathId, MathType.JackPotMath);
                    GameMath.id = mathId;
                    GameMath.type = MathType.JackPotMath.ToString();
                    value = data[idx][reel];
                }
                else
                {
                    value = data[idx][reel];
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// Replaces the contents of the shared data list with the rows of the chosen table whose first
    /// element equals mathId, keeping file order; if none match, data stays empty.
    /// </summary>
    static void MathDataCreate(int mathId, MathType type)
    {
        data.Clear();

        switch (type)
        {
            case MathType.NormalMath:
                for (int i = 0; i < normalData.Count; i++)
                {
                    if (normalData[i][0] == mathId)
                    {
                        data.Add(normalData[i]);
                    }
                }
                break;
            case MathType.FreeSpinMath:
                for (int i = 0; i < freeData.Count; i++)
                {
                    if (freeData[i][0] == mathId)
                    {
                        data.Add(freeData[i]);
                    }
                }
                break;
            case MathType.LuckyTimeMath:
                for (int i = 0; i < luckyData.Count; i++)
                {
                    if (luckyData[i][0] == mathId)
                    {
                        data.Add(luckyData[i]);
                    }
                }
                break;
            case MathType.JackPotMath:
                for (int i = 0; i < jackPotData.Count; i++)
                {
                    if (jackPotData[i][0] == mathId)
                    {
                        data.Add(jackPotData[i]);
                    }
                }
                break;
        }
        
    }
}
