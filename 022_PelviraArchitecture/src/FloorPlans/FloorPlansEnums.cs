namespace Pelvira.Architecture.FloorPlans
{
   class FloorPlansEnums
   {
      /// <summary>
      /// Whether a wall segment is straight or curved.
      /// </summary>
      public enum WallSegmentType
      {
         Linear,
         Arc
      }
      /// <summary>
      /// Stored as a byte, so values must fit in 0 to 255. The order sets each member's number, so
      /// reordering changes the meaning of stored values.
      /// </summary>
      public enum IfcDoorTypeOperationEnum : byte
      {
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that swings
         //     left when opening from the inside.
         SINGLE_SWING_LEFT,
         //
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that swings
         //     right when opening from the inside.
         SINGLE_SWING_RIGHT,
         //
         // Summary:
         //     A double door with two leaves that each swing side-by-side.
         DOUBLE_DOOR_SINGLE_SWING,
         //
         // Summary:
         //     A double door with one leaf that swings when opened, placed with the hinges
         //     on the opposite side (left) to the opening leaf.
         DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_LEFT,
         //
         // Summary:
         //     A double door with one leaf that swings when opened, placed with the hinges
         //     on the opposite side (right) to the opening leaf.
         DOUBLE_DOOR_SINGLE_SWING_OPPOSITE_RIGHT,
         //
         // Summary:
         //     A double door with two leaves that each swing on left hung hinges.
         DOUBLE_SWING_LEFT,
         //
         // Summary:
         //     A double door with two leaves that each swing on right hinges.
         DOUBLE_SWING_RIGHT,
         //
         // Summary:
         //     A double door with two independently swinging leaves.
         DOUBLE_DOOR_DOUBLE_SWING,
         //
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that slides
         //     to the left when opening from the inside.
         SLIDING_TO_LEFT,
         //
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that slides
         //     to the right when opening from the inside.
         SLIDING_TO_RIGHT,
         //
         // Summary:
         //     A double door with two leaves that each slide side-by-side.
         DOUBLE_DOOR_SLIDING,
         //
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that folds
         //     back when opened.
         FOLDING_TO_LEFT,
         //
         // Summary:
         //     A single door wider than the wall it is attached to, with one leaf that folds
         //     back when opened.
         FOLDING_TO_RIGHT,
         //
         // Summary:
         //     A double door with two leaves that each fold side-by-side.
         DOUBLE_DOOR_FOLDING,
         //
         // Summary:
         //     A single or double sided revolving door.
         REVOLVING,
         //
         // Summary:
         //     A single door that rolls up to leave the doorway open.
         ROLLINGUP,
         /// <summary>
         /// These two members have no descriptions. Inserting members before USERDEFINED changes
         /// the numbers of USERDEFINED and NOTDEFINED.
         /// </summary>
         SWING_FIXED_LEFT,
         SWING_FIXED_RIGHT,
         //
         // Summary:
         //     A user-defined operation.
         USERDEFINED,
         //
         // Summary:
         //     Unspecified operation type.
         NOTDEFINED
      }
   }
}
