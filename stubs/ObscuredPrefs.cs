// Working replacement for the Anti-Cheat Toolkit's ObscuredPrefs (Asset Store): int and bool prefs kept in one
// file under Application.persistentDataPath and written on each Set. Values are stored obscured with a check,
// so a value edited by hand reads as its default.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes;

public static class ObscuredPrefs
{
    static Dictionary<string, string> prefs;
    static string file => Path.Combine(Application.persistentDataPath, "prefs.dat");

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (!Prefs().TryGetValue(key, out var text))
            return defaultValue;
        try
        {
            long stored = BitConverter.ToInt64(Convert.FromBase64String(text));
            int value = (int)(stored >> 32) ^ Hash(key);
            return (int)stored == Hash(key + value) ? value : defaultValue;
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            return defaultValue;
        }
    }

    public static bool GetBool(string key, bool defaultValue = false) => GetInt(key, defaultValue ? 1 : 0) == 1;

    public static void SetInt(string key, int value)
    {
        Prefs()[key] = Convert.ToBase64String(BitConverter.GetBytes((long)(value ^ Hash(key)) << 32 | (uint)Hash(key + value)));
        File.WriteAllLines(file, prefs.Select(p => p.Key + " " + p.Value));
    }

    public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);

    static Dictionary<string, string> Prefs() => prefs ??= File.Exists(file)
        ? File.ReadLines(file).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    static int Hash(string text) => BitConverter.ToInt32(SHA256.HashData(Encoding.UTF8.GetBytes("obscured " + text)));
}
