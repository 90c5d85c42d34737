// Stand-in for the SmartFoxServer 2X client's ISFSArray and SFSArray (Sfs2X.Entities.Data): a list of typed values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    /// <summary>Enumerating yields the values themselves, so <c>foreach (SFSObject o in array)</c> works.</summary>
    public interface ISFSArray : IEnumerable
    {
        /// <summary>
        /// Covers only part of the SmartFoxServer 2X client's ISFSArray: the client's interface
        /// also declares getters such as GetShort and typed adders such as AddInt and AddUtfString,
        /// which are not here.
        /// </summary>
        int Size();
        SFSDataWrapper GetWrappedElementAt(int index);
        void Add(SFSDataWrapper val);

        bool GetBool(int index);
        byte GetByte(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        bool[] GetBoolArray(int index);
        int[] GetIntArray(int index);
        string[] GetUtfStringArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        void AddSFSObject(ISFSObject val);
    }

    /// <summary>A Get of another type than the one added throws InvalidCastException.</summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<KeyValuePair<SFSDataType, object>> data = new List<KeyValuePair<SFSDataType, object>>();

        public int Size() { return data.Count; }

        public SFSDataWrapper GetWrappedElementAt(int index) { return new SFSDataWrapper((int)data[index].Key, data[index].Value); }

        public void Add(SFSDataWrapper val) { Add((SFSDataType)val.Type, val.Data); }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<SFSDataType, object> entry in data) yield return entry.Value;
        }

        private T Get<T>(int index, SFSDataType type)
        {
            KeyValuePair<SFSDataType, object> entry = data[index];
            if (entry.Key != type) throw new InvalidCastException("SFSArray element " + index + " holds " + entry.Key + ", not " + type);
            return (T)entry.Value;
        }

        private void Add(SFSDataType type, object val) { data.Add(new KeyValuePair<SFSDataType, object>(type, val)); }

        public bool GetBool(int index) { return Get<bool>(index, SFSDataType.BOOL); }
        public byte GetByte(int index) { return Get<byte>(index, SFSDataType.BYTE); }
        public int GetInt(int index) { return Get<int>(index, SFSDataType.INT); }
        public long GetLong(int index) { return Get<long>(index, SFSDataType.LONG); }
        public float GetFloat(int index) { return Get<float>(index, SFSDataType.FLOAT); }
        public double GetDouble(int index) { return Get<double>(index, SFSDataType.DOUBLE); }
        public string GetUtfString(int index) { return Get<string>(index, SFSDataType.UTF_STRING); }
        public bool[] GetBoolArray(int index) { return Get<bool[]>(index, SFSDataType.BOOL_ARRAY); }
        public int[] GetIntArray(int index) { return Get<int[]>(index, SFSDataType.INT_ARRAY); }
        public string[] GetUtfStringArray(int index) { return Get<string[]>(index, SFSDataType.UTF_STRING_ARRAY); }
        public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index, SFSDataType.SFS_OBJECT); }
        public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index, SFSDataType.SFS_ARRAY); }

        public void AddSFSObject(ISFSObject val) { Add(SFSDataType.SFS_OBJECT, val); }
    }
}
