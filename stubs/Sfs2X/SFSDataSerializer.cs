// Stand-in for the SmartFoxServer 2X client's data serializer (Sfs2X.Protocol.Serialization): SFSObject to bytes and back, and the frames of the connection.
using System;
using System.IO;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace Sfs2X.Protocol.Serialization
{
    /// <summary>
    /// Each value is its type's number, then its content (big-endian, as ByteArray writes it); a null value is the type's
    /// number plus 128 and no content. An object is its count of keys, then each key and value; an array its count, then
    /// each value. On the connection each object goes as a frame: its length (an int), then its bytes.
    /// </summary>
    public static class SFSDataSerializer
    {
        public static ByteArray Write(ISFSObject obj)
        {
            ByteArray bytes = new ByteArray();
            WriteValue(bytes, SFSDataType.SFS_OBJECT, obj);
            return bytes;
        }

        public static SFSObject Read(ByteArray bytes)
        {
            return (SFSObject)ReadValue(bytes, out int type);
        }

        private static void WriteValue(ByteArray bytes, SFSDataType type, object value)
        {
            // A null is marked by adding 128 to its type's number. The SmartFoxServer 2X protocol
            // instead writes nulls as their own NULL type (0), so these bytes do not follow the
            // server's format.
            bytes.WriteByte((byte)((int)type + (value == null ? 128 : 0)));
            if (value == null) return;
            switch (type)
            {
                case SFSDataType.BOOL: bytes.WriteBool((bool)value); break;
                case SFSDataType.BYTE: bytes.WriteByte((byte)value); break;
                case SFSDataType.SHORT: bytes.WriteShort((short)value); break;
                case SFSDataType.INT: bytes.WriteInt((int)value); break;
                case SFSDataType.LONG: bytes.WriteLong((long)value); break;
                case SFSDataType.FLOAT: bytes.WriteFloat((float)value); break;
                case SFSDataType.DOUBLE: bytes.WriteDouble((double)value); break;
                case SFSDataType.UTF_STRING: bytes.WriteUTF((string)value); break;
                case SFSDataType.BOOL_ARRAY: WriteArray(bytes, (bool[])value, bytes.WriteBool); break;
                case SFSDataType.INT_ARRAY: WriteArray(bytes, (int[])value, bytes.WriteInt); break;
                case SFSDataType.LONG_ARRAY: WriteArray(bytes, (long[])value, bytes.WriteLong); break;
                case SFSDataType.UTF_STRING_ARRAY: WriteArray(bytes, (string[])value, bytes.WriteUTF); break;
                case SFSDataType.SFS_ARRAY:
                    ISFSArray array = (ISFSArray)value;
                    bytes.WriteInt(array.Size());
                    for (int i = 0; i < array.Size(); i++)
                    {
                        SFSDataWrapper element = array.GetWrappedElementAt(i);
                        WriteValue(bytes, (SFSDataType)element.Type, element.Data);
                    }
                    break;
                case SFSDataType.SFS_OBJECT:
                    ISFSObject obj = (ISFSObject)value;
                    string[] keys = obj.GetKeys();
                    // Object key counts here, like array counts and string lengths, are ints. The
                    // SmartFoxServer 2X format writes these sizes as shorts.
                    bytes.WriteInt(keys.Length);
                    foreach (string key in keys)
                    {
                        SFSDataWrapper entry = obj.GetData(key);
                        bytes.WriteUTF(key);
                        WriteValue(bytes, (SFSDataType)entry.Type, entry.Data);
                    }
                    break;
            }
        }

        private static void WriteArray<T>(ByteArray bytes, T[] values, Action<T> write)
        {
            bytes.WriteInt(values.Length);
            foreach (T value in values) write(value);
        }

        private static object ReadValue(ByteArray bytes, out int type)
        {
            type = bytes.ReadByte();
            if (type >= 128)
            {
                type -= 128;
                return null;
            }
            switch ((SFSDataType)type)
            {
                case SFSDataType.BOOL: return bytes.ReadBool();
                case SFSDataType.BYTE: return bytes.ReadByte();
                case SFSDataType.SHORT: return bytes.ReadShort();
                case SFSDataType.INT: return bytes.ReadInt();
                case SFSDataType.LONG: return bytes.ReadLong();
                case SFSDataType.FLOAT: return bytes.ReadFloat();
                case SFSDataType.DOUBLE: return bytes.ReadDouble();
                case SFSDataType.UTF_STRING: return bytes.ReadUTF();
                case SFSDataType.BOOL_ARRAY: return ReadArray(bytes, bytes.ReadBool);
                case SFSDataType.INT_ARRAY: return ReadArray(bytes, bytes.ReadInt);
                case SFSDataType.LONG_ARRAY: return ReadArray(bytes, bytes.ReadLong);
                case SFSDataType.UTF_STRING_ARRAY: return ReadArray(bytes, bytes.ReadUTF);
                case SFSDataType.SFS_ARRAY:
                    SFSArray array = new SFSArray();
                    for (int count = bytes.ReadInt(); count > 0; count--)
                    {
                        object element = ReadValue(bytes, out int elementType);
                        array.Add(new SFSDataWrapper(elementType, element));
                    }
                    return array;
                case SFSDataType.SFS_OBJECT:
                    SFSObject obj = new SFSObject();
                    for (int count = bytes.ReadInt(); count > 0; count--)
                    {
                        string key = bytes.ReadUTF();
                        object value = ReadValue(bytes, out int valueType);
                        obj.Put(key, new SFSDataWrapper(valueType, value));
                    }
                    return obj;
            }
            throw new InvalidDataException("SFSDataSerializer: unknown type " + type);
        }

        private static T[] ReadArray<T>(ByteArray bytes, Func<T> read)
        {
            T[] values = new T[bytes.ReadInt()];
            for (int i = 0; i < values.Length; i++) values[i] = read();
            return values;
        }

        /// <summary>Writes obj to the stream as one frame.</summary>
        public static void WriteFrame(Stream stream, ISFSObject obj)
        {
            byte[] content = Write(obj).Bytes;
            ByteArray frame = new ByteArray();
            // A frame here is only the int length and the content. The SmartFoxServer 2X client
            // also puts a header byte of flags (binary, compressed, encrypted and others) before
            // each packet.
            frame.WriteInt(content.Length);
            frame.WriteBytes(content);
            stream.Write(frame.Bytes, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>The next frame's object; null when the stream has ended.</summary>
        public static SFSObject ReadFrame(Stream stream)
        {
            byte[] length = ReadFully(stream, 4);
            if (length == null) return null;
            byte[] content = ReadFully(stream, new ByteArray(length).ReadInt());
            return content == null ? null : Read(new ByteArray(content));
        }

        private static byte[] ReadFully(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                n = stream.Read(buffer, read, count - read);
                if (n == 0) return null;
            }
            return buffer;
        }
    }
}
