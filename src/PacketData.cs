using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using zlib;

/// <summary>
/// The payload of one message. Push appends values and the Get methods read them back in the same
/// order from a read position; reading never changes the written bytes, so a packet can be sent
/// again. Wire forms (little-endian): byte 1, bool 1 (non-zero is true), short/ushort 2, uint 4,
/// double 8, string str16 (u16 char count + UTF-16LE chars, null is count 0), enum inside a record 1.
/// A Get past the end throws EndOfStreamException; GetType returns null/default instead.
/// </summary>
public class PacketData
{
	private byte[] mBuffer;
	private int mLength;
	private int mPosition;

	/// <summary>
	/// Public instance fields of each record type in declaration order, base class first.
	/// </summary>
	private static ConcurrentDictionary<Type, FieldInfo[]> s_RecordFields = new ConcurrentDictionary<Type, FieldInfo[]>();

	public PacketData()
	{
		mBuffer = new byte[64];
	}

	/// <summary>
	/// A packet holding a copy of count bytes of data, read from the start.
	/// </summary>
	public PacketData(byte[] data, int offset, int count)
	{
		mBuffer = new byte[Math.Max(count, 64)];
		Buffer.BlockCopy(data, offset, mBuffer, 0, count);
		mLength = count;
	}

	/// <summary>
	/// Number of bytes written.
	/// </summary>
	public int Length
	{
		get { return mLength; }
	}

	/// <summary>
	/// Read position.
	/// </summary>
	public int Position
	{
		get { return mPosition; }
	}

	/// <summary>
	/// Bytes not read yet.
	/// </summary>
	public int Remaining
	{
		get { return mLength - mPosition; }
	}

	/// <summary>
	/// Copy of all written bytes, read or not.
	/// </summary>
	public byte[] ToArray()
	{
		var data = new byte[mLength];
		Buffer.BlockCopy(mBuffer, 0, data, 0, mLength);
		return data;
	}

	/// <summary>
	/// Appends raw bytes, as a receive buffer does. The bytes already read are dropped first and the
	/// read position moves back to 0.
	/// </summary>
	public void Append(byte[] data, int offset, int count)
	{
		if (mPosition > 0)
		{
			Buffer.BlockCopy(mBuffer, mPosition, mBuffer, 0, mLength - mPosition);
			mLength -= mPosition;
			mPosition = 0;
		}
		var buffer = Reserve(count);
		Buffer.BlockCopy(data, offset, buffer, mLength - count, count);
	}

	internal byte[] RawBuffer
	{
		get { return mBuffer; }
	}

	/// <summary>
	/// Moves the read position forward over count bytes.
	/// </summary>
	internal void Skip(int count)
	{
		mPosition = Math.Min(mPosition + count, mLength);
	}

	#region Push
	public void Push(byte value)
	{
		Reserve(1)[mLength - 1] = value;
	}

	public void Push(bool value)
	{
		Push(value ? (byte)1 : (byte)0);
	}

	public void Push(short value)
	{
		Push((ushort)value);
	}

	public void Push(ushort value)
	{
		var buffer = Reserve(2);
		buffer[mLength - 2] = (byte)value;
		buffer[mLength - 1] = (byte)(value >> 8);
	}

	public void Push(uint value)
	{
		PushUInt64(value, 4);
	}

	public void Push(string value)
	{
		int count = value == null ? 0 : value.Length;
		Push((ushort)count);
		for (int i = 0; i < count; ++i)
		{
			Push((ushort)value[i]);
		}
	}

	/// <summary>
	/// 8-byte IEEE double. Named apart from Push so that no integer argument widens into it.
	/// </summary>
	public void PushDouble(double value)
	{
		PushUInt64((ulong)BitConverter.DoubleToInt64Bits(value), 8);
	}

	/// <summary>
	/// Writes a record the way GetType&lt;T&gt;(flag) reads it back.
	/// </summary>
	public void PushType<T>(T value, bool flag = false)
	{
		WriteValue(typeof(T), value, null, flag);
	}

	/// <summary>
	/// Deflates all written bytes in place (zlib, RFC 1950), the form DeCompress takes back, and
	/// moves the read position to 0.
	/// </summary>
	public void Compress()
	{
		var stream = new MemoryStream();
		var zStream = new ZOutputStream(stream, zlibConst.Z_DEFAULT_COMPRESSION);
		zStream.Write(mBuffer, 0, mLength);
		zStream.Close();
		mBuffer = stream.ToArray();
		mLength = mBuffer.Length;
		mPosition = 0;
	}

	private void PushUInt64(ulong value, int size)
	{
		var buffer = Reserve(size);
		for (int i = 0; i < size; ++i)
		{
			buffer[mLength - size + i] = (byte)(value >> (8 * i));
		}
	}

	/// <summary>
	/// Grows the buffer for count more bytes and counts them as written.
	/// </summary>
	private byte[] Reserve(int count)
	{
		if (mLength + count > mBuffer.Length)
		{
			Array.Resize(ref mBuffer, Math.Max(mBuffer.Length * 2, mLength + count));
		}
		mLength += count;
		return mBuffer;
	}
	#endregion

	#region Get
	public byte GetByte()
	{
		return Take(1)[mPosition - 1];
	}

	public bool GetBool()
	{
		return GetByte() != 0;
	}

	public short GetShort()
	{
		return (short)GetUShort();
	}

	public ushort GetUShort()
	{
		var buffer = Take(2);
		return (ushort)(buffer[mPosition - 2] | (buffer[mPosition - 1] << 8));
	}

	public uint GetUInt()
	{
		return (uint)GetUInt64(4);
	}

	public double GetDouble()
	{
		return BitConverter.Int64BitsToDouble((long)GetUInt64(8));
	}

	public string GetString()
	{
		int count = GetUShort();
		var chars = new char[count];
		for (int i = 0; i < count; ++i)
		{
			chars[i] = (char)GetUShort();
		}
		return new string(chars);
	}

	/// <summary>
	/// Reads a T written by PushType: its public instance fields in declaration order (get-only
	/// properties are not fields and are skipped); nested classes/structs inline, enums as one byte.
	/// flag true: every array and List carries a u16 count. flag false: arrays fill the arrays a
	/// fresh T already allocates, to their current length (an array the fresh T leaves null, a
	/// top-level array and a List still carry a u16 count).
	/// Returns null/default when the bytes run out; the read position is then at the end.
	/// </summary>
	public T GetType<T>(bool flag = false)
	{
		try
		{
			return (T)ReadValue(typeof(T), default(T), flag);
		}
		catch (EndOfStreamException)
		{
			mPosition = mLength;
			return default(T);
		}
	}

	/// <summary>
	/// Inflates the unread bytes in place with zlib (RFC 1950) and reads from the start of the
	/// inflated data.
	/// </summary>
	public void DeCompress()
	{
		var data = zlibUtils.DeCompress(mBuffer, mPosition, mLength - mPosition);
		mBuffer = data ?? new byte[0];
		mLength = mBuffer.Length;
		mPosition = 0;
	}

	private ulong GetUInt64(int size)
	{
		var buffer = Take(size);
		ulong value = 0;
		for (int i = 0; i < size; ++i)
		{
			value |= (ulong)buffer[mPosition - size + i] << (8 * i);
		}
		return value;
	}

	/// <summary>
	/// Moves the read position over count bytes and returns the buffer they are in.
	/// </summary>
	private byte[] Take(int count)
	{
		if (mLength - mPosition < count)
		{
			throw new EndOfStreamException("PacketData: " + count + " bytes wanted, " + (mLength - mPosition) + " left");
		}
		mPosition += count;
		return mBuffer;
	}
	#endregion

	#region Records
	private static FieldInfo[] GetRecordFields(Type type)
	{
		return s_RecordFields.GetOrAdd(type, t =>
		{
			var fields = new List<FieldInfo>();
			for (var current = t; current != null && current != typeof(object) && current != typeof(ValueType); current = current.BaseType)
			{
				var declared = current.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				Array.Sort(declared, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
				fields.InsertRange(0, declared);
			}
			return fields.ToArray();
		});
	}

	private static bool IsList(Type type)
	{
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
	}

	/// <summary>
	/// Reads a value of type; current is what a fresh instance holds there (sizes arrays when flag
	/// is false, and is filled in place).
	/// </summary>
	private object ReadValue(Type type, object current, bool flag)
	{
		if (type.IsEnum)
		{
			return Enum.ToObject(type, GetByte());
		}
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: return GetBool();
			case TypeCode.Byte: return GetByte();
			case TypeCode.SByte: return (sbyte)GetByte();
			case TypeCode.Int16: return GetShort();
			case TypeCode.UInt16: return GetUShort();
			case TypeCode.Char: return (char)GetUShort();
			case TypeCode.Int32: return (int)GetUInt64(4);
			case TypeCode.UInt32: return (uint)GetUInt64(4);
			case TypeCode.Int64: return (long)GetUInt64(8);
			case TypeCode.UInt64: return GetUInt64(8);
			case TypeCode.Single: return BitConverter.Int32BitsToSingle((int)GetUInt64(4));
			case TypeCode.Double: return GetDouble();
			case TypeCode.String: return GetString();
		}
		if (type.IsArray)
		{
			var elementType = type.GetElementType();
			var array = current as Array;
			int count = (flag || array == null) ? GetUShort() : array.Length;
			if (array == null || array.Length != count)
			{
				array = Array.CreateInstance(elementType, count);
			}
			for (int i = 0; i < count; ++i)
			{
				array.SetValue(ReadValue(elementType, array.GetValue(i), flag), i);
			}
			return array;
		}
		if (IsList(type))
		{
			var elementType = type.GetGenericArguments()[0];
			var list = (current as IList) ?? (IList)Activator.CreateInstance(type);
			list.Clear();
			int count = GetUShort();
			for (int i = 0; i < count; ++i)
			{
				list.Add(ReadValue(elementType, null, flag));
			}
			return list;
		}
		var record = current ?? Activator.CreateInstance(type);
		foreach (var field in GetRecordFields(type))
		{
			field.SetValue(record, ReadValue(field.FieldType, field.GetValue(record), flag));
		}
		return record;
	}

	/// <summary>
	/// Mirror of ReadValue; template is what a fresh instance holds there (only used when flag is
	/// false, to size arrays as the reader will). A null value is written as the template would be.
	/// </summary>
	private void WriteValue(Type type, object value, object template, bool flag)
	{
		if (value == null && type.IsValueType)
		{
			value = Activator.CreateInstance(type);
		}
		if (type.IsEnum)
		{
			Push((byte)Convert.ToInt64(value));
			return;
		}
		switch (Type.GetTypeCode(type))
		{
			case TypeCode.Boolean: Push((bool)value); return;
			case TypeCode.Byte: Push((byte)value); return;
			case TypeCode.SByte: Push((byte)(sbyte)value); return;
			case TypeCode.Int16: Push((short)value); return;
			case TypeCode.UInt16: Push((ushort)value); return;
			case TypeCode.Char: Push((ushort)(char)value); return;
			case TypeCode.Int32: PushUInt64((uint)(int)value, 4); return;
			case TypeCode.UInt32: Push((uint)value); return;
			case TypeCode.Int64: PushUInt64((ulong)(long)value, 8); return;
			case TypeCode.UInt64: PushUInt64((ulong)value, 8); return;
			case TypeCode.Single: PushUInt64((uint)BitConverter.SingleToInt32Bits((float)value), 4); return;
			case TypeCode.Double: PushDouble((double)value); return;
			case TypeCode.String: Push((string)value); return;
		}
		if (type.IsArray)
		{
			var elementType = type.GetElementType();
			var array = value as Array;
			var templateArray = flag ? null : template as Array;
			int count;
			if (templateArray == null)
			{
				count = array == null ? 0 : array.Length;
				Push((ushort)count);
			}
			else
			{
				count = templateArray.Length;
			}
			for (int i = 0; i < count; ++i)
			{
				var element = (array != null && i < array.Length) ? array.GetValue(i) : null;
				var elementTemplate = (templateArray != null && templateArray.Length == count) ? templateArray.GetValue(i) : null;
				WriteValue(elementType, element, elementTemplate, flag);
			}
			return;
		}
		if (IsList(type))
		{
			var elementType = type.GetGenericArguments()[0];
			var list = value as IList;
			int count = list == null ? 0 : list.Count;
			Push((ushort)count);
			for (int i = 0; i < count; ++i)
			{
				WriteValue(elementType, list[i], null, flag);
			}
			return;
		}
		if (flag == false && template == null)
		{
			template = Activator.CreateInstance(type);
		}
		if (value == null)
		{
			value = template ?? Activator.CreateInstance(type);
		}
		foreach (var field in GetRecordFields(type))
		{
			WriteValue(field.FieldType, field.GetValue(value), flag ? null : field.GetValue(template), flag);
		}
	}
	#endregion
}
