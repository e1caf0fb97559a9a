// Stand-in for CodeStage AntiCheat's obscured types: values kept XOR-encrypted in memory with a per-instance random key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class ObscuredKeys
    {
        // Its own generator, so the game's seeded UnityEngine.Random sequence is untouched.
        static readonly System.Random rng = new System.Random();
        internal static int Next() { return rng.Next(1, int.MaxValue); }
    }

    /// <summary>
    /// None of these structs overrides Equals, so the default struct comparison checks the key and
    /// hidden fields: one value stored twice under different random keys compares unequal, while
    /// the library's obscured types compare decrypted values.
    /// </summary>
    [Serializable]
    public struct ObscuredInt
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        public static implicit operator ObscuredInt(int value)
        {
            var o = new ObscuredInt { currentCryptoKey = ObscuredKeys.Next() };
            o.hiddenValue = value ^ o.currentCryptoKey;
            return o;
        }

        public static implicit operator int(ObscuredInt o) { return o.hiddenValue ^ o.currentCryptoKey; }

        public override string ToString() { return ((int)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        public static implicit operator ObscuredFloat(float value)
        {
            var o = new ObscuredFloat { currentCryptoKey = ObscuredKeys.Next() };
            o.hiddenValue = BitConverter.SingleToInt32Bits(value) ^ o.currentCryptoKey;
            return o;
        }

        public static implicit operator float(ObscuredFloat o) { return BitConverter.Int32BitsToSingle(o.hiddenValue ^ o.currentCryptoKey); }

        public override string ToString() { return ((float)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredVector2
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenX;
        [SerializeField] private int hiddenY;

        public static implicit operator ObscuredVector2(Vector2 value)
        {
            var o = new ObscuredVector2 { currentCryptoKey = ObscuredKeys.Next() };
            o.hiddenX = BitConverter.SingleToInt32Bits(value.x) ^ o.currentCryptoKey;
            o.hiddenY = BitConverter.SingleToInt32Bits(value.y) ^ o.currentCryptoKey;
            return o;
        }

        public static implicit operator Vector2(ObscuredVector2 o)
        {
            return new Vector2(BitConverter.Int32BitsToSingle(o.hiddenX ^ o.currentCryptoKey),
                               BitConverter.Int32BitsToSingle(o.hiddenY ^ o.currentCryptoKey));
        }

        public override string ToString() { return ((Vector2)this).ToString(); }
    }

    [Serializable]
    public struct ObscuredString
    {
        [SerializeField] private char currentCryptoKey;
        [SerializeField] private string hiddenValue;

        static string Xor(string s, char key)
        {
            if (s == null) return null;
            var chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ key);
            return new string(chars);
        }

        public static implicit operator ObscuredString(string value)
        {
            char key = (char)(ObscuredKeys.Next() & 0xFFFF | 1);
            return new ObscuredString { currentCryptoKey = key, hiddenValue = Xor(value, key) };
        }

        public static implicit operator string(ObscuredString o) { return Xor(o.hiddenValue, o.currentCryptoKey); }

        public override string ToString() { return this; }
    }
}
