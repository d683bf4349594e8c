/*
 * Serializable container for saved values, with one dictionary per value type keyed by name. Each
 * dictionary starts empty, so a new instance accepts reads and writes without null checks.
 */
using System;
using System.Collections.Generic;

[Serializable]
class SaveDataFile {

    /// <summary>
    /// The same key can appear in several dictionaries at once, because each type has its own.
    /// </summary>
    public Dictionary<string, int> integers = new Dictionary<string, int>();
    public Dictionary<string, float> floats = new Dictionary<string, float>();
    public Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public Dictionary<string, string> strings = new Dictionary<string, string>();
    public Dictionary<string, int[]> integerArrays = new Dictionary<string, int[]>();
    public Dictionary<string, float[]> floatArrays = new Dictionary<string, float[]>();
    public Dictionary<string, bool[]> boolArrays = new Dictionary<string, bool[]>();
    public Dictionary<string, string[]> stringArrays = new Dictionary<string, string[]>();
    public Dictionary<string, byte[]> extraData = new Dictionary<string, byte[]>();

}
