/*
 * Keeps the player's profile, progress and mission state in static fields and saves or loads it
 * with BinaryFormatter as one UserData object in user.bin under Application.persistentDataPath.
 * SaveData copies the statics into a UserData and overwrites the file. LoadData reads it back
 * through UserDataBinder, which rejects any type outside a fixed allow list, and copies every
 * field back. GetExp, GetBonus and GetVipLevelUp hold the level and VIP tables, and BotSystem uses
 * the first two for bots as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class User
{
    /// <summary>
    /// Snapshot of the static fields; any field added here must also be copied in SaveData and
    /// LoadData. guestProfile has no field here, so it is not saved.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public string name;
        public ulong coin;
        public int level;
        public int exp;
        public int expNext;
        public int vipLevel;
        public int vipPoint;
        public int vipNextPoint;
        public int dayCount;
        public ulong totalWin;
        public ulong biggestWin;
        public int totalSpin;
        public int spinWon;
        public int sendLike;
        public int receiveLike;
        public ulong likeBonus;
        public int playTime;
        public DateTime dailyBonusDate;
        public DateTime timeBonusDate;
        public DateTime wheelBonusDate;
        public DateTime lastPlayDate;
        public bool isUserNewbie;
        public Dictionary<string, int> missionQuest;
        public Dictionary<string, int> missionPlay;
        public Dictionary<string, int> missionReward;
        public List<string> missionComplete;
    }

    /// <summary>
    /// Limits which types deserialization may create. BindToType throws SerializationException for
    /// any type it can't resolve or that IsAllowed rejects, and that exception ends LoadData.
    /// </summary>
    sealed class UserDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Accepts arrays of accepted types, UserData itself, and core-library types that are
        /// primitive, string, DateTime or in System.Collections.Generic, with generic arguments
        /// checked the same way. Example: Dictionary&lt;string, int&gt; passes because string and
        /// int pass.
        /// </summary>
        static bool IsAllowed(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowed(type.GetElementType());
            }
            if (type == typeof(UserData))
            {
                return true;
            }
            // Any type outside the assembly that defines object is refused before the remaining
            // checks.
            if (type.Assembly != typeof(object).Assembly)
            {
                return false;
            }
            if (type.IsGenericType)
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!IsAllowed(arg))
                    {
                        return false;
                    }
                }
            }
            return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type.Namespace == "System.Collections.Generic";
        }
    }

    /// <summary>
    /// Defaults for a new player, kept until LoadData replaces them.
    /// </summary>
    public static string name = "Player";
    public static ulong coin = 0;
    public static int level = 1;
    public static int exp = 0;
    public static int expNext = 100;
    public static int vipLevel = 1;
    public static int vipPoint = 0;
    public static int vipNextPoint = 1000;
    public static int dayCount = 1;
    public static int guestProfile = 0;
    public static ulong totalWin = 0;
    public static ulong biggestWin = 0;
    public static int totalSpin = 0;
    public static int spinWon = 0;
    public static int sendLike = 0;
    public static int receiveLike = 0;
    public static ulong likeBonus = 0;
    public static int playTime = 0;
    public static DateTime dailyBonusDate = DateTime.Now;
    public static DateTime timeBonusDate = DateTime.Now;
    public static DateTime wheelBonusDate = DateTime.Now;
    public static DateTime lastPlayDate = DateTime.Now;
    public static bool isUserNewbie = true;
    public static Dictionary<string, int> missionQuest = new Dictionary<string, int>();
    public static Dictionary<string, int> missionPlay = new Dictionary<string, int>();
    public static Dictionary<string, int> missionReward = new Dictionary<string, int>();
    public static List<string> missionComplete = new List<string>();

    /// <summary>
    /// Factor for every GetExp result.
    /// </summary>
    private static readonly int baseExp = 25;
    /// <summary>
    /// Factor for GetBonus up to level 200.
    /// </summary>
    private static readonly int baseBonus = 2500;

    /// <summary>
    /// FileMode.Create overwrites any earlier save. The snapshot holds the same mission collections
    /// as the statics, so their current contents are written.
    /// </summary>
    public static void SaveData()
    {
        string path = Application.persistentDataPath + "/user.bin";
        BinaryFormatter f = new BinaryFormatter();
        FileStream data = new FileStream(path, FileMode.Create);

        UserData userData = new UserData()
        {
            name = name,
            coin = coin,
            level = level,
            exp = exp,
            expNext = expNext,
            vipLevel = vipLevel,
            vipPoint = vipPoint,
            vipNextPoint = vipNextPoint,
            dayCount = dayCount,
            totalWin = totalWin,
            biggestWin = biggestWin,
            totalSpin = totalSpin,
            spinWon = spinWon,
            sendLike = sendLike,
            receiveLike = receiveLike,
            likeBonus = likeBonus,
            playTime = playTime,
            dailyBonusDate = dailyBonusDate,
            timeBonusDate = timeBonusDate,
            wheelBonusDate = wheelBonusDate,
            lastPlayDate = lastPlayDate,
            isUserNewbie = isUserNewbie,
            missionQuest = missionQuest,
            missionPlay = missionPlay,
            missionReward = missionReward,
            missionComplete = missionComplete,
        };

        f.Serialize(data, userData);
        data.Close();
    }

    /// <summary>
    /// FileMode.Open requires the file to exist, and an empty file leaves every field unchanged. A
    /// successful load replaces the mission collections with the deserialized ones.
    /// </summary>
    public static void LoadData()
    {
        string path = Application.persistentDataPath + "/user.bin";
        BinaryFormatter f = new BinaryFormatter();
        // With this binder, deserialization fails on any type IsAllowed rejects.
        f.Binder = new UserDataBinder();
        using FileStream data = new FileStream(path, FileMode.Open);

        if (data != null && data.Length > 0)
        {
            UserData userData = (UserData)f.Deserialize(data);

            name = userData.name;
            coin = userData.coin;
            level = userData.level;
            exp = userData.exp;
            expNext = userData.expNext;
            vipLevel = userData.vipLevel;
            vipPoint = userData.vipPoint;
            vipNextPoint = userData.vipNextPoint;
            dayCount = userData.dayCount;
            totalWin = userData.totalWin;
            biggestWin = userData.biggestWin;
            totalSpin = userData.totalSpin;
            spinWon = userData.spinWon;
            sendLike = userData.sendLike;
            receiveLike = userData.receiveLike;
            likeBonus = userData.likeBonus;
            playTime = userData.playTime;
            dailyBonusDate = userData.dailyBonusDate;
            timeBonusDate = userData.timeBonusDate;
            wheelBonusDate = userData.wheelBonusDate;
            lastPlayDate = userData.lastPlayDate;
            isUserNewbie = userData.isUserNewbie;
            missionQuest = userData.missionQuest;
            missionPlay = userData.missionPlay;
            missionReward = userData.missionReward;
            missionComplete = userData.missionComplete;
        }

        data.Close();
    }

    /// <summary>
    /// Experience needed for level lv. Up to 200 it grows linearly as 25 × (2lv + 1), for example
    /// 75 at level 1 and 10,025 at 200. Above 200 it is flat per band of 100 levels, from 12,500
    /// for 201–300 up to 400,000 for 1901 and beyond.
    /// </summary>
    public static int GetExp(int lv)
    {
        if (lv <= 200)
        {
            return baseExp * ((lv * 2) + 1);
        }
        else if (lv > 200 && lv <= 300)
        {
            return baseExp * 500;
        }
        else if (lv > 300 && lv <= 400)
        {
            return baseExp * 750;
        }
        else if (lv > 400 && lv <= 500)
        {
            return baseExp * 1000;
        }
        else if (lv > 500 && lv <= 600)
        {
            return baseExp * 1500;
        }
        else if (lv > 600 && lv <= 700)
        {
            return baseExp * 2000;
        }
        else if (lv > 700 && lv <= 800)
        {
            return baseExp * 2500;
        }
        else if (lv > 800 && lv <= 900)
        {
            return baseExp * 3000;
        }
        else if (lv > 900 && lv <= 1000)
        {
            return baseExp * 3500;
        }
        else if (lv > 1000 && lv <= 1100)
        {
            return baseExp * 4500;
        }
        else if (lv > 1100 && lv <= 1200)
        {
            return baseExp * 5500;
        }
        else if (lv > 1200 && lv <= 1300)
        {
            return baseExp * 6500;
        }
        else if (lv > 1300 && lv <= 1400)
        {
            return baseExp * 7500;
        }
        else if (lv > 1400 && lv <= 1500)
        {
            return baseExp * 8500;
        }
        else if (lv > 1500 && lv <= 1600)
        {
            return baseExp * 10000;
        }
        else if (lv > 1600 && lv <= 1700)
        {
            return baseExp * 11500;
        }
        else if (lv > 1700 && lv <= 1800)
        {
            return baseExp * 13000;
        }
        else if (lv > 1800 && lv <= 1900)
        {
            return baseExp * 14500;
        }
        else if (lv > 1900 && lv <= 2000)
        {
            return baseExp * 16000;
        }
        else
        {
            return baseExp * 16000;
        }
    }

    /// <summary>
    /// Level-up bonus: 2500 × lv up to level 200 (500,000 at 200). After that it is 550,000 for
    /// 201–300, rising by 50,000 per band to 900,000 for 901–1000, and 1,000,000 above 1000.
    /// </summary>
    public static int GetBonus(int lv)
    {
        if (lv <= 200)
        {
            return baseBonus * lv;
        }
        else if (lv > 200 && lv <= 300)
        {
            return 550000;
        }
        else if (lv > 300 && lv <= 400)
        {
            return 600000;
        }
        else if (lv > 400 && lv <= 500)
        {
            return 650000;
        }
        else if (lv > 500 && lv <= 600)
        {
            return 700000;
        }
        else if (lv > 600 && lv <= 700)
        {
            return 750000;
        }
        else if (lv > 700 && lv <= 800)
        {
            return 800000;
        }
        else if (lv > 800 && lv <= 900)
        {
            return 850000;
        }
        else if (lv > 900 && lv <= 1000)
        {
            return 900000;
        }
        else
        {
            return 1000000;
        }
    }

    /// <summary>
    /// Adds point to vipPoint and raises vipLevel by at most one step, returning true if it did.
    /// Thresholds are 1000, 20,000, 100,000 and 500,000 for levels 1–4; level 5 never rises.
    /// Example: level 1 with 900 points plus 200 reaches 1100, becomes level 2 with vipNextPoint
    /// 20,000, and returns true.
    /// </summary>
    public static bool GetVipLevelUp(int point)
    {
        vipPoint += point;
        if (vipPoint >= 1000 && vipLevel == 1)
        {
            vipLevel++;
            vipNextPoint = 20000;
            return true;
        }
        else if (vipPoint >= 20000 && vipLevel == 2)
        {
            vipLevel++;
            vipNextPoint = 100000;
            return true;
        }
        else if (vipPoint >= 100000 && vipLevel == 3)
        {
            vipLevel++;
            vipNextPoint = 500000;
            return true;
        }
        else if (vipPoint >= 500000 && vipLevel == 4)
        {
            vipLevel++;
            vipNextPoint = 1000000;
            return true;
        }

        return false;
    }
}
