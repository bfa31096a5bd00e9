using System;
using System.Collections.Generic;
using System.IO;

namespace Pelvira
{
	// The body of McStream that the first commit lacks: a tagged buffer. Each value is stored as its
	// TagType code, the length of its data and the data; Put* append, Get* read back in order and fail
	// (reading nothing) when the next value has another tag.
	public partial class McStream
	{
		MemoryStream m_data = new MemoryStream();
		long m_readPos;

		public McStream()
		{
		}

		/// <summary>A stream over data got from GetRawData/ToByteArray; null for null data.</summary>
		public static McStream FromRawData(byte[] data)
		{
			if (data == null)
				return null;
			McStream s = new McStream();
			s.m_data.Write(data, 0, data.Length);
			return s;
		}

		bool Put(TagType tag, Action<BinaryWriter> write)
		{
			MemoryStream item = new MemoryStream();
			write(new BinaryWriter(item));
			BinaryWriter w = new BinaryWriter(m_data);
			m_data.Position = m_data.Length;
			w.Write((byte)tag);
			w.Write((int)item.Length);
			item.WriteTo(m_data);
			return true;
		}

		bool Get<T>(TagType tag, Func<BinaryReader, T> read, out T value)
		{
			value = default(T);
			if (m_readPos + 5 > m_data.Length)
				return false;
			m_data.Position = m_readPos;
			BinaryReader r = new BinaryReader(m_data);
			if (r.ReadByte() != (byte)tag)
				return false;
			long end = m_data.Position + 4 + r.ReadInt32();
			value = read(r);
			m_readPos = end;
			return true;
		}

		public bool PutInt(int val) => Put(TagType.Int, w => w.Write(val));
		public bool GetInt(out int val) => Get(TagType.Int, r => r.ReadInt32(), out val);
		public bool PutI64(long val) => Put(TagType.Int64, w => w.Write(val));
		public bool GetI64(out long val) => Get(TagType.Int64, r => r.ReadInt64(), out val);
		public bool PutDouble(double val) => Put(TagType.Double, w => w.Write(val));
		public bool GetDouble(out double val) => Get(TagType.Double, r => r.ReadDouble(), out val);
		public bool PutBool(bool val) => Put(TagType.Bool, w => w.Write(val));
		public bool GetBool(out bool val) => Get(TagType.Bool, r => r.ReadBoolean(), out val);
		public bool PutString(string val) => val != null && Put(TagType.String, w => w.Write(val));
		public bool GetString(ref string val) => Get(TagType.String, r => r.ReadString(), out val);

		public bool PutGUID(Guid val) => Put(TagType.Guid, w => w.Write(val.ToByteArray()));
		public bool GetGUID(ref Guid val) => Get(TagType.Guid, r => new Guid(r.ReadBytes(16)), out val);

		public bool PutId(McObjectId id) => Put(TagType.Id, w => { w.Write(((Guid)id).ToByteArray()); w.Write(id.m_flags); });
		public bool GetId(ref McObjectId id) =>
			Get(TagType.Id, r => new McObjectId(new Guid(r.ReadBytes(16))) { m_flags = r.ReadInt32() }, out id);

		/// <summary>Opens a version block: the versions written here are read back by ReadVersionBlockStart.</summary>
		public bool PutVersion(short majorVersion, short minorVersion) =>
			Put(TagType.Version, w => { w.Write(majorVersion); w.Write(minorVersion); });
		public bool PutVersion(short majorVersion) => PutVersion(majorVersion, 0);

		public bool GetVersion(out short majorVersion, out short minorVersion)
		{
			bool ok = Get(TagType.Version, r => new[] { r.ReadInt16(), r.ReadInt16() }, out short[] v);
			majorVersion = ok ? v[0] : (short)0;
			minorVersion = ok ? v[1] : (short)0;
			return ok;
		}
		public bool GetVersion(out short majorVersion) => GetVersion(out majorVersion, out short _);

		public bool WriteVersionBlockEnd() => Put(TagType.VerBlkEnd, w => { });

		/// <summary>
		/// Closes the version block being read: values a newer version wrote after the ones read are
		/// skipped (SomeDataSkippedOnReading turns true). False when the stream holds no block end.
		/// </summary>
		public bool ReadVersionBlockEnd()
		{
			BinaryReader r = new BinaryReader(m_data);
			while (m_readPos + 5 <= m_data.Length)
			{
				m_data.Position = m_readPos;
				byte tag = r.ReadByte();
				m_readPos += 5 + r.ReadInt32();
				if (tag == (byte)TagType.VerBlkEnd)
					return true;
				m_bDataSkipped = true;
			}
			return false;
		}

		public bool _GetRawData(out byte[] data, bool platformIndependent)
		{
			data = m_data.ToArray();
			return true;
		}

		public bool _GetDataAsString(out string data, bool platformIndependent)
		{
			data = Convert.ToBase64String(m_data.ToArray());
			return true;
		}

		public byte[] ToByteArray(bool platformIndependent) => m_data.ToArray();

		public string ToString(bool platformIndependent) => Convert.ToBase64String(m_data.ToArray());

		public bool ToFile(string filePath, bool platformIndependent)
		{
			try { File.WriteAllBytes(filePath, m_data.ToArray()); return true; }
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException) { return false; }
		}

		/// <summary>
		/// Replaces the ids stored in the stream by the map; with autoFillReplacementMap an id the map
		/// lacks gets a new id, which is added to the map.
		/// </summary>
		public void ReplaceIDs(Dictionary<McObjectId, McObjectId> replacementMap, bool autoFillReplacementMap, bool reserved)
		{
			if (replacementMap == null)
				return;
			byte[] buf = m_data.GetBuffer();
			for (long pos = 0; pos + 5 <= m_data.Length; pos += 5 + BitConverter.ToInt32(buf, (int)pos + 1))
			{
				if (buf[pos] != (byte)TagType.Id)
					continue;
				byte[] g = new byte[16];
				Array.Copy(buf, pos + 5, g, 0, 16);
				McObjectId id = new McObjectId(new Guid(g)), newId;
				if (!replacementMap.TryGetValue(id, out newId))
				{
					if (!autoFillReplacementMap)
						continue;
					replacementMap[id] = newId = new McObjectId(Guid.NewGuid());
				}
				Array.Copy(((Guid)newId).ToByteArray(), 0, buf, pos + 5, 16);
			}
		}

		/// <summary>Releases the buffer.</summary>
		void ixz()
		{
			m_data.Dispose();
		}
	}
}
