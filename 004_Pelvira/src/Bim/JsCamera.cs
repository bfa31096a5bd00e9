/*
 * Describes a camera as a position, three rotation angles in the XY, XZ and YZ planes, and a field
 * of view. As in the other Js classes, each setter ORs its own bit into Flags. Flags thus tells
 * which members were assigned rather than left at their defaults.
 */
using System;

using Pelvira.Geometry;

namespace Pelvira.Bim
{
   public class JsCamera
   {
      Pelvira.Geometry.Point3d _Position;
      float _RotationXY;
      float _RotationXZ;
      float _RotationYZ;
      float _FieldOfView;

      uint _Flags;

      static uint Flag_Position = 0x0001;
      static uint Flag_RotationXY = 0x0002;
      static uint Flag_RotationXZ = 0x0004;
      static uint Flag_RotationYZ = 0x0008;
      static uint Flag_FieldOfView = 0x0010;

      public Pelvira.Geometry.Point3d Position
      {
         get { return _Position; }
         set
         {
            _Position = value;
            _Flags |= Flag_Position;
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
      public float FieldOfView
      {
         get { return _FieldOfView; }
         set
         {
            _FieldOfView = value;
            _Flags |= Flag_FieldOfView;
         }
      }

      public UInt32 Flags
      {
         get { return _Flags; }
         // The setter is internal, so only code in this assembly can clear or overwrite the
         // recorded bits.
         internal set { _Flags = value; }
      }

      /// <summary>
      /// The defaults are the origin, zero rotations and a field of view of 60, with no flags set.
      /// An unassigned camera therefore reports Flags 0.
      /// </summary>
      public JsCamera()
      {
         Pelvira.Geometry.Point3d position = Pelvira.Geometry.Point3d.Origin;
         _Position = position;
         _RotationXY = 0.0f;
         _RotationXZ = 0.0f;
         _RotationYZ = 0.0f;
         _FieldOfView = 60.0f;
         _Flags = 0;
      }
   }
}
