/*
 * Keeps two progressive jackpot tables, one per jackpot stage, each mapping a tier key to its
 * current pot. Awake seeds both with fixed values. Start then either replaces them from
 * jackpot.bin or writes that file. Either path switches on the growth in FixedUpdate, which adds
 * to every pot once a second and saves the file again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class JackPot : MonoBehaviour
{
	public static JackPot jackpot = null;

	[System.Serializable]
	public class JackPotData
	{
		public Dictionary<int, ulong> tdJackPot;
		public Dictionary<int, ulong> qbJackPot;
	}

	public static Dictionary<int, ulong> tdJackPot;
	public static Dictionary<int, ulong> qbJackPot;

	private bool isUpdate = false;
	private float updateTick = 0f;
	/// <summary>
	/// Hold the starting increments for the three tier groups. FixedUpdate raises them from tier to
	/// tier and resets them after each pass.
	/// </summary>
	private int updateValue1 = 5;
	private int updateValue2 = 50;
	private int updateValue3 = 500;

	void Awake()
	{
		if (!jackpot)
		{
			jackpot = this;
			DontDestroyOnLoad(this);
		}

		// Both tables are reseeded on every Awake. Each pot starts at 5000 times its key; for
		// example, key 3000 maps to 15,000,000.
		tdJackPot = new Dictionary<int, ulong>()//set triple dia jackpot
		{
			{ 1000, 5000000 },
			{ 2000, 10000000 },
			{ 3000, 15000000 },
			{ 4000, 20000000 },
			{ 5000, 25000000 },
			{ 10000, 50000000 },
			{ 20000, 100000000 },
			{ 30000, 150000000 },
			{ 40000, 200000000 },
			{ 50000, 250000000 },
			{ 100000, 500000000 },
			{ 200000, 1000000000 },
			{ 300000, 1500000000 },
			{ 400000, 2000000000 },
			{ 500000, 2500000000 }
		};

		qbJackPot = new Dictionary<int, ulong>()//set quick beat jackpot
		{
			{ 1000, 5000000 },
			{ 2000, 10000000 },
			{ 3000, 15000000 },
			{ 4000, 20000000 },
			{ 5000, 25000000 },
			{ 10000, 50000000 },
			{ 20000, 100000000 },
			{ 30000, 150000000 },
			{ 40000, 200000000 },
			{ 50000, 250000000 },
			{ 100000, 500000000 },
			{ 200000, 1000000000 },
			{ 300000, 1500000000 },
			{ 400000, 2000000000 },
			{ 500000, 2500000000 }
		};
	}

	void Start()
	{
		string path = Application.persistentDataPath + "/jackpot.bin";
		FileInfo jpfile = new FileInfo(path);
		if (jpfile.Exists)
			LoadData();
		else
			SaveData();
	}

	void FixedUpdate()
	{
		if (isUpdate)
		{
			updateTick += 0.02f;
			// At 0.02 per call, 50 calls make one growth pass. Each tier grows by its key divided
			// by 200: 1000 gains 5, 5000 gains 25, 50000 gains 250 and 500000 gains 2500.
			if (updateTick >= 1f)
			{
				for (int i = 1000; i < 6000; i += 1000)
				{
					tdJackPot[i] += (ulong)updateValue1;
					qbJackPot[i] += (ulong)updateValue1;
					updateValue1 += 5;
				}
				for (int i = 10000; i < 60000; i += 10000)
				{
					tdJackPot[i] += (ulong)updateValue2;
					qbJackPot[i] += (ulong)updateValue2;
					updateValue2 += 50;
				}
				for (int i = 100000; i < 600000; i += 100000)
				{
					tdJackPot[i] += (ulong)updateValue3;
					qbJackPot[i] += (ulong)updateValue3;
					updateValue3 += 500;
				}
				updateTick = 0f;
				updateValue1 = 5;
				updateValue2 = 50;
				updateValue3 = 500;
				SaveData();
			}
		}
	}

	public static void SaveData()
	{
		string path = Application.persistentDataPath + "/jackpot.bin";
		// FileMode.Create empties an existing file first, so each save rewrites both tables in
		// full.
		FileStream stream = new FileStream(path, FileMode.Create); //파일이 없으면 create, 있으면 open
		JackPotData data = new JackPotData() { tdJackPot = tdJackPot, qbJackPot = qbJackPot };

		BinaryWriter writer = new BinaryWriter(stream);
		// The layout is an Int32 count followed by each Int32 key and UInt64 pot, td table first
		// and qb table second. ReadJackPot reads them back in the same order.
		WriteJackPot(writer, data.tdJackPot);
		WriteJackPot(writer, data.qbJackPot);
		writer.Flush();
		stream.Close();
		jackpot.isUpdate = true;
	}

	public static void LoadData()
	{
		string path = Application.persistentDataPath + "/jackpot.bin";
		FileStream stream = new FileStream(path, FileMode.Open);
		// An empty file leaves the seeded defaults in place.
		if (stream != null && stream.Length > 0)
		{
			// A file cut short throws EndOfStreamException, which is an IOException, so the
			// defaults stay.
			try
			{
				BinaryReader reader = new BinaryReader(stream);
				JackPotData data = new JackPotData() { tdJackPot = ReadJackPot(reader), qbJackPot = ReadJackPot(reader) };
				// Loaded tables are kept only when they contain every seeded key, because
				// FixedUpdate indexes those keys directly and would throw on a missing one.
				if (tdJackPot.Keys.All(data.tdJackPot.ContainsKey) && qbJackPot.Keys.All(data.qbJackPot.ContainsKey))
				{
					tdJackPot = data.tdJackPot;
					qbJackPot = data.qbJackPot;
				}
			}
			catch (IOException)
			{
			}
		}
		stream.Close();
		// Growth starts whether or not the file could be read.
		jackpot.isUpdate = true;
	}

	static void WriteJackPot(BinaryWriter writer, Dictionary<int, ulong> jackPot)
	{
		writer.Write(jackPot.Count);
		foreach (KeyValuePair<int, ulong> pair in jackPot)
		{
			writer.Write(pair.Key);
			writer.Write(pair.Value);
		}
	}

	static Dictionary<int, ulong> ReadJackPot(BinaryReader reader)
	{
		int count = reader.ReadInt32();
		Dictionary<int, ulong> jackPot = new Dictionary<int, ulong>();
		for (int i = 0; i < count; i++)
		{
			int key = reader.ReadInt32();
			// A repeated key overwrites the earlier value instead of throwing.
			jackPot[key] = reader.ReadUInt64();
		}
		return jackPot;
	}
}
