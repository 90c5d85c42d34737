// Stand-in for the SmartFoxServer 2X client's ISFSArray and SFSArray (Sfs2X.Entities.Data): a list of typed values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    /// <summary>Enumerating yields the values themselves, so <c>foreach (SFSObject o in array)</c> works.</summary>
    public interface ISFSArray : IEnumerable
    {
        int Size();
        object GetElementAt(int index);
        SFSDataWrapper GetWrappedElementAt(int index);
        void Add(SFSDataWrapper val);

        bool GetBool(int index);
        byte GetByte(int index);
        short GetShort(int index);
        int GetInt(int index);
        long GetLong(int index);
        float GetFloat(int index);
        double GetDouble(int index);
        string GetUtfString(int index);
        bool[] GetBoolArray(int index);
        int[] GetIntArray(int index);
        long[] GetLongArray(int index);
        string[] GetUtfStringArray(int index);
        ISFSObject GetSFSObject(int index);
        ISFSArray GetSFSArray(int index);

        void AddBool(bool val);
        void AddByte(byte val);
        void AddShort(short val);
        void AddInt(int val);
        void AddLong(long val);
        void AddFloat(float val);
        void AddDouble(double val);
        void AddUtfString(string val);
        void AddBoolArray(bool[] val);
        void AddIntArray(int[] val);
        void AddLongArray(long[] val);
        void AddUtfStringArray(string[] val);
        void AddSFSObject(ISFSObject val);
        void AddSFSArray(ISFSArray val);
    }

    /// <summary>A Get of another type than the one added throws InvalidCastException.</summary>
    public class SFSArray : ISFSArray
    {
        private readonly List<KeyValuePair<SFSDataType, object>> data = new List<KeyValuePair<SFSDataType, object>>();

        public int Size() { return data.Count; }

        public object GetElementAt(int index) { return data[index].Value; }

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
        public short GetShort(int index) { return Get<short>(index, SFSDataType.SHORT); }
        public int GetInt(int index) { return Get<int>(index, SFSDataType.INT); }
        public long GetLong(int index) { return Get<long>(index, SFSDataType.LONG); }
        public float GetFloat(int index) { return Get<float>(index, SFSDataType.FLOAT); }
        public double GetDouble(int index) { return Get<double>(index, SFSDataType.DOUBLE); }
        public string GetUtfString(int index) { return Get<string>(index, SFSDataType.UTF_STRING); }
        public bool[] GetBoolArray(int index) { return Get<bool[]>(index, SFSDataType.BOOL_ARRAY); }
        public int[] GetIntArray(int index) { return Get<int[]>(index, SFSDataType.INT_ARRAY); }
        public long[] GetLongArray(int index) { return Get<long[]>(index, SFSDataType.LONG_ARRAY); }
        public string[] GetUtfStringArray(int index) { return Get<string[]>(index, SFSDataType.UTF_STRING_ARRAY); }
        public ISFSObject GetSFSObject(int index) { return Get<ISFSObject>(index, SFSDataType.SFS_OBJECT); }
        public ISFSArray GetSFSArray(int index) { return Get<ISFSArray>(index, SFSDataType.SFS_ARRAY); }

        public void AddBool(bool val) { Add(SFSDataType.BOOL, val); }
        public void AddByte(byte val) { Add(SFSDataType.BYTE, val); }
        public void AddShort(short val) { Add(SFSDataType.SHORT, val); }
        public void AddInt(int val) { Add(SFSDataType.INT, val); }
        public void AddLong(long val) { Add(SFSDataType.LONG, val); }
        public void AddFloat(float val) { Add(SFSDataType.FLOAT, val); }
        public void AddDouble(double val) { Add(SFSDataType.DOUBLE, val); }
        public void AddUtfString(string val) { Add(SFSDataType.UTF_STRING, val); }
        public void AddBoolArray(bool[] val) { Add(SFSDataType.BOOL_ARRAY, val); }
        public void AddIntArray(int[] val) { Add(SFSDataType.INT_ARRAY, val); }
        public void AddLongArray(long[] val) { Add(SFSDataType.LONG_ARRAY, val); }
        public void AddUtfStringArray(string[] val) { Add(SFSDataType.UTF_STRING_ARRAY, val); }
        public void AddSFSObject(ISFSObject val) { Add(SFSDataType.SFS_OBJECT, val); }
        public void AddSFSArray(ISFSArray val) { Add(SFSDataType.SFS_ARRAY, val); }
    }
}
