/*
 * Holds static state for the program, chiefly a lookup table that maps int keys to strings and a
 * small reader that pulls little-endian integers and byte runs out of a stream. The static
 * constructor builds the table with a capacity computed from constants, bumps the counter and ORs
 * the Initialized bit into the flags. The table uses open addressing with linear probing over a
 * power-of-two bucket array and doubles the array once more than half the buckets are filled.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class StaticState
{
	private static short shortValue;

	private static StreamByteReader reader;

	private static byte[] data;

	/// <summary>
	/// The static constructor ORs the Initialized bit into this, so any bits already set are kept.
	/// </summary>
	private static StateFlags flags;

	private static int intValueA;

	private static int intValueB;

	private static int counter;

	private static byte[] buffer;

	/// <summary>
	/// Created once by the static constructor.
	/// </summary>
	private static IntStringTable table;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static StaticState()
	{
		int seed = -238683507;
		int offset = seed + -298564381;
		table = new IntStringTable((seed ^ 775931204) - offset);
		counter += 1 - ((-386823654 - seed) ^ offset);
		flags = StateFlags.Initialized | flags;
	}

	[DefaultMember("Item")]
	internal sealed class IntStringTable
	{
		private IntStringTable.Bucket[] buckets;

		private int count;

		public IntStringTable()
		{
			this.buckets = new IntStringTable.Bucket[16];
		}

		/// <summary>
		/// Picks the smallest power of two, at least 16, that is at least twice the capacity: 20
		/// gives 40, so 16 becomes 32 and then 64. If doubling overflows to a negative value, the
		/// loop stops and the size falls back to 16.
		/// </summary>
		public IntStringTable(int capacity)
		{
			int size = 16;
			capacity <<= 1;
			while (size < capacity && size > 0)
			{
				size <<= 1;
			}
			if (size < 0)
			{
				size = 16;
			}
			this.buckets = new IntStringTable.Bucket[size];
		}

		public int GetCount()
		{
			return this.count;
		}

		/// <summary>
		/// Rehashes every filled bucket into an array twice as large, using the new mask and linear
		/// probing, then recounts the entries. If doubling overflows, the table keeps its current
		/// size.
		/// </summary>
		private void Grow()
		{
			IntStringTable.Bucket[] array = this.buckets;
			int num = array.Length;
			int num2 = num * 2;
			if (num2 <= 0)
			{
				return;
			}
			IntStringTable.Bucket[] array2 = new IntStringTable.Bucket[num2];
			int num3 = 0;
			for (int i = 0; i < num; i++)
			{
				string s = array[i].Value;
				if (s != null)
				{
					int key = array[i].Key;
					int index = key & num2 - 1;
					while (true)
					{
						if (array2[index].Value == null)
						{
							array2[index].Value = s;
							array2[index].Key = key;
							num3++;
							break;
						}
						index++;
						if (index >= num2)
						{
							index = 0;
						}
					}
				}
			}
			this.buckets = array2;
			this.count = num3;
		}

		/// <summary>
		/// Probes from key masked by the length until it finds the key or reaches an empty bucket;
		/// a miss returns null.
		/// </summary>
		public string Find(int key)
		{
			IntStringTable.Bucket[] array = this.buckets;
			int num = array.Length;
			int index = key & num - 1;
			string result = null;
			while (true)
			{
				if (array[index].Key == key)
				{
					result = array[index].Value;
					break;
				}
				if (array[index].Value == null)
				{
					break;
				}
				index++;
				if (index >= num)
				{
					index = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// A matching key only replaces the value. A new key fills the first empty bucket and
		/// raises the count, and going past half the length triggers Grow: with 16 buckets, the
		/// ninth distinct key grows the array to 32.
		/// </summary>
		public void Put(int key, string value)
		{
			IntStringTable.Bucket[] array = this.buckets;
			int num = array.Length;
			int limit = num >> 1;
			int index = key & num - 1;
			while (true)
			{
				int existingKey = array[index].Key;
				bool isEmpty = array[index].Value == null;
				if (existingKey == key || isEmpty)
				{
					array[index].Value = value;
					if (isEmpty)
					{
						array[index].Key = key;
						this.count++;
						if (this.count > limit)
						{
							this.Grow();
						}
					}
					return;
				}
				index++;
				if (index >= num)
				{
					index = 0;
				}
			}
		}

		internal struct Bucket
		{
			public int Key;

			public string Value;
		}
	}

	private sealed class StreamByteReader
	{
		public StreamByteReader(Stream s)
		{
			this.stream = s;
			this.buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return this.stream;
		}

		/// <summary>
		/// Little-endian: bytes 0x34 then 0x12 give 0x1234.
		/// </summary>
		public short ReadInt16()
		{
			this.FillBuffer(2);
			return (short)((int)this.buffer[0] | (int)this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.FillBuffer(4);
			return (int)this.buffer[0] | (int)this.buffer[1] << 8 | (int)this.buffer[2] << 16 | (int)this.buffer[3] << 24;
		}

		private void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		/// <summary>
		/// A single byte goes through ReadByte, which reports end as -1. Longer reads loop, because
		/// Read may return fewer bytes than asked; a zero return before nbytes are gathered throws
		/// EndOfStreamException.
		/// </summary>
		private void FillBuffer(int nbytes)
		{
			int num = nbytes;
			if (num == 1)
			{
				int num2 = this.stream.ReadByte();
				bool flag = num2 == -1;
				if (flag)
				{
					this.ThrowEndOfStream();
				}
				this.buffer[0] = (byte)num2;
				return;
			}
			int num3 = 0;
			do
			{
				int num2 = this.stream.Read(this.buffer, num3, nbytes - num3);
				bool flag = num2 == 0;
				if (flag)
				{
					this.ThrowEndOfStream();
				}
				num3 += num2;
			} while (num3 < nbytes);
		}

		/// <summary>
		/// Clears both fields, so a second Close leaves the stream alone.
		/// </summary>
		public void Close()
		{
			Stream stream = this.stream;
			this.stream = null;
			bool flag = stream != null;
			if (flag)
			{
				stream.Close();
			}
			this.buffer = null;
		}

		/// <summary>
		/// Stops early when the stream ends and returns a trimmed copy holding only the bytes
		/// actually read.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			bool flag = count < 0;
			if (flag)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] array = new byte[count];
			int num = 0;
			do
			{
				int num2 = this.stream.Read(array, num, count);
				bool endReached = num2 == 0;
				if (endReached)
				{
					break;
				}
				num += num2;
				count -= num2;
			} while (count > 0);
			bool flag2 = num != array.Length;
			if (flag2)
			{
				byte[] array2 = new byte[num];
				Buffer.BlockCopy(array, 0, array2, 0, num);
				array = array2;
			}
			return array;
		}

		private Stream stream;

		private byte[] buffer;
	}
}
