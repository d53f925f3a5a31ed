namespace LegendaryLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// This class is data container class for serialization and deserialization.
    /// The buffer grows by doubling up to MaximumAllowedBufferSize.
    /// </summary>
    public class ByteStream
    {
        /// <summary>
        /// The maximum allowed buffer size.
        /// </summary>
        public const int MaximumAllowedBufferSize = 131072;

        /// <summary>
        /// _position is the shared read/write cursor, _length the number of bytes holding data, and
        /// _bufferSize the capacity AddBytes checks before growing.
        /// </summary>
        private int _position;
        private int _length;
        private int _bufferSize = 8192;
        private byte[] _buffer;

        /// <summary>
        /// Integer based versioning of the serializable objects.
        /// </summary>
        public int FileVersion = 1;

        /// <summary>
        /// ByteStream constructor
        /// </summary>
        public ByteStream()
        {
            _length = 0;
            _position = 0;
            _buffer = new byte[_bufferSize];
        }

        /// <summary>
        /// ByteStream constructor
        /// </summary>
        /// <param name="buffer">buffer of byte data</param>
        /// <param name="versioning">boolean value set true when versioning is used for classes.</param>
        public ByteStream(byte[] buffer, bool versioning = false)
        {
            // The given array is used directly, not copied, so later changes to it show through.
            // With versioning, the first Int32 becomes FileVersion and reading starts after it.
            _length = buffer.Length;
            _position = 0;
            _buffer = buffer;

            if (versioning)
                FileVersion = GetInt32();
        }

        /// <summary>
        /// ByteStream constructor over the rest of a stream's bytes (the stream stays open).
        /// </summary>
        public ByteStream(System.IO.Stream stream, bool versioning = false)
            : this(new System.IO.BinaryReader(stream).ReadBytes((int)(stream.Length - stream.Position)), versioning)
        {
        }

        /// <summary>
        /// ByteStream constructor
        /// </summary>
        /// <param name="bufferSize">maximum buffer size to hold</param>
        public ByteStream(int bufferSize)
        {
            // bufferSize is only the starting capacity. AddBytes still doubles it as needed, up to
            // MaximumAllowedBufferSize.
            _bufferSize = bufferSize;
            _length = 0;
            _position = 0;
            _buffer = new byte[_bufferSize];
        }

        /// <summary>
        /// Total length of the byte data in the buffer.
        /// </summary>
        public int Length
        {
            get { return _length; }
        }

        /// <summary>
        /// Get the buffer as byte array
        /// </summary>
        /// <returns></returns>
        public byte[] ToArray()
        {
            // Only the first Length bytes are copied, so spare capacity is not returned.
            var array = new byte[Length];
            Array.Copy(_buffer, 0, array, 0, Length);
            return array;
        }

        /// <summary>
        /// Jump by count bytes
        /// </summary>
        /// <param name="count">value by which it jumps</param>
        public void JumpBytes(int count)
        {
            // Skipping past the end counts the skipped bytes as data, so they appear in ToArray.
            _position += count;

            // there are cases when it goes above length
            if (_position > _length)
                _length = _position;
        }

        /// <summary>
        /// Retrieves a byte at current position and increment the position pointer by one.
        /// </summary>
        /// <returns></returns>
        public byte GetByte()
        {
            // Bounds are checked against _length, not the buffer size, so bytes beyond the written
            // data are never returned.
            if (_position + 1 > _length)
                throw new IndexOutOfRangeException("NetworkMessage GetByte() out of range.");

            return _buffer[_position++];
        }

        /// <summary>
        /// Retrieves a number of bytes at current position and increment the position pointer by count no. of times.
        /// </summary>
        /// <param name="count">no. of bytes to retrieve</param>
        /// <returns></returns>
        public byte[] GetBytes(int count)
        {
            // The check runs before the cursor moves, so a failed read leaves the position
            // unchanged.
            if (_position + count > _length)
                throw new IndexOutOfRangeException("NetworkMessage GetBytes() out of range.");

            var data = new byte[count];
            Array.Copy(_buffer, _position, data, 0, count);
            _position += count;
            return data;
        }

        /// <summary>
        /// Retrieve the string at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public string GetString()
        {
            // A string is a 2-byte length followed by that many UTF-8 bytes. The length counts
            // bytes, not characters: "é" takes 2.
            var length = GetUInt16();
            var retVal = Encoding.UTF8.GetString(_buffer, _position, length);
            _position += length;

            return retVal;
        }

        /// <summary>
        /// Retrieve the ushort at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public ushort GetUInt16()
        {
            // BitConverter uses the machine's byte order, so writer and reader must share the same
            // endianness.
            return BitConverter.ToUInt16(GetBytes(2), 0);
        }

        /// <summary>
        /// Retrieve the short at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public short GetInt16()
        {
            return BitConverter.ToInt16(GetBytes(2), 0);
        }

        /// <summary>
        /// Retrieve the int at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public int GetInt32()
        {
            return BitConverter.ToInt32(GetBytes(4), 0);
        }

        /// <summary>
        /// Retrieve the long at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public long GetInt64()
        {
            return BitConverter.ToInt64(GetBytes(8), 0);
        }

        /// <summary>
        /// Retrieve the float at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public float GetFloat()
        {
            return BitConverter.ToSingle(GetBytes(4), 0);
        }

        /// <summary>
        /// Retrieve the bool at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public bool GetBoolean()
        {
            // BitConverter.ToBoolean treats any nonzero byte as true.
            return BitConverter.ToBoolean(GetBytes(1), 0);
        }

        /// <summary>
        /// Retrieve the DateTime value at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public DateTime GetDateTime()
        {
            // AddDateTime writes only Ticks, whose top two bits are zero, so FromBinary returns
            // the same ticks with DateTimeKind.Unspecified.
            return DateTime.FromBinary(BitConverter.ToInt64(GetBytes(8), 0));
        }

        /// <summary>
        /// Retrieve a string that allows null at the current position of the ByteStream object.
        /// </summary>
        /// <returns></returns>
        public string GetNullableString()
        {
            // A leading flag byte says whether a string follows. When it is false, nothing else is
            // read and null is returned.
            var isValid = GetBoolean();
            if (!isValid)
                return null;

            var length = GetUInt16();
            var retVal = Encoding.UTF8.GetString(_buffer, _position, length);
            _position += length;

            return retVal;
        }

        /// <summary>
        /// Add a byte a the current position of the ByteStream object.
        /// </summary>
        public void AddByte(byte value)
        {
            AddBytes(new[] { value });
        }

        /// <summary>
        /// Add a byte array at the current position of the ByteStream object.
        /// </summary>
        public void AddBytes(byte[] value)
        {
            // The capacity check runs after doubling. From the default 8192, adding 10000 bytes to
            // an empty stream grows it once, to 16384. The largest capacity reached is 131072, and
            // the next doubling throws.
            while (value.Length + _length > _bufferSize)
            {
                _bufferSize = 2 * _bufferSize;

                if (_bufferSize > MaximumAllowedBufferSize)
                {
                    throw new Exception("NetworkMessage buffer exceeds MaximumAllowedBufferSize.");
                }
                else
                {
                    var newBuffer = new byte[_bufferSize];
                    Array.Copy(_buffer, 0, newBuffer, 0, _buffer.Length);
                    _buffer = null;
                    _buffer = newBuffer;
                }
            }

            // Writes go at the cursor, which may sit before the end. _length only grows when the
            // cursor passes it.
            Array.Copy(value, 0, _buffer, _position, value.Length);
            _position += value.Length;

            if (_position > _length)
                _length = _position;
        }

        /// <summary>
        /// Add a string at the current position of the ByteStream object.
        /// </summary>
        public void AddString(string value)
        {
            // Encoding.UTF8.GetBytes throws on null, so null cannot be written here. The length
            // prefix is a ushort, so the encoded text must be at most 65535 bytes.
            var data = Encoding.UTF8.GetBytes(value);
            AddUInt16((ushort)data.Length);
            AddBytes(data);
        }

        /// <summary>
        /// Add a ushort at the current position of the ByteStream object.
        /// </summary>
        public void AddUInt16(ushort value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a short at the current position of the ByteStream object.
        /// </summary>
        public void AddInt16(short value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a int at the current position of the ByteStream object.
        /// </summary>
        public void AddInt32(int value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a long at the current position of the ByteStream object.
        /// </summary>
        public void AddInt64(long value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a float at the current position of the ByteStream object.
        /// </summary>
        public void AddFloat(float value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a bool at the current position of the ByteStream object.
        /// </summary>
        public void AddBoolean(bool value)
        {
            AddBytes(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Add a DateTime at the current position of the ByteStream object.
        /// </summary>
        public void AddDateTime(DateTime value)
        {
            AddBytes(BitConverter.GetBytes(value.Ticks));
        }

        /// <summary>
        /// Add a string that allows null at the current position of the ByteStream object.
        /// </summary>
        public void AddNullableString(string value)
        {
            // Null and empty are both written as the false flag alone, so an empty string reads
            // back as null.
            if (String.IsNullOrEmpty(value))
            {
                AddBytes(BitConverter.GetBytes(false));
            }
            else
            {
                AddBytes(BitConverter.GetBytes(true));

                var data = Encoding.UTF8.GetBytes(value);
                AddUInt16((ushort)data.Length);
                AddBytes(data);
            }
        }

        /// <summary>
        /// Serialize a List of strings to byte array
        /// </summary>
        /// <param name="list">List of string</param>
        /// <returns></returns>
        public static byte[] SerializeStringList(List<string> list)
        {
            var bs = new ByteStream();
            bs.AddInt32(list.Count);
            foreach (var str in list)
            {
                bs.AddString(str);
            }

            return bs.ToArray();
        }

        /// <summary>
        /// Deserialize bytes to a List of strings
        /// </summary>
        /// <param name="bs">Serialized data</param>
        /// <returns></returns>
        public static List<string> DeserializeStringList(ByteStream bs)
        {
            var list = new List<string>();

            var count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(bs.GetString());
            }

            return list;
        }

        /// <summary>
        /// Deserialize bytes to a List of ints
        /// </summary>
        public static List<int> DeserializeIntList(ByteStream bs)
        {
            var list = new List<int>();

            var count = bs.GetInt32();
            for (int i = 0; i < count; i++)
            {
                list.Add(bs.GetInt32());
            }

            return list;
        }

        /// <summary>
        /// Serialize an int[] to the bytestream
        /// </summary>
        /// <param name="array">List of ints</param>
        public void AddInt32Array(int[] array)
        {
            // A null array is written as a zero count, so it reads back as an empty array, not
            // null.
            if (array == null)
            {
                array = new int[] { };
            }

            var size = array.Length;
            AddInt32(size);

            for (int i = 0; i < size; ++i)
            {
                AddInt32(array[i]);
            }
        }

        /// <summary>
        /// Deserialize bytes to a int[]
        /// </summary>
        public int[] GetInt32Array()
        {
            var size = GetInt32();

            if (size == 0)
                return new int[] { };

            // The count is checked against the bytes left before allocating, so a corrupt or
            // negative count cannot request a huge array. With 10 bytes left, at most 10 / 4 = 2
            // ints are allowed.
            if (size < 0 || size > (_length - _position) / sizeof(int))
                throw new IndexOutOfRangeException("NetworkMessage GetInt32Array() out of range.");

            var array = new int[size];
            for (int i = 0; i < size; ++i)
            {
                array[i] = GetInt32();
            }

            return array;
        }

        /// <summary>
        /// Serialize an float[] to the bytestream
        /// </summary>
        /// <param name="array">List of floats</param>
        public void AddFloatArray(float[] array)
        {
            if (array == null)
            {
                array = new float[] { };
            }

            var size = array.Length;
            AddInt32(size);

            for (int i = 0; i < size; ++i)
            {
                AddFloat(array[i]);
            }
        }

        /// <summary>
        /// Deserialize bytes to a float[]
        /// </summary>
        public float[] GetFloatArray()
        {
            var size = GetInt32();

            if (size == 0)
                return new float[] { };

            // Same guard as GetInt32Array, using 4 bytes per float.
            if (size < 0 || size > (_length - _position) / sizeof(float))
                throw new IndexOutOfRangeException("NetworkMessage GetFloatArray() out of range.");

            var array = new float[size];
            for (int i = 0; i < size; ++i)
            {
                array[i] = GetFloat();
            }

            return array;
        }
    }
}
