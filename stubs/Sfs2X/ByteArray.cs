// Stand-in for the SmartFoxServer 2X client's ByteArray (Sfs2X.Util): a byte buffer with big-endian reads and writes.
using System;
using System.IO;

namespace Sfs2X.Util
{
    /// <summary>
    /// Writes append at the end; reads start at Position (0 for a new array) and move it on, so an
    /// array that was written can be read back from the start. Numbers are big-endian, as Java's
    /// DataOutput writes them. Reading past the end throws EndOfStreamException.
    /// </summary>
    public class ByteArray
    {
        private byte[] buffer;
        private int length;
        private int position;

        public ByteArray() { buffer = new byte[16]; }

        public ByteArray(byte[] buf)
        {
            buffer = (byte[])buf.Clone();
            length = buf.Length;
        }

        /// <summary>A copy of the whole content.</summary>
        public byte[] Bytes
        {
            get
            {
                byte[] result = new byte[length];
                Array.Copy(buffer, result, length);
                return result;
            }
        }

        public int Length { get { return length; } }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        private byte[] Take(int count)
        {
            if (count < 0 || position + count > length) throw new EndOfStreamException("ByteArray: reading " + count + " bytes at " + position + " of " + length);
            byte[] result = new byte[count];
            Array.Copy(buffer, position, result, 0, count);
            position += count;
            return result;
        }

        public byte ReadByte() { return Take(1)[0]; }

        public byte[] ReadBytes(int count) { return Take(count); }

        public short ReadShort()
        {
            byte[] b = Take(2);
            return (short)((b[0] << 8) | b[1]);
        }

        public int ReadInt()
        {
            byte[] b = Take(4);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        public long ReadLong() { return ((long)ReadInt() << 32) | (uint)ReadInt(); }

        public bool ReadBool() { return ReadByte() != 0; }

        public float ReadFloat() { return BitConverter.Int32BitsToSingle(ReadInt()); }

        public double ReadDouble() { return BitConverter.Int64BitsToDouble(ReadLong()); }

        /// <summary>A string: its length in UTF-8 bytes (an int), then the bytes.</summary>
        public string ReadUTF() { return System.Text.Encoding.UTF8.GetString(Take(ReadInt())); }

        public void WriteBytes(byte[] data)
        {
            if (length + data.Length > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, length + data.Length));
            Array.Copy(data, 0, buffer, length, data.Length);
            length += data.Length;
        }

        public void WriteByte(byte val) { WriteBytes(new byte[] { val }); }

        public void WriteShort(short val) { WriteBytes(new byte[] { (byte)(val >> 8), (byte)val }); }

        public void WriteInt(int val) { WriteBytes(new byte[] { (byte)(val >> 24), (byte)(val >> 16), (byte)(val >> 8), (byte)val }); }

        public void WriteLong(long val)
        {
            WriteInt((int)(val >> 32));
            WriteInt((int)val);
        }

        public void WriteBool(bool val) { WriteByte((byte)(val ? 1 : 0)); }

        public void WriteFloat(float val) { WriteInt(BitConverter.SingleToInt32Bits(val)); }

        public void WriteDouble(double val) { WriteLong(BitConverter.DoubleToInt64Bits(val)); }

        public void WriteUTF(string val)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(val);
            WriteInt(bytes.Length);
            WriteBytes(bytes);
        }
    }
}
