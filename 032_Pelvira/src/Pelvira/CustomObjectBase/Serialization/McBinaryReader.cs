/*
 * Reads integers stored as 7-bit groups, low group first, where a set high bit in a byte means
 * another byte follows.
 */
namespace Pelvira.CustomObjectBase.Serialization
{
   using System.IO;
   using System.Text;

   public class McBinaryReader : BinaryReader
   {
      public McBinaryReader(Stream stream, Encoding encoding) : base(stream, encoding)
      {}

      public int Read7BitEncodedInt()
      {
         // A five-byte encoding of a negative int comes back as the same bit pattern.
         return (int)this.Read7BitEncodedUInt();
      }

      public uint Read7BitEncodedUInt()
      {
         int shift;
         uint result = 0U;
         shift = 0;
         byte current;
         do
         {
            current = this.ReadByte();
            // Example: bytes 0xAC, 0x02 give 44 | (2 << 7) = 300.
            result = result | (uint)((current & 127) << shift);
            shift = shift + 7;
         }
         while ((current & 128) != 0);

         return result;
      }
   }
}
