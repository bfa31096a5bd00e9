/*
 * Describes a transform as an offset vector and three rotation angles in the XY, XZ and YZ planes.
 * Each setter ORs its bit into Flags, so Flags lists which parts were assigned.
 */
using System;

using Pelvira.Geometry;

namespace Pelvira.Bim
{
   public class JsTranslation
   {
      public JsTranslation()
      {
         Pelvira.Geometry.Vector3d offset = new Pelvira.Geometry.Vector3d(0.0, 0.0, 0.0);
         _Offset = offset;
         _RotationXY = 0.0f;
         _RotationXZ = 0.0f;
         // _Flags is not set here. As a uint field it starts at 0, so a new translation reports no
         // assigned parts even though the constructor wrote all four fields directly.
         _RotationYZ = 0.0f;
      }

      Pelvira.Geometry.Vector3d _Offset;
      float _RotationXY;
      float _RotationXZ;
      float _RotationYZ;

      uint _Flags;

      /// <summary>
      /// For example, setting Offset and RotationXZ gives Flags 0x0001 | 0x0004 = 0x0005.
      /// </summary>
      static uint Flag_Offset = 0x0001;
      static uint Flag_RotationXY = 0x0002;
      static uint Flag_RotationXZ = 0x0004;
      static uint Flag_RotationYZ = 0x0008;

      public Pelvira.Geometry.Vector3d Offset
      {
         get { return _Offset; }
         set
         {
            _Offset = value;
            _Flags |= Flag_Offset;
         }
      }
      public float RotationXY
      {
         get { return _RotationXY; }
         set
         {
            _RotationXY = value;
            _Flags |= Flag_RotationXY;
         }
      }
      public float RotationXZ
      {
         get { return _RotationXZ; }
         set
         {
            _RotationXZ = value;
            _Flags |= Flag_RotationXZ;
         }
      }
      public float RotationYZ
      {
         get { return _RotationYZ; }
         set
         {
            _RotationYZ = value;
            _Flags |= Flag_RotationYZ;
         }
      }

      public UInt32 Flags 
      {
         get { return _Flags; } 
         internal set { _Flags = value; } 
      }
   }
}
