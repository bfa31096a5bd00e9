// Stand-in for IconLib (System.Drawing.IconLib, not served by NuGet): MultiIcon.Load reads the icon
// groups (RT_GROUP_ICON with their RT_ICON images) out of the resources of a PE file (.dll/.exe).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace System.Drawing.IconLib
{
    /// <summary>One icon group of a library, by its resource name (or number).</summary>
    public class SingleIcon
    {
        public SingleIcon(string name, Icon icon)
        {
            Name = name;
            Icon = icon;
        }

        public string Name { get; }
        public Icon Icon { get; }
    }

    public class MultiIcon : List<SingleIcon>
    {
        private const int RtIcon = 3, RtGroupIcon = 14;

        /// <summary>
        /// Only PE files (.dll/.exe) are read here: any other file, an .ico included, throws
        /// InvalidDataException in this stub, while IconLib's Load also reads .ico files.
        /// </summary>
        public void Load(string fileName)
        {
            Clear();
            var b = File.ReadAllBytes(fileName);
            var pe = BitConverter.ToInt32(b, 0x3C);
            if (BitConverter.ToUInt32(b, pe) != 0x4550)
                throw new InvalidDataException("Not a PE file: " + fileName);
            int sections = BitConverter.ToUInt16(b, pe + 6), optSize = BitConverter.ToUInt16(b, pe + 20), opt = pe + 24;
            var dataDirs = opt + (BitConverter.ToUInt16(b, opt) == 0x20b ? 112 : 96);
            var rsrcRva = BitConverter.ToInt32(b, dataDirs + 2 * 8);
            if (rsrcRva == 0)
                return;
            int Offset(int rva)
            {
                for (var s = opt + optSize; s < opt + optSize + sections * 40; s += 40)
                {
                    int va = BitConverter.ToInt32(b, s + 12), size = Math.Max(BitConverter.ToInt32(b, s + 8), BitConverter.ToInt32(b, s + 16));
                    if (rva >= va && rva < va + size)
                        return rva - va + BitConverter.ToInt32(b, s + 20);
                }
                throw new InvalidDataException("Bad resource address in " + fileName);
            }
            var root = Offset(rsrcRva);
            // Entries of one resource directory: name (string or "#id" number) and offset of the child.
            IEnumerable<(string name, int id, int child)> Entries(int dir)
            {
                var count = BitConverter.ToUInt16(b, dir + 12) + BitConverter.ToUInt16(b, dir + 14);
                for (var i = 0; i < count; i++)
                {
                    var e = dir + 16 + i * 8;
                    uint name = BitConverter.ToUInt32(b, e), child = BitConverter.ToUInt32(b, e + 4);
                    var text = (name & 0x80000000) != 0
                        ? Encoding.Unicode.GetString(b, root + (int)(name & 0x7FFFFFFF) + 2, BitConverter.ToUInt16(b, root + (int)(name & 0x7FFFFFFF)) * 2)
                        : null;
                    yield return (text, text == null ? (int)name : -1, root + (int)(child & 0x7FFFFFFF));
                }
            }
            // First language of a named resource: its bytes.
            byte[] Data(int nameDir)
            {
                foreach (var lang in Entries(nameDir))
                {
                    var data = new byte[BitConverter.ToInt32(b, lang.child + 4)];
                    Array.Copy(b, Offset(BitConverter.ToInt32(b, lang.child)), data, 0, data.Length);
                    return data;
                }
                return null;
            }
            var images = new Dictionary<int, byte[]>();
            var groups = new List<(string, byte[])>();
            foreach (var type in Entries(root))
            {
                if (type.id != RtIcon && type.id != RtGroupIcon)
                    continue;
                foreach (var res in Entries(type.child))
                {
                    if (type.id == RtIcon)
                        images[res.id] = Data(res.child);
                    else
                        groups.Add((res.name ?? res.id.ToString(), Data(res.child)));
                }
            }
            foreach (var (name, group) in groups)
            {
                // GRPICONDIR entries (14 bytes, ending with the RT_ICON id) become ICONDIR entries
                // (16 bytes, ending with the image offset) of an .ico image.
                int count = BitConverter.ToUInt16(group, 4), offset = 6 + count * 16;
                var ico = new MemoryStream();
                var w = new BinaryWriter(ico);
                w.Write((short)0); w.Write((short)1); w.Write((short)count);
                var parts = new List<byte[]>();
                for (var i = 0; i < count; i++)
                {
                    var e = 6 + i * 14;
                    images.TryGetValue(BitConverter.ToUInt16(group, e + 12), out var image);
                    image = image ?? new byte[0];
                    w.Write(group, e, 8);
                    w.Write(image.Length);
                    w.Write(offset);
                    offset += image.Length;
                    parts.Add(image);
                }
                foreach (var part in parts)
                    w.Write(part);
                ico.Position = 0;
                Add(new SingleIcon(name, new Icon(ico)));
            }
        }
    }
}
