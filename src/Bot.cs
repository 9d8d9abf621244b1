/*
 * Keeps statistics for 35 computer-controlled players as parallel static arrays, where index i in
 * every array belongs to the entry at index i of name. SaveData wraps the array references in a
 * serializable BotData and writes it with BinaryFormatter to bot.bin under the persistent data
 * path. LoadData reads that file back through a binder that accepts only BotData, then swaps the
 * static arrays for the loaded ones. SaveData must have run at least once before LoadData, because
 * LoadData opens the file with FileMode.Open, which throws when the file does not exist.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

public class Bot
{
    /// <summary>
    /// Serializable wrapper that carries all the per-bot arrays as one object, so a single
    /// Serialize call writes them together.
    /// </summary>
    [Serializable]
    public class BotData
    {
        public string[] name;

        public ulong[] coin;
        public int[] level;
        public int[] exp;
        public int[] expNext;

        public int[] vipLevel;
        public int[] vipPoint;
        public int[] vipNextPoint;

        public int[] guestProfile;

        public ulong[] totalWin;
        public ulong[] biggestWin;

        public int[] totalSpin;
        public int[] spinWon;

        public int[] sendLike;
        public int[] receiveLike;

        public ulong[] likeBonus;
        public int[] playTime;
    }

    /// <summary>
    /// Rejects any type name in the stream other than BotData's full name by throwing a
    /// SerializationException, which aborts LoadData.
    /// </summary>
    sealed class BotDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(BotData).FullName)
            {
                return typeof(BotData);
            }

            throw new SerializationException("Unexpected type in bot data: " + typeName);
        }
    }

    public static readonly string[] name =
    { "Emma", "Olivia", "Ava", "Sophia", "Isabella", "Mia", "Emily", "Amelia", "Sofia", "Chloe", "Camila", "Grace",
    "Lily", "Claire", "Eli", "Anna", "Sarah", "Bella", "Elena", "Kate", "Jaden", "Bryan", "Parker", "Roman", "Colton",
    "Nicholas", "Luis", "Marcus", "Joel", "John", "Milo", "Anthony", "Edward", "Ivan", "James"
    };

    /// <summary>
    /// Every array has 35 slots, one per entry of name; replacement arrays need the same length to
    /// keep the indices aligned.
    /// </summary>
    public static ulong[] coin = new ulong[35];
    public static int[] level = new int[35];
    public static int[] exp = new int[35];
    public static int[] expNext = new int[35];

    public static int[] vipLevel = new int[35];
    public static int[] vipPoint = new int[35];
    public static int[] vipNextPoint = new int[35];

    public static int[] guestProfile = new int[35];

    public static ulong[] totalWin = new ulong[35];
    public static ulong[] biggestWin = new ulong[35];

    public static int[] totalSpin = new int[35];
    public static int[] spinWon = new int[35];

    public static int[] sendLike = new int[35];
    public static int[] receiveLike = new int[35];

    public static ulong[] likeBonus = new ulong[35];
    public static int[] playTime = new int[35];

    public static void SaveData()
    {
        string path = Application.persistentDataPath + "/bot.bin";
        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create replaces any existing bot.bin, so each save writes the complete set.
        FileStream stream = new FileStream(path, FileMode.Create);

        BotData data = new BotData()
        {
            coin = coin,
            level = level,
            exp = exp,
            expNext = expNext,
            vipLevel = vipLevel,
            vipPoint = vipPoint,
            vipNextPoint = vipNextPoint,
            guestProfile = guestProfile,
            totalWin = totalWin,
            biggestWin = biggestWin,
            totalSpin = totalSpin,
            spinWon = spinWon,
            sendLike = sendLike,
            receiveLike = receiveLike,
            likeBonus = likeBonus,
            playTime = playTime,
        };

        // The wrapper holds the same array objects as the static fields, so the file captures
        // their contents at this moment.
        formatter.Serialize(stream, data);
        stream.Close();
    }

    public static void LoadData()
    {
        string path = Application.persistentDataPath + "/bot.bin";
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new BotDataBinder();
        using FileStream stream = new FileStream(path, FileMode.Open);

        if (stream != null)
        {
            // An empty file is skipped, and the current arrays stay in place.
            if (stream.Length > 0)
            {
                BotData data = formatter.Deserialize(stream) as BotData;

                // The loaded arrays replace the static ones outright, so their lengths come from
                // the file, not from the 35 declared above.
                coin = data.coin;
                level = data.level;
                exp = data.exp;
                expNext = data.expNext;

                vipLevel = data.vipLevel;
                vipPoint = data.vipPoint;
                vipNextPoint = data.vipNextPoint;

                guestProfile = data.guestProfile;

                totalWin = data.totalWin;
                biggestWin = data.biggestWin;

                totalSpin = data.totalSpin;
                spinWon = data.spinWon;

                sendLike = data.sendLike;
                receiveLike = data.receiveLike;

                likeBonus = data.likeBonus;
                playTime = data.playTime;
            }
        }

        stream.Close();
    }
}
