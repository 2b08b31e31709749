using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Persists pending coins, cash and a game count in a binary file under the app's data path, until
/// Collect credits them to the player.
/// </summary>
public class CurrencyTransfer : MonoBehaviour
{
    //int prefix for checking data preservation
    private int statsPrefix = 1;

    //stats hashtable storage
    private Hashtable statTable;
    public string saveFileName;

    private int gamesCounter = 0;
    private int totalCoins = 0;
    private int totalCash = 0;

    public int GamesCounter
    {
        get { return gamesCounter; }
        set { gamesCounter = value; }
    }

    public int TotalCoins
    {
        get { return totalCoins; }
        set { totalCoins = value; }
    }
    public int TotalCash
    {
        get { return totalCash; }
        set { totalCash = value; }
    }


    //called before start
    void Awake()
    {
        //persists through scenes
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        statTable = new Hashtable();
        LoadFile();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Credits both pending amounts, then zeroes them and saves both stores, so the same amounts
    /// are not credited twice.
    /// </summary>
    public void Collect()
    {

        FSSave.GetCoach().CollectCoins( totalCoins );
        FSSave.GetCoach().CollectCash( totalCash );
        totalCoins = 0;
        totalCash = 0;
        FSSave.Save();
        SaveFile();
    }

    #region file IO into hashtable with values
    /// <summary>
    /// Stores the live values as boxed ints. SaveFile's type checks write these as 4-byte ints.
    /// </summary>
    void StatValueToHash()
    {
        //create the hashtable
        statTable["TotalCoins"] = totalCoins;
        statTable["TotalCash"] = totalCash;
        statTable["GameCount"] = gamesCounter;
    }

    /// <summary>
    /// Loaded entries are raw 4-byte arrays. A key missing from the file still holds the boxed int
    /// from StatValueToHash, so the byte[] cast throws and that value resets to 0.
    /// </summary>
    void StatHashToValue()
    {
        //convert hashtable into game values
        try
        {
            totalCoins = BitConverter.ToInt32(
                (byte[])statTable["TotalCoins"], 0);
        }
        catch
        {
            totalCoins = 0;
        }

        try
        {
            totalCash = BitConverter.ToInt32((byte[])statTable["TotalCash"], 0);
        }
        catch
        {
            totalCash = 0;
        }

        try
        {
            gamesCounter = BitConverter.ToInt32((byte[])statTable["GameCount"], 0);
        }
        catch
        {
            gamesCounter = 0;
        }
    }
    #endregion

    #region Load and save Hashtable functions
    //Load the hash table from the file
    public void LoadFile()
    {
        //create a stream from file and read everything
        Stream fileStream = new FileStream(
            Application.persistentDataPath + "/" + saveFileName, FileMode.OpenOrCreate);

        // The file layout is an int32 format prefix, then pairs of a length-prefixed key string
        // and 4 value bytes.
        BinaryReader reader = new BinaryReader(fileStream);

        //put game values into the hash table
        StatValueToHash();

        // -1 marks an empty or new file, which never matches the prefix and so takes the rewrite
        // path.
        int fileStatsPrefix = -1;
        //read whole fileStream while reader is still readable
        if (fileStream.Position < fileStream.Length)
        {
            fileStatsPrefix = reader.ReadInt32();
        }

        //if prefixes are equal, things should be good, thus loading the file
        if (fileStatsPrefix == statsPrefix)
        {
            while (fileStream.Position < fileStream.Length)
            {
                String key = reader.ReadString();
                // Every value is read as exactly 4 bytes, which matches the int, float and uint
                // writes in SaveFile.
                byte[] value = reader.ReadBytes(4);
                statTable[key] = value;
            }
            fileStream.Close();
        }
        //if prefixes aren't equal, they likely updated, save format updated
        else
        {
            // On a prefix mismatch, the current in-memory values are written in the current
            // format. The method then reloads that file so the read path runs on a matching
            // prefix.
            fileStream.Close();
            SaveFile();
            LoadFile();
        }

        //take the data in the hash table from the file, set game values
        StatHashToValue();
    }

    //save the hash table to the file
    public void SaveFile()
    {
        StatValueToHash();
        //create centralized stream
        Stream fileStream = new FileStream(
            Application.persistentDataPath + "/" + saveFileName, FileMode.Create);

        //created binary writer so stats can be saved in binary format
        //other formats cannot store longs, ints, and floats correctly
        BinaryWriter writer = new BinaryWriter(fileStream);

        //indicate what current save format is in prefix
        writer.Write(statsPrefix);

        //goes through hashtable, stores all info into file
        foreach (System.Collections.DictionaryEntry entry in statTable)
        {
            writer.Write((String)entry.Key);
            // Values of any other type are skipped, but their keys are still written. A reader
            // expecting 4 bytes after each key would then go out of step.
            if (entry.Value.GetType().Equals(typeof(float)))
            {
                writer.Write((float)entry.Value);
            }
            else if (entry.Value.GetType().Equals(typeof(int)))
            {
                writer.Write((int)entry.Value);
            }
            else if (entry.Value.GetType().Equals(typeof(uint)))
            {
                writer.Write((uint)entry.Value);
            }
        }
        fileStream.Close();
    }
    #endregion
}
