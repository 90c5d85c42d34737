// Stand-in for the SmartFoxServer 2X client's ISFSObject and SFSObject (Sfs2X.Entities.Data): a map from key to typed value.
using System;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Holds each value under its key together with the SFSDataType it was put with: every typed
    /// Put and Get goes through one private Put and one private Get over a single dictionary.
    /// GetData and Put(key, SFSDataWrapper) move a value with its tag as a number, so an entry can
    /// be copied between objects without knowing its type. Putting a key again replaces both its
    /// value and its type.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        string[] GetKeys();
        SFSDataWrapper GetData(string key);
        void Put(string key, SFSDataWrapper val);

        bool GetBool(string key);
        byte GetByte(string key);
        int GetInt(string key);
        long GetLong(string key);
        float GetFloat(string key);
        double GetDouble(string key);
        string GetUtfString(string key);
        bool[] GetBoolArray(string key);
        int[] GetIntArray(string key);
        string[] GetUtfStringArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);

        void PutBool(string key, bool val);
        void PutByte(string key, byte val);
        void PutInt(string key, int val);
        void PutLong(string key, long val);
        void PutUtfString(string key, string val);
        void PutBoolArray(string key, bool[] val);
        void PutIntArray(string key, int[] val);
        void PutUtfStringArray(string key, string[] val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
    }

    /// <summary>
    /// Each value keeps the type it was put with. A Get of a missing key gives the type's default
    /// (false, 0, or null); a Get of another type than the one put throws InvalidCastException.
    /// </summary>
    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, KeyValuePair<SFSDataType, object>> data = new Dictionary<string, KeyValuePair<SFSDataType, object>>();

        public bool ContainsKey(string key) { return data.ContainsKey(key); }

        public string[] GetKeys() { return new List<string>(data.Keys).ToArray(); }

        /// <summary>The value of key with its type; null for a missing key.</summary>
        public SFSDataWrapper GetData(string key)
        {
            if (!data.TryGetValue(key, out KeyValuePair<SFSDataType, object> entry)) return null;
            return new SFSDataWrapper((int)entry.Key, entry.Value);
        }

        public void Put(string key, SFSDataWrapper val) { Put(key, (SFSDataType)val.Type, val.Data); }

        private T Get<T>(string key, SFSDataType type)
        {
            if (!data.TryGetValue(key, out KeyValuePair<SFSDataType, object> entry)) return default(T);
            if (entry.Key != type) throw new InvalidCastException("SFSObject key '" + key + "' holds " + entry.Key + ", not " + type);
            return (T)entry.Value;
        }

        private void Put(string key, SFSDataType type, object val) { data[key] = new KeyValuePair<SFSDataType, object>(type, val); }

        public bool GetBool(string key) { return Get<bool>(key, SFSDataType.BOOL); }
        public byte GetByte(string key) { return Get<byte>(key, SFSDataType.BYTE); }
        public int GetInt(string key) { return Get<int>(key, SFSDataType.INT); }
        public long GetLong(string key) { return Get<long>(key, SFSDataType.LONG); }
        public float GetFloat(string key) { return Get<float>(key, SFSDataType.FLOAT); }
        public double GetDouble(string key) { return Get<double>(key, SFSDataType.DOUBLE); }
        public string GetUtfString(string key) { return Get<string>(key, SFSDataType.UTF_STRING); }
        public bool[] GetBoolArray(string key) { return Get<bool[]>(key, SFSDataType.BOOL_ARRAY); }
        public int[] GetIntArray(string key) { return Get<int[]>(key, SFSDataType.INT_ARRAY); }
        public string[] GetUtfStringArray(string key) { return Get<string[]>(key, SFSDataType.UTF_STRING_ARRAY); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key, SFSDataType.SFS_OBJECT); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key, SFSDataType.SFS_ARRAY); }

        public void PutBool(string key, bool val) { Put(key, SFSDataType.BOOL, val); }
        public void PutByte(string key, byte val) { Put(key, SFSDataType.BYTE, val); }
        public void PutInt(string key, int val) { Put(key, SFSDataType.INT, val); }
        public void PutLong(string key, long val) { Put(key, SFSDataType.LONG, val); }
        public void PutUtfString(string key, string val) { Put(key, SFSDataType.UTF_STRING, val); }
        public void PutBoolArray(string key, bool[] val) { Put(key, SFSDataType.BOOL_ARRAY, val); }
        public void PutIntArray(string key, int[] val) { Put(key, SFSDataType.INT_ARRAY, val); }
        public void PutUtfStringArray(string key, string[] val) { Put(key, SFSDataType.UTF_STRING_ARRAY, val); }
        public void PutSFSObject(string key, ISFSObject val) { Put(key, SFSDataType.SFS_OBJECT, val); }
        public void PutSFSArray(string key, ISFSArray val) { Put(key, SFSDataType.SFS_ARRAY, val); }
    }
}
