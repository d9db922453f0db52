// Stand-in for CodeStage Anti-Cheat Toolkit: the Obscured types hold their values plainly (no
// encoding, no decoder) and ObscuredPrefs keeps them in PlayerPrefs under the same keys.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) => new ObscuredInt(v);
        public static implicit operator int(ObscuredInt v) => v.value;
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && o.value == value || obj is int i && i == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float v) => new ObscuredFloat(v);
        public static implicit operator float(ObscuredFloat v) => v.value;
        public bool Equals(ObscuredFloat other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredFloat o && o.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool v) => new ObscuredBool(v);
        public static implicit operator bool(ObscuredBool v) => v.value;
        public bool Equals(ObscuredBool other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredBool o && o.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
        public static implicit operator string(ObscuredString v) => v?.value;
        public bool Equals(string other) => value == other;
        public override bool Equals(object obj) => obj is ObscuredString o ? o.value == value : obj is string s && s == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }

    /// <summary>Lives beside the Obscured types, where the game's Saver imports it from.</summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}

namespace CodeStage.AntiCheat.Storage { internal static class Namespace { } }
