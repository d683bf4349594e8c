/*
 * Keeps a PlayerPrefs-style key/value store in memory in static dictionaries and persists the
 * whole store as one binary file. Each public accessor first calls loadSaveData, which marks the
 * system mounted and has LoadPC read save/save_data.dat, or start an empty SaveDataFile, before
 * reading or writing _currentData. Changes stay in memory until Save runs, either called directly
 * or once per frame from Update after ScheduleSave sets a flag on the single scene instance. Save
 * serializes _currentData with BinaryFormatter and SavePC overwrites the file. LoadPC reverses
 * this through SaveDataBinder and falls back to empty data when deserialization throws.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class MyPlayerPrefs : MonoBehaviour
{
    private float _prevRealTime;
    private float _thisRealTime;
    private float _timeSinceLastSave;
    private bool _saveRequested;

    private static string SLOT_TITLE = "Two Parsecs from Earth";
    private static string SLOT_SUBTITLE = SLOT_TITLE;
    private static string SLOT_DETAIL = SLOT_SUBTITLE;

    const string mountName = "save";

    /// <summary>
    /// Rebuilt by SavePC and LoadPC on every call. The path is relative, so it resolves against the
    /// process's current working directory.
    /// </summary>
    private static string filePath;

    /// <summary>
    /// Set by the first Awake. ScheduleSave needs it, but the static Get/Set/Save methods work
    /// without any instance.
    /// </summary>
    private static MyPlayerPrefs Instance = null;

    /// <summary>
    /// isLoaded needs both flags. The order is always mount first, then load.
    /// </summary>
    private static bool _mounted = false;
    private static bool _loaded = false;

    /// <summary>
    /// Null until the first load. Every public accessor runs loadSaveData before touching it.
    /// </summary>
    private static SaveDataFile _currentData = null;

    private int _saveCount;
    private float _saveCountTimer;
    private int _saveLimit = 10;

    // --- GET/SET ---
    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }
    /// <summary>
    /// Each type has its own dictionary, so there is no conversion between types. After
    /// SetFloat("x", 1f), GetInt("x") returns the default 0.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.integers.ContainsKey(key))
        {
            return _currentData.integers[key];
        }

        return defaultValue;
    }
    public static void SetInt(string key, int value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        // Remove followed by the indexer makes an upsert. The value reaches disk only on the next
        // Save.
        if (_currentData.integers.ContainsKey(key) == true)
        {
            _currentData.integers.Remove(key);
        }

        _currentData.integers[key] = value;
    }

    public static bool GetBool(string key)
    {
        return GetBool(key, false);
    }
    public static bool GetBool(string key, bool defaultValue = false)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.bools.ContainsKey(key))
        {
            return _currentData.bools[key];
        }

        return defaultValue;
    }
    public static void SetBool(string key, bool value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.bools.ContainsKey(key) == true)
        {
            _currentData.bools.Remove(key);
        }

        _currentData.bools[key] = value;
    }

    public static float GetFloat(string key)
    {
        return GetFloat(key, 0f);
    }
    public static float GetFloat(string key, float defaultValue = 0f)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.floats.ContainsKey(key))
        {
            return _currentData.floats[key];
        }

        return defaultValue;
    }
    public static void SetFloat(string key, float value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.floats.ContainsKey(key) == true)
        {
            _currentData.floats.Remove(key);
        }

        _currentData.floats[key] = value;
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }
    public static string GetString(string key, string defaultValue = "")
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.strings.ContainsKey(key))
        {
            return _currentData.strings[key];
        }

        return defaultValue;
    }
    public static void SetString(string key, string value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.strings.ContainsKey(key) == true)
        {
            _currentData.strings.Remove(key);
        }

        _currentData.strings[key] = value;
    }

    // --- ARRAYS ---
    public static int[] GetIntArray(string key)
    {
        return GetIntArray(key, null);
    }
    /// <summary>
    /// The stored array instance itself is returned, so editing its elements changes the stored
    /// data without another Set call.
    /// </summary>
    public static int[] GetIntArray(string key, int[] defaultValue = null)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.integerArrays.ContainsKey(key))
        {
            return _currentData.integerArrays[key];
        }

        return defaultValue;
    }
    public static void SetIntArray(string key, int[] value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.integerArrays.ContainsKey(key) == true)
        {
            _currentData.integerArrays.Remove(key);
        }

        // The caller's array is stored by reference, so later edits to it by the caller also
        // change what gets saved.
        _currentData.integerArrays[key] = value;
    }

    public static bool[] GetBoolArray(string key)
    {
        return GetBoolArray(key, null);
    }
    public static bool[] GetBoolArray(string key, bool[] defaultValue = null)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.boolArrays.ContainsKey(key))
        {
            return _currentData.boolArrays[key];
        }

        return defaultValue;
    }
    public static void SetBoolArray(string key, bool[] value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.boolArrays.ContainsKey(key) == true)
        {
            _currentData.boolArrays.Remove(key);
        }

        _currentData.boolArrays[key] = value;
    }

    public static float[] GetFloatArray(string key)
    {
        return GetFloatArray(key, null);
    }
    public static float[] GetFloatArray(string key, float[] defaultValue = null)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.floatArrays.ContainsKey(key))
        {
            return _currentData.floatArrays[key];
        }

        return defaultValue;
    }
    public static void SetFloatArray(string key, float[] value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.floatArrays.ContainsKey(key) == true)
        {
            _currentData.floatArrays.Remove(key);
        }

        _currentData.floatArrays[key] = value;   
    }

    public static string[] GetStringArray(string key)
    {
        return GetStringArray(key, null);
    }
    public static string[] GetStringArray(string key, string[] defaultValue = null)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.stringArrays.ContainsKey(key))
        {
            return _currentData.stringArrays[key];
        }

        return defaultValue;
    }
    public static void SetStringArray(string key, string[] value)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.stringArrays.ContainsKey(key) == true)
        {
            _currentData.stringArrays.Remove(key);
        }

        _currentData.stringArrays[key] = value;
    }

    public static bool HasKey(string key)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        // Checks only the eight typed dictionaries. Byte blobs in extraData are not seen here; use
        // HasData for those.
        return _currentData.integers.ContainsKey(key)
            || _currentData.floats.ContainsKey(key)
            || _currentData.strings.ContainsKey(key)
            || _currentData.bools.ContainsKey(key)

            || _currentData.integerArrays.ContainsKey(key)
            || _currentData.floatArrays.ContainsKey(key)
            || _currentData.stringArrays.ContainsKey(key)
            || _currentData.boolArrays.ContainsKey(key);
    }
    public static void DeleteAll(bool deleteExtraData = false)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        // Clears memory only; the file keeps the old values until the next Save.
        _currentData.floats.Clear();
        _currentData.bools.Clear();
        _currentData.integers.Clear();
        _currentData.strings.Clear();

        _currentData.floatArrays.Clear();
        _currentData.boolArrays.Clear();
        _currentData.integerArrays.Clear();
        _currentData.stringArrays.Clear();

        // extraData survives unless the caller asks for it to be cleared.
        if (deleteExtraData) _currentData.extraData.Clear();
    }
    public static void DeleteKey(string key)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        // The same key can sit in several typed dictionaries at once, so it is removed from each
        // of them.
        if (_currentData.integers.ContainsKey(key) == true)
        {
            _currentData.integers.Remove(key);
        }
        if (_currentData.floats.ContainsKey(key) == true)
        {
            _currentData.floats.Remove(key);
        }
        if (_currentData.bools.ContainsKey(key) == true)
        {
            _currentData.bools.Remove(key);
        }
        if (_currentData.strings.ContainsKey(key) == true)
        {
            _currentData.strings.Remove(key);
        }
        if (_currentData.integerArrays.ContainsKey(key) == true)
        {
            _currentData.integerArrays.Remove(key);
        }
        if (_currentData.floatArrays.ContainsKey(key) == true)
        {
            _currentData.floatArrays.Remove(key);
        }
        if (_currentData.boolArrays.ContainsKey(key) == true)
        {
            _currentData.boolArrays.Remove(key);
        }
        if (_currentData.stringArrays.ContainsKey(key) == true)
        {
            _currentData.stringArrays.Remove(key);
        }
        
    }

    // --- LOAD/SAVE ---
    public static void Load(bool force = false)
    {
        // skip this call if already loaded
        if ((isLoaded() == false) || force == true)
        {
            // With force, LoadPC replaces _currentData from disk and discards any in-memory
            // changes not yet saved.
            loadSaveData(force);
        }
    }

    public static void SetData(byte[] value, string key = "defaultData")
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.extraData.ContainsKey(key) == true)
        {
            _currentData.extraData.Remove(key);
        }

        // A null value is still stored as an entry, so HasData returns true for it, but no save is
        // scheduled.
        _currentData.extraData[key] = value;

        if (value != null)
            ScheduleSave();
    }
    public static byte[] GetData(string key = "defaultData")
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.extraData.ContainsKey(key) == true)
        {
            return _currentData.extraData[key];
        }

        // Returns null both for a missing key and for a stored null; HasData tells them apart.
        return null;
    }
    public static bool HasData(string key)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        return _currentData.extraData.ContainsKey(key);
    }
    public static void DeleteData(string key)
    {
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        if (_currentData.extraData.ContainsKey(key))
        {
            _currentData.extraData.Remove(key);
        }
    }

    public static void Save()
    {
        if (_mounted == false)
        {
            mountSystem();
        }

        // A save before any load would otherwise write no data over the stored progress.
        if (isLoaded() == false)
        {
            loadSaveData();
        }

        Debug.Log("Save");

        // Serializing into memory before SavePC opens the file means a serialization exception is
        // thrown before the existing file is truncated.
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        formatter.Serialize(ms, _currentData);
        byte[] data = ms.ToArray();

        // Synchronous, and it rewrites the whole store on every call.
        SavePC(data, "save_data");
    }

    /// <summary>
    /// Requests for a save during the next Update function. This will prevent duplicated saves in the same frame and improve performance. Use this to auto save or save information that is not critical to the game, like achievements and statistics.
    /// 
    /// MyPlayerPrefs must be added to a gameobject in the scene before calling this function.
    /// </summary>
    public static void ScheduleSave()
    {
        if (Instance == null)
        {
            Debug.LogError("Schedule a save requires adding MyPlayerPrefs to a gameobject in the scene.");
            return;
        }

        // Several requests in one frame collapse into one save, because Update clears the flag
        // only once.
        Instance._saveRequested = true;
    }

    public static bool isLoaded()
    {
        return (_mounted == true && _loaded == true);
    }
    #region load logic
    private static void loadSaveData(bool force = false)
    {
        if (_mounted == false)
        {
            mountSystem();
        }

        // Without force, a second call returns early, so the file is read at most once per
        // process.
        if (isLoaded() == true && force == false)
        {
            return;
        }

        Debug.Log("loadSaveData");

        LoadPC("save_data");

        // _loaded is set only after LoadPC returns. If reading the file throws, it stays false and
        // the next accessor tries again.
        _loaded = true;
    }

    private static bool fileExists(string filePath)
    {
        if (_mounted == false)
        {
            mountSystem();
        }

        return File.Exists(filePath);
    }

    /// <summary>
    /// Only sets a flag and logs. Repeat calls return at the guard.
    /// </summary>
    private static void mountSystem()
    {
        if (_mounted == true)
        {
            return;
        }

        Debug.Log("mountSystem");

        _mounted = true;
    }
    #endregion

    /// <summary>
    /// Saves the file.
    /// </summary>
    private static void SavePC(byte[] saveData, string curFilePath)
    {

        // For example, "save_data" becomes "save/save_data.dat".
        filePath = string.Format("{0}/{1}.dat", mountName, curFilePath);

        Debug.Log("Saving");

        // GetDirectoryName yields "save". A FileStream does not create missing directories, so the
        // directory is created first.
        if (!Directory.Exists(Path.GetDirectoryName(filePath)))
        {
            Debug.Log("Dos not exist:" + Path.GetDirectoryName(filePath));
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        }

        using FileStream file = new FileStream(filePath, FileMode.Create);
        // FileMode.Create creates or truncates the file, so it ends up holding exactly this
        // serialization.
        file.Write(saveData, 0, saveData.Length);

        file.Close();
    }

    /// <summary>
    /// Loads the file and stores its information in '_currentData'.
    /// </summary>
    private static void LoadPC(string curFilePath)
    {
        filePath = string.Format("{0}/{1}.dat", mountName, curFilePath);

        // Check if we saved a file
        if (File.Exists(filePath))
        {
            Debug.Log("Loading save file");

            // The read is outside the try, so an I/O error propagates to the caller instead of
            // resetting the data.
            byte[] data = File.ReadAllBytes(filePath);

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The binder is installed before Deserialize, so every type name in the stream
                // goes through it.
                formatter.Binder = new SaveDataBinder();
                MemoryStream ms = new MemoryStream(data);
                _currentData = (SaveDataFile)formatter.Deserialize(ms);
            }
            catch (Exception e)
            {
                // Binder rejections, corrupt bytes and a failed cast all end here with an empty
                // store. The next Save then overwrites the file with that empty store.
                Debug.Log("Error deserializing " + e);
                _currentData = new SaveDataFile();
            }
        }
        else
        {
            Debug.Log("File does not exit. Creating a new one");

            // A missing file gives an empty store; nothing is written until Save.
            _currentData = new SaveDataFile();
        }

    }

    /// <summary>
    /// Only lets the save file bring in the game's own types and generic collections.
    /// </summary>
    private sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Returning null lets the formatter resolve the type normally, and throwing aborts
        /// deserialization. "mscorlib, Version=…" is cut to its short name "mscorlib", so a generic
        /// dictionary type from mscorlib passes. A non-generic mscorlib type, or any type from
        /// another assembly apart from the game's own, is rejected.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            string shortName = new AssemblyName(assemblyName).Name;

            if (shortName == typeof(SaveDataFile).Assembly.GetName().Name
                || (shortName == "mscorlib" && typeName.StartsWith("System.Collections.Generic.", StringComparison.Ordinal)))
            {
                return null;
            }

            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    public static bool shouldRetry()
    {
        // Always returns false.
        return false;
    }

    /// <summary>
    /// The first instance wins and survives scene loads. A later one destroys only this component,
    /// not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (MyPlayerPrefs.Instance == null)
        {
            MyPlayerPrefs.Instance = this;
            GameObject.DontDestroyOnLoad(this);
        }
        else
        {
            Debug.LogError("An instance of MyPlayerPrefs already exists!!");
            GameObject.Destroy(this);
        }
    }

    private void Update()
    {
        _prevRealTime = _thisRealTime;
        // realtimeSinceStartup is unaffected by Time.timeScale.
        _thisRealTime = Time.realtimeSinceStartup;

        if (_saveRequested == true)
        {
            // If Save throws, the flag is never cleared, so the save is attempted again the next
            // frame.
            Save();

            _saveRequested = false;
        }
    }
}
