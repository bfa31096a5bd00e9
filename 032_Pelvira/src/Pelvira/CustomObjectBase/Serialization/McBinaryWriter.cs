/*
 * Writes unsigned integers as 7-bit groups, low group first, with the high bit set on every byte
 * but the last.
 */
namespace Pelvira.CustomObjectBase.Serialization
{
   using System.IO;
   using System.Text;

   public class McBinaryWriter : BinaryWriter
   {
      public McBinaryWriter(Stream stream, Encoding encoding) : base(stream, encoding)
      {}

      public void Write7BitEncodedInt(int value)
      {
         // A negative value becomes a large uint and takes five bytes.
         this.Write7BitEncodedUInt((uint)value);
      }

      public void Write7BitEncodedUInt(uint value)
      {
         if (value >= 128U)
         {
            do
            {
               // The byte cast keeps the low 7 bits plus the continuation bit; 300 writes 0xAC,
               // then 2 at the end.
               this.Write((byte)(value | 128U));
               value = value >> 7;
            }
            while (value >= 128U);
         }

         this.Write((byte)value);
      }
   }
}
