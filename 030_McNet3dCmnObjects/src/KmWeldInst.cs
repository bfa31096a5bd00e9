/*
 * Models a set of weld seams as one drawing entity, each seam joining a pair of faces or edges of
 * solids and stored in m_weldData keyed by PairId. Seam curves get a cross-section contour in
 * CreateAllContours. OnUpdate then sweeps those contours into solids cached in m_3dImage, while in
 * 2D mode OnDraw builds outlines or an exploded conditional symbol. Grips, the OnEdit selection
 * loop and the property grid change m_weldData or the scalar settings and call TryModify so the
 * entity is rebuilt. Reactors on the joined solids queue changed pairs in m_pairIds for OnUpdate
 * to rebuild, and write/read store all state in one versioned stream block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.Geometry.ExGeometry;
using Pelvira.Symbols.Primitives;
using Pelvira.Symbols;
using Pelvira.Services;
using Pelvira.Mc3D;
using Pelvira.Mc3D.Topology;
using Pelvira.Graphics;
using Pelvira.ComponentModel;
using Pelvira.Drawing;
using Pelvira.Drawing.Ribbon;
using Pelvira.GeometryExternalApi;

using McNet3dCmnObjects.Resources;

namespace McNet3dCmnObjects
{
   /// <summary>
   /// Registers the class with the platform as a custom entity under this identifier, internal name
   /// and resource key for its display name.
   /// </summary>
   [CustomEntityAttribute("{5EB67E57-4431-4E2A-85A1-24DE7BB3B89d}",
       "KmWeldInst",
       "McKM.Resources.Strings.resources/WeldClsName")]
   public class KmWeldInst : McOverlappedBase, IMcDynamicProperties, IMcStreamSerializable
   {
      /// <summary>
      /// Full draws one closed outline per seam through Create2dWeldFullType; Conditional draws
      /// primitives exploded from a temporary McWeld symbol through Create2dWeldCondType.
      /// </summary>
      public enum DisplayType2D
      {
         Full,
         Conditional
      }

      /// <summary>
      /// Cylinder sweeps a full circle of radius m_WeldLeg. Sector sweeps an arc built in
      /// CreateAllContours that Sweep closes through its centre. Polyline builds no solid:
      /// Draw3DWelds draws only the seam curves, and OnUpdate returns before any rebuild.
      /// </summary>
      public enum DisplayType3D
      {
         Cylinder,
         Sector,
         Polyline
      }

      public enum TypeOfManufacture
      {
         Installation,
         Factory
      }

      /// <summary>
      /// Interrupted makes BuildInterruptedWelds keep pieces of length m_InterWeldLength, one every
      /// m_WeldPitch, and makes CalculateWeldLength count only those pieces.
      /// </summary>
      public enum LengthType
      {
         Solid,
         Interrupted
      }

      /// <summary>
      /// The WeldJoinType setter maps each value to a default symbol, and GetSymbolsArrByJoinType
      /// maps it to a symbol-name prefix, so a new value needs a case in both places.
      /// </summary>
      public enum JointType
      {
         ButtJoint,
         CornerJoint,
         LapJoint,
         OverlayJoint
      }

      /// <summary>
      /// CreateNoteText builds the text for each value. WeldLegWithoutNote alone is drawn as a
      /// plain text object (ShowLegWithoutNote) rather than a leader note, which is why switching
      /// to or from it forces a full rebuild.
      /// </summary>
      public enum WeldNoteTypes
      {
         WeldLegWithNote,
         WeldLegWithoutNote,
         Weld_Stand_JoinType_WeldMethod_Leg_Length,
         Weld_Stand_JoinType_Leg,
         Weld_Stand_Leg
      }

      public enum WeldingMethods
      {
         WeldMethodManualArc,
         WeldMethodCarbonDioxide,
         WeldMethodIN,
         WeldMethodINp,
         WeldMethodIP,
         WeldMethodUP
      }

      public enum WeldStandarts
      {
         WeldStandart2,
         WeldStandart3
      }

      /// <summary>
      /// Welding methods allowed under each standard. The WeldStandart setter resets
      /// m_WeldingMethod to the first allowed entry when the current one is not listed, the
      /// WeldingMethod property offers only these entries, and onCreate takes its default standard
      /// and method from the First() entry.
      /// </summary>
      private static readonly Dictionary<WeldStandarts, List<WeldingMethods>> GOSTToWeldingMethods =
            new Dictionary<WeldStandarts, List<WeldingMethods>>()
              {
                  { WeldStandarts.WeldStandart2, new List<WeldingMethods>
                    {
                        WeldingMethods.WeldMethodCarbonDioxide,
                        WeldingMethods.WeldMethodIN, WeldingMethods.WeldMethodINp,
                        WeldingMethods.WeldMethodIP, WeldingMethods.WeldMethodUP
                    }
                  },
                  { WeldStandarts.WeldStandart3, new List<WeldingMethods>
                    {
                        WeldingMethods.WeldMethodManualArc
                    }
                  }
              };

      private List<McObjectId> weldIds;
      /// <summary>
      /// Facet preview of the swept solids. OnUpdate rebuilds it only when the Geometry change bit
      /// is set and the new body is not empty, Draw3DWelds draws it, and write/read store it behind
      /// a presence flag.
      /// </summary>
      private McCxImage m_3dImage;
      /// <summary>
      /// Name/value overrides for the conditional symbol parameters. CreatePropsForCondWeld adds an
      /// entry the first time it meets a parameter name, SetPropertyValue edits entries by name,
      /// and EditCondWeldProps applies them to a McWeld.
      /// </summary>
      private List<CondWeldProperty> m_CondWeldProps;
      /// <summary>
      /// Expected to be one of GOSTToWeldingMethods[m_WeldStandart]; only the WeldStandart setter
      /// enforces that.
      /// </summary>
      private WeldingMethods m_WeldingMethod;
      /// <summary>
      /// Index into McWeld.getAllWeldTypes(), chosen by SetCondWeldType or the WeldCondType
      /// property.
      /// </summary>
      private int m_CondWeldType;
      private bool m_bShowGrips;
      /// <summary>
      /// When true, and the display is Cylinder, BuildSolidWelds adds a sphere of radius m_WeldLeg
      /// at both ends of every seam.
      /// </summary>
      private bool m_bShowRounding;
      /// <summary>
      /// String form of the entity ID. It is set on the first update that has a valid ID and
      /// refreshed on OnDuplicate so a copy does not keep its source's value. OnEventEx fails while
      /// it is null.
      /// </summary>
      private string m__strID;
      /// <summary>
      /// Toggled together with the seam's own MirrorCondWeldDirection by the direction grip, and
      /// persisted.
      /// </summary>
      private bool m_bMirrorCondWeld;
      /// <summary>
      /// Pairs whose faces changed or moved. OnPersistentReactor and OnEvent(OnTransformation) fill
      /// it, and OnUpdate passes it to RebuildWelds and then clears it.
      /// </summary>
      private HashSet<PairId> m_pairIds;
      /// <summary>
      /// Temporary highlight graphics used while OnEdit runs; every mouse-move handler calls
      /// HideAll before drawing again.
      /// </summary>
      private McTransientGraphics m_tg;

      /// <summary>
      /// The chained two-argument constructor already runs onCreate, and this body runs it once
      /// more with no flags, so every field ends at its onCreate default.
      /// </summary>
      public KmWeldInst() : this(CreateObjectFlags.None, ObjectOverlays.OverlayModeEnum.BordersAreAlwaysCut)
      {
         onCreate(CreateObjectFlags.None);
      }

      public KmWeldInst(CreateObjectFlags flags) : this(flags, ObjectOverlays.OverlayModeEnum.BordersAreAlwaysCut)
      {
         onCreate(flags);
      }

      /// <summary>
      /// The overlay mode goes to the base class first; onCreate then sets OverlayMode to
      /// BordersAreAlwaysCut along with the other defaults.
      /// </summary>
      public KmWeldInst(CreateObjectFlags flags, ObjectOverlays.OverlayModeEnum mode) : base(mode)
      {
         onCreate(flags);
      }

      #region Строки проперти
      /// <summary>
      /// Converts the enum to the resource string shown in the property grid. An unknown value
      /// yields the Installation string and false. The string must differ from every other option,
      /// because TypeOfManufactoryConvertToEnum maps it back by exact equality.
      /// </summary>
      private bool TypeOfManufactoryConvertToString(TypeOfManufacture typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.Installation;

         switch (typeContent)
         {
            case TypeOfManufacture.Installation:
               strTypeContent = Strings.Installation;
               return true;
            case TypeOfManufacture.Factory:
               strTypeContent = Strings.Factory;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse of the converter above. The out value starts as Installation, so an unmatched
      /// string still leaves Installation in place and returns false; callers in _SetPropertyValue
      /// ignore the return value and apply whatever is in the out value.
      /// </summary>
      private bool TypeOfManufactoryConvertToEnum(string strTypeContent,
          out TypeOfManufacture typeContent)
      {
         typeContent = TypeOfManufacture.Installation;
         if (strTypeContent == Strings.Installation)
            return true;

         if (strTypeContent == Strings.Factory)
         {
            typeContent = TypeOfManufacture.Factory;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Converts a joint type to its resource string. Besides the grid, SetCondWeldType searches
      /// template names for this string with its last two characters dropped.
      /// </summary>
      private bool JoinTypefactoryConvertToString(JointType typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.ButtJoint;

         switch (typeContent)
         {
            case JointType.ButtJoint:
               strTypeContent = Strings.ButtJoint;
               return true;

            case JointType.LapJoint:
               strTypeContent = Strings.LapJoint;
               return true;

            case JointType.CornerJoint:
               strTypeContent = Strings.CornerJoint;
               return true;

            case JointType.OverlayJoint:
               strTypeContent = Strings.OverlayJoint;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping by exact comparison with the same resource strings. An unmatched string
      /// leaves ButtJoint and returns false.
      /// </summary>
      private bool JoinTypeConvertToEnum(string strTypeContent,
         out JointType typeContent)
      {
         typeContent = JointType.ButtJoint;
         if (strTypeContent == Strings.ButtJoint)
            return true;

         if (strTypeContent == Strings.LapJoint)
         {
            typeContent = JointType.LapJoint;
            return true;
         }

         if (strTypeContent == Strings.CornerJoint)
         {
            typeContent = JointType.CornerJoint;
            return true;
         }

         if (strTypeContent == Strings.OverlayJoint)
         {
            typeContent = JointType.OverlayJoint;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Converts a length type to its resource string. SetCondWeldType also uses this string,
      /// shortened by two characters, to pick a conditional template.
      /// </summary>
      private bool LengthTypefactoryConvertToString(LengthType typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.Solid;

         switch (typeContent)
         {
            case LengthType.Solid:
               strTypeContent = Strings.Solid;
               return true;

            case LengthType.Interrupted:
               strTypeContent = Strings.Interrupted;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping. Unmatched text leaves Solid and returns false, and _SetPropertyValue
      /// writes the out value straight into m_lengthType.
      /// </summary>
      private bool LengthTypeConvertToEnum(string strTypeContent,
         out LengthType typeContent)
      {
         typeContent = LengthType.Solid;
         if (strTypeContent == Strings.Solid)
            return true;

         if (strTypeContent == Strings.Interrupted)
         {
            typeContent = LengthType.Interrupted;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Converts a welding method to its resource string. WeldMethodCarbonDioxide maps to the
      /// string named WeldMethodInCarbonDioxide, and WeldingMethodConvertToEnum uses that same
      /// pairing.
      /// </summary>
      private bool WeldingMethodConvertToString(WeldingMethods typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.WeldMethodIN;

         switch (typeContent)
         {
            case WeldingMethods.WeldMethodIN:
               strTypeContent = Strings.WeldMethodIN;
               return true;

            case WeldingMethods.WeldMethodINp:
               strTypeContent = Strings.WeldMethodINp;
               return true;

            case WeldingMethods.WeldMethodIP:
               strTypeContent = Strings.WeldMethodIP;
               return true;

            case WeldingMethods.WeldMethodUP:
               strTypeContent = Strings.WeldMethodUP;
               return true;

            case WeldingMethods.WeldMethodCarbonDioxide:
               strTypeContent = Strings.WeldMethodInCarbonDioxide;
               return true;

            case WeldingMethods.WeldMethodManualArc:
               strTypeContent = Strings.WeldMethodManualArc;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping; unmatched text leaves WeldMethodIN and returns false. Because the
      /// "WeldingMethod" case writes straight into m_WeldingMethod, the result is not checked
      /// against GOSTToWeldingMethods.
      /// </summary>
      private bool WeldingMethodConvertToEnum(string strTypeContent,
         out WeldingMethods typeContent)
      {
         typeContent = WeldingMethods.WeldMethodIN;
         if (strTypeContent == Strings.WeldMethodIN)
            return true;

         if (strTypeContent == Strings.WeldMethodINp)
         {
            typeContent = WeldingMethods.WeldMethodINp;
            return true;
         }

         if (strTypeContent == Strings.WeldMethodIP)
         {
            typeContent = WeldingMethods.WeldMethodIP;
            return true;
         }

         if (strTypeContent == Strings.WeldMethodUP)
         {
            typeContent = WeldingMethods.WeldMethodUP;
            return true;
         }

         if (strTypeContent == Strings.WeldMethodInCarbonDioxide)
         {
            typeContent = WeldingMethods.WeldMethodCarbonDioxide;
            return true;
         }

         if (strTypeContent == Strings.WeldMethodManualArc)
         {
            typeContent = WeldingMethods.WeldMethodManualArc;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Converts a standard to its resource string. The same string goes into note text and into
      /// the weld-mass table lookup in CalculateWeldMass, so changing it affects both.
      /// </summary>
      private bool WeldStandartConvertToString(WeldStandarts typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.WeldGOST2;

         switch (typeContent)
         {
            case WeldStandarts.WeldStandart2:
               strTypeContent = Strings.WeldGOST2;
               return true;

            case WeldStandarts.WeldStandart3:
               strTypeContent = Strings.WeldGOST3;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping; unmatched text leaves WeldStandart2 and returns false.
      /// </summary>
      private bool WeldStandartConvertToEnum(string strTypeContent,
         out WeldStandarts typeContent)
      {
         typeContent = WeldStandarts.WeldStandart2;
         if (strTypeContent == Strings.WeldGOST2)
            return true;

         if (strTypeContent == Strings.WeldGOST3)
         {
            typeContent = WeldStandarts.WeldStandart3;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Maps false to the No string and true to the Yes string; both branches return true.
      /// </summary>
      private bool ShowNoteConvertToString(bool typeContent, out string strTypeContent)
      {
         strTypeContent = Strings.No;

         if (!typeContent)
            return true;

         if (typeContent)
         {
            strTypeContent = Strings.Yes;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse of ShowNoteConvertToString; any other text yields false in the out value and a
      /// false return.
      /// </summary>
      private bool ShowNoteConvertToBool(string strTypeContent, out bool typeContent)
      {
         typeContent = false;
         if (strTypeContent == Strings.No)
            return true;

         if (strTypeContent == Strings.Yes)
         {
            typeContent = true;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Builds the grid label for a note layout by joining resource words with '-', for example
      /// Standard-WeldJointType-WeldLeg for Weld_Stand_JoinType_Leg. NoteContentConvertToEnum
      /// rebuilds the same concatenations to map labels back, so the words, their order and the
      /// separator must change in both methods together.
      /// </summary>
      private bool NoteContentConvertToString(WeldNoteTypes typeContent,
          out string strTypeContent)
      {
         StringBuilder buff = new StringBuilder();

         switch (typeContent)
         {
            case WeldNoteTypes.WeldLegWithoutNote:
               buff.Append(Strings.WeldLegWithoutNote);
               break;

            case WeldNoteTypes.WeldLegWithNote:
               buff.Append(Strings.WeldLeg);
               break;

            case WeldNoteTypes.Weld_Stand_Leg:
               buff.Append(Strings.Standard).Append('-').Append(Strings.WeldLeg);
               break;

            case WeldNoteTypes.Weld_Stand_JoinType_Leg:
               buff.Append(Strings.Standard).Append('-').
                    Append(Strings.WeldJointType).Append('-').
                    Append(Strings.WeldLeg);
               break;

            case WeldNoteTypes.Weld_Stand_JoinType_WeldMethod_Leg_Length:
               buff.Append(Strings.Standard).Append('-').
                    Append(Strings.WeldJointType).Append('-').
                    Append(Strings.WeldingMethod).Append('-').
                    Append(Strings.WeldLeg).Append('-').
                    Append(Strings.WeldLength);
               break;

            default: strTypeContent = string.Empty; return false;
         }

         strTypeContent = buff.ToString();
         return true;
      }

      /// <summary>
      /// Matches the label against each concatenation built the same way as in
      /// NoteContentConvertToString. Unmatched text leaves WeldLegWithoutNote in the out value and
      /// returns false.
      /// </summary>
      private bool NoteContentConvertToEnum(string strTypeContent,
         out WeldNoteTypes typeContent)
      {
         typeContent = WeldNoteTypes.WeldLegWithoutNote;
         if (strTypeContent == Strings.WeldLegWithoutNote)
            return true;

         if (strTypeContent == Strings.WeldLeg)
         {
            typeContent = WeldNoteTypes.WeldLegWithNote;
            return true;
         }

         if (strTypeContent == Strings.Standard + "-" + Strings.WeldLeg)
         {
            typeContent = WeldNoteTypes.Weld_Stand_Leg;
            return true;
         }

         if (strTypeContent == Strings.Standard + "-" +
                               Strings.WeldJointType + "-" +
                               Strings.WeldLeg)
         {
            typeContent = WeldNoteTypes.Weld_Stand_JoinType_Leg;
            return true;
         }

         if (strTypeContent == Strings.Standard + "-" +
                               Strings.WeldJointType + "-" +
                               Strings.WeldingMethod + "-" +
                               Strings.WeldLeg + "-" +
                               Strings.WeldLength)
         {
            typeContent = WeldNoteTypes.Weld_Stand_JoinType_WeldMethod_Leg_Length;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Full maps to the FullView string and Conditional to the SchematicView string.
      /// </summary>
      private bool DisplayType2DConvertToString(DisplayType2D typeContent,
          out string strTypeContent)
      {
         strTypeContent = Strings.FullView;

         switch (typeContent)
         {
            case DisplayType2D.Full:
               strTypeContent = Strings.FullView;
               return true;

            case DisplayType2D.Conditional:
               strTypeContent = Strings.SchematicView;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping; unmatched text leaves Full and returns false.
      /// </summary>
      private bool DisplayType2DConvertToEnum(string strTypeContent,
         out DisplayType2D typeContent)
      {
         typeContent = DisplayType2D.Full;
         if (strTypeContent == Strings.FullView)
            return true;

         if (strTypeContent == Strings.SchematicView)
         {
            typeContent = DisplayType2D.Conditional;
            return true;
         }

         return false;
      }

      /// <summary>
      /// Converts a 3D display type to its grid string.
      /// </summary>
      private bool DisplayType3DConvertToString(DisplayType3D typeContent,
           out string strTypeContent)
      {
         strTypeContent = Strings.Cylinder;

         switch (typeContent)
         {
            case DisplayType3D.Cylinder:
               strTypeContent = Strings.Cylinder;
               return true;

            case DisplayType3D.Sector:
               strTypeContent = Strings.Sector;
               return true;

            case DisplayType3D.Polyline:
               strTypeContent = Strings.Polyline;
               return true;
         }

         return false;
      }

      /// <summary>
      /// Reverse mapping; unmatched text leaves Cylinder and returns false.
      /// </summary>
      private bool DisplayType3DConvertToEnum(string strTypeContent,
         out DisplayType3D typeContent)
      {
         typeContent = DisplayType3D.Cylinder;
         if (strTypeContent == Strings.Cylinder)
            return true;

         if (strTypeContent == Strings.Sector)
         {
            typeContent = DisplayType3D.Sector;
            return true;
         }

         if (strTypeContent == Strings.Polyline)
         {
            typeContent = DisplayType3D.Polyline;
            return true;
         }

         return false;
      }

      #endregion strToEnum

      /// <summary>
      /// Создаение сварного шва при вставке
      /// </summary>
      /// <returns></returns>
      public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
      {
         // The entity is added to the current document before anything else, so the reactors
         // registered below refer to a valid ID. Data that is missing or empty then fails with
         // e_Fail. SeparateWeldSegments checks only for e_Fail, so any other return value counts
         // as placed.
         if (!DbEntity.AddToCurrentDocument())
            return hresult.e_Fail;

         if (m_weldData == null)
            return hresult.e_Fail;

         if (m_weldData.mWelds.Count < 1)
            return hresult.e_Fail;

         if (m_weldData.mWelds.Count > 0)
         {
            TryModify();
            // Registers this entity as a reactor on the solid owning each face of every pair, so
            // OnPersistentReactor hears when either solid changes, is cloned or is erased.
            foreach (var item in m_weldData.mWelds)
            {
               var id = item.Key;
               var solidId = id.FirstParent.ParentId;
               solidId.GetObjectOfType<McDbEntity>().AddReactor(ID, false);
               solidId = id.SecondParent.ParentId;
               solidId.GetObjectOfType<McDbEntity>().AddReactor(ID, false);
            }

            // Contours are computed only after the reactors are in place. CreateAllContours also
            // fills an unset leg from the plate thickness and reorders the seams.
            CreateAllContours();

            return hresult.e_NotImplemented;
         }

         return hresult.e_Fail;
      }

      /// <summary>
      /// Копирует все данные из другого объекта КМ, кроме данных о сварных швах
      /// </summary>
      /// <param name="weld"></param>
      public void CopyAllProperties(KmWeldInst weld)
      {
         // Copies only the settings, never the seams. The weld data, note and text IDs, m_3dImage,
         // m__strID and the mirror flag stay as they are on this object. The override list is
         // copied into a new list, so adding or removing entries on one object does not change the
         // other.
         if (weld == null)
            return;

         TryModify();

         m_Is3d = weld.m_Is3d;
         m_WeldLeg = weld.m_WeldLeg;
         m_WeldLength = weld.m_WeldLength;
         m_InterWeldLength = weld.m_InterWeldLength;
         m_WeldPitch = weld.m_WeldPitch;
         m_CondWeldProps = weld.m_CondWeldProps != null ?
                           new List<CondWeldProperty>(weld.m_CondWeldProps) : null;
         m_lengthType = weld.m_lengthType;
         m_manufType = weld.m_manufType;
         m_joinType = weld.m_joinType;
         m_currentSymbol = weld.m_currentSymbol;
         m_bShowNote = weld.m_bShowNote;
         m_WeldNoteType = weld.m_WeldNoteType;
         m_WeldingMethod = weld.m_WeldingMethod;
         m_CondWeldType = weld.m_CondWeldType;
         m_DisplayType2D = weld.m_DisplayType2D;
         m_WeldStandart = weld.m_WeldStandart;
         m_DisplayType3D = weld.m_DisplayType3D;
         m_bShowGrips = weld.m_bShowGrips;
         m_bShowRounding = weld.m_bShowRounding;
         m_bIncludeInSpecification = weld.m_bIncludeInSpecification;
      }

      /// <summary>
      /// Устанавливает длину прерывиста и шаг, если они являются дефолтными
      /// </summary>
      private void SetParamsInterrWeld()
      {
         // Default spacing for interrupted seams: pieces one twentieth of the total seam length,
         // placed at twice that pitch. For example, m_WeldLength 200 gives pieces of 10 on a pitch
         // of 20. While m_WeldLength is still 0 both values become 0.
         m_InterWeldLength = m_WeldLength / 20;
         m_WeldPitch = m_InterWeldLength * 2;
      }

      /// <summary>
      /// Разбиение массива кривых в прерывистом шве 
      /// на кривые длиной равной длине прерывистого шва
      /// </summary>
      /// <param name="curves"></param>
      /// <returns></returns>
      private List<Curve3d> GetSplitCurves(List<Curve3d> curves)
      {
         // Splits consecutive seam curves into interrupted-weld pieces. The walk alternates
         // between laying a piece of sparLength (parallel false) and skipping a gap of m_WeldPitch
         // minus m_InterWeldLength (parallel true). Only pieces are returned; gaps are dropped.
         // When a curve ends partway through a piece or gap and the next curve starts at its end
         // point, the remaining length carries over to that curve. Otherwise the state resets to a
         // fresh piece.
         List<Curve3d> splitCurves = new List<Curve3d>();

         if (curves != null)
         {
            double sparLength = m_InterWeldLength;
            double lateralPartLength = m_WeldPitch - m_InterWeldLength;

            Curve3d latCur = null, sparCur = null, tempCur;
            bool parallel = false;

            // Example with inter length 10, pitch 30 and one line of length 75: pieces [0,10],
            // [30,40] and [60,70] are kept, and the walk stops when the 20-unit gap no longer fits
            // in the remaining 5.
            for (int idCur = 0; idCur < curves.Count; idCur++)
            {
               tempCur = curves[idCur];
               bool bDone = false;
               if (tempCur == null)
                  continue;
               
               while (true)
               {
                  // Distances are measured from the current start point of tempCur, which becomes
                  // the leftover part after every split.
                  double startPointParam = tempCur.ParamOf(tempCur.StartPoint, WeldUtil.Tol);

                  if (!parallel)
                  {
                     // The piece ends strictly inside this curve: split there, keep the first
                     // part, then fall through to the gap branch on the remainder in the same
                     // pass.
                     if (Util.FLT(sparLength, tempCur.LengthOfCurve, WeldUtil.dTol))
                     {
                        startPointParam = tempCur.ParamAtLength(startPointParam, sparLength);
                        // A split parameter outside the curve stops work on this curve without
                        // marking it done, so the current piece/gap state carries on into the next
                        // curve.
                        if (!tempCur.IsOn(startPointParam))
                           break;

                        tempCur.GetSplitCurves(startPointParam, ref sparCur, ref latCur);

                        splitCurves.Add(sparCur);
                        tempCur = latCur;
                        sparLength = m_InterWeldLength;
                        lateralPartLength = m_WeldPitch - m_InterWeldLength;
                        parallel = true;
                     }
                     else
                     {
                        // The remaining curve is not longer than the piece still owed, so it is
                        // kept whole. If the next curve continues from its end, the piece goes on
                        // there with the remaining length (sparLength minus this length).
                        splitCurves.Add(tempCur);

                        if (idCur + 1 == curves.Count)
                        {
                           bDone = true;
                           break;
                        }
                        else
                        {
                           if (curves[idCur].EndPoint.
                                IsEqualTo(curves[idCur + 1].StartPoint, WeldUtil.Tol))
                           {
                              sparLength -= tempCur.LengthOfCurve;
                              parallel = false;
                              break;
                           }
                           else
                           {
                              bDone = true;
                              break;
                           }
                        }
                     }
                  }

                  if (parallel)
                  {
                     // The gap ends inside the curve: drop the gap part and continue laying a new
                     // piece on the rest. A gap that reaches past the curve end is carried over to
                     // a contiguous next curve with lateralPartLength reduced.
                     if (Util.FLT(lateralPartLength, tempCur.LengthOfCurve, WeldUtil.dTol))
                     {
                        startPointParam = tempCur.ParamAtLength(startPointParam, lateralPartLength);
                        if (!tempCur.IsOn(startPointParam))
                           break;

                        tempCur.GetSplitCurves(startPointParam, ref latCur, ref sparCur);
                        tempCur = sparCur;
                        sparLength = m_InterWeldLength;
                        lateralPartLength = m_WeldPitch - m_InterWeldLength;
                        parallel = false;
                        continue;
                     }
                     else
                     {
                        if (idCur + 1 == curves.Count)
                        {
                           bDone = true;
                           break;
                        }
                        else
                        {
                           if (curves[idCur].EndPoint.
                               IsEqualTo(curves[idCur + 1].StartPoint, WeldUtil.Tol))
                           {
                              lateralPartLength -= tempCur.LengthOfCurve;
                              parallel = true;
                              break;
                           }
                           else
                           {
                              bDone = true;
                              break;
                           }
                        }
                     }
                  }
               }

               // A finished chain, meaning the last curve or a break in contiguity, restarts the
               // pattern with a full piece on the next curve.
               if (bDone)
               {
                  sparLength = m_InterWeldLength;
                  lateralPartLength = m_WeldPitch - m_InterWeldLength;
                  parallel = false;
               }
            }
         }

         return splitCurves;
      }

      /// <summary>
      /// Сортирует швы в порятке - первым всегда идёт шов,
      /// к которому ни слева, ни справа не приставлен другой шов
      /// </summary>
      /// <param name="tempData"></param>
      /// <param name="rightWeldsKeys"></param>
      /// <param name="singleWeldsKeys"></param>
      /// <returns></returns>
      private bool SortAndReverseWelds(WeldData tempData,
          out List<PairId> rightWeldsKeys,
          out List<PairId> singleWeldsKeys)
      {
         // Orders the seams into end-to-start chains and orients each one. A chain start is a seam
         // whose end touches another seam while its start touches none; a seam touched only at its
         // start is reversed to become a start. Seams touching nothing go to singleWeldsKeys. The
         // outer scan stops at the first start it finds; any seams it has not reached stay in
         // copyData and are handled by the recursive call below.
         WeldData copyData = new WeldData(tempData.mWelds, 1);
         rightWeldsKeys = new List<PairId>();
         singleWeldsKeys = new List<PairId>();

         foreach (var value in copyData.mWelds)
         {
            bool rightWeld = false;
            bool leftWeld = false;

            var weld1 = value.Value.WeldGeom;

            foreach (var value2 in copyData.mWelds)
            {
               if (value.Key.Equals(value2.Key))
                  continue;

               var weld2 = value2.Value.WeldGeom;

               // A weld touches another at its end when its end point meets either endpoint of the
               // other seam, within WeldUtil.Tol.
               if (weld1.EndPoint.IsEqualTo(weld2.StartPoint, WeldUtil.Tol))
                  rightWeld = true;
               else if (weld1.EndPoint.IsEqualTo(weld2.EndPoint, WeldUtil.Tol))
                  rightWeld = true;

               if (weld1.StartPoint.IsEqualTo(weld2.EndPoint, WeldUtil.Tol))
                  leftWeld = true;
               else if (weld1.StartPoint.IsEqualTo(weld2.StartPoint, WeldUtil.Tol))
                  leftWeld = true;
            }

            if (rightWeld && !leftWeld)
            {
               rightWeldsKeys.Add(value.Key);
               break;
            }

            // The contour sits at a seam's start, so before reversing, MoveContour computes a copy
            // placed at the opposite end; after ReverseParam that end is the new start. The
            // reversal and the moved contour are applied to the entries in both tempData and
            // copyData.
            if (!rightWeld && leftWeld)
            {
               Pelvira.Geometry.CircArc3d tempCont = new CircArc3d(MoveContour(tempData.mWelds[value.Key]));

               tempData.mWelds[value.Key].WeldGeom.ReverseParam();
               tempData.mWelds[value.Key].Contour = new CircArc3d(tempCont);
               copyData.mWelds[value.Key].WeldGeom.ReverseParam();
               copyData.mWelds[value.Key].Contour = new CircArc3d(tempCont);

               rightWeldsKeys.Add(value.Key);
               break;
            }

            if (!rightWeld && !leftWeld)
               singleWeldsKeys.Add(value.Key);

         }

         // A closed loop touches neighbours at both ends of every seam, so no start is found; the
         // first seam in tempData then serves as the start.
         if (rightWeldsKeys.Count == 0 && singleWeldsKeys.Count == 0 && copyData.mWelds.Count > 0)
         {
            rightWeldsKeys.Add(tempData.mWelds.First().Key);
         }

         foreach (var pairId in singleWeldsKeys)
            copyData.mWelds.Remove(pairId);

         // rightWeldsKeys grows inside this loop, so the loop follows the chain. Each pass removes
         // the current seam from copyData and appends the seam whose start meets its end, or a
         // seam whose end meets it, which is then reversed with its contour moved. For example,
         // A(0→1) and B(2→1) give chain A then B, with B reversed to run 1→2.
         for (int ic = 0; ic < rightWeldsKeys.Count; ic++)
         {
            copyData.mWelds.Remove(rightWeldsKeys[ic]);

            foreach (var weldEntry in copyData.mWelds)
            {
               if (weldEntry.Value.WeldGeom.StartPoint.IsEqualTo(tempData.mWelds[rightWeldsKeys[ic]].WeldGeom.EndPoint, WeldUtil.Tol))
               {
                  rightWeldsKeys.Add(weldEntry.Key);
                  break;
               }
               else if (tempData.mWelds[rightWeldsKeys[ic]].WeldGeom.EndPoint.IsEqualTo(weldEntry.Value.WeldGeom.EndPoint, WeldUtil.Tol))
               {
                  Pelvira.Geometry.CircArc3d tempCont = new CircArc3d(MoveContour(tempData.mWelds[weldEntry.Key]));
                  copyData.mWelds[weldEntry.Key].WeldGeom.ReverseParam();
                  tempData.mWelds[weldEntry.Key].WeldGeom.ReverseParam();
                  tempData.mWelds[weldEntry.Key].Contour = new CircArc3d(tempCont);
                  copyData.mWelds[weldEntry.Key].Contour = new CircArc3d(tempCont);

                  rightWeldsKeys.Add(weldEntry.Key);
                  break;
               }
            }
         }

         // Seams still left belong to other chains or were not reached by the scan. They are
         // sorted by a recursive call on the remaining copy, and its results are appended after
         // this chain.
         if (copyData.mWelds.Count > 1)
         {

            //если есть швы, которые расположены неправильно (т.е. 
            //перекрещиваются с другими) запускаем поиск правильного порядка для них
            List<PairId> rightKeys = new List<PairId>();
            List<PairId> singleKeys = new List<PairId>();
            if (SortAndReverseWelds(copyData, out rightKeys, out singleKeys))
            {
               rightWeldsKeys.AddRange(rightKeys);
               singleWeldsKeys.AddRange(singleKeys);
            }

         }
         else if (copyData.mWelds.Count == 1)
            singleWeldsKeys.Add(copyData.mWelds.First().Key);

         if (rightWeldsKeys.Count > 0 || singleWeldsKeys.Count > 0)
            return true;

         return false;
      }

      /// <summary>
      /// Returns a copy of the seam's contour moved from whichever seam end holds its centre to the
      /// other end. For a straight seam that is a pure displacement. For an arc seam the copy is
      /// also rotated about its new centre by the angle between the tangents at the two ends, so
      /// the profile stays across the seam direction. The centre is compared with exact Equals, so
      /// a centre that matches neither end leaves the displacement at identity.
      /// </summary>
      public CircArc3d MoveContour(Weld weld)
      {
         var temp = weld.Contour.Clone() as CircArc3d;

         Matrix3d displacement = Matrix3d.Identity;

         var mode = true;
         if (temp.Center.Equals(weld.WeldGeom.StartPoint))
         {
            displacement = Matrix3d.Displacement(weld.WeldGeom.EndPoint -
                                                        weld.WeldGeom.StartPoint);
            mode = true;
         }
         else if (temp.Center.Equals(weld.WeldGeom.EndPoint))
         {
            displacement = Matrix3d.Displacement(weld.WeldGeom.StartPoint -
                                                        weld.WeldGeom.EndPoint);
            mode = false;
         }

         if (weld.WeldGeom.Type == GeEntityId.geLineSeg3d)
            temp.TransformBy(displacement);
         else if (weld.WeldGeom.Type == GeEntityId.geCircArc3d)
         {
            var polyline = new Polyline3d(weld.WeldGeom);
            Vector3d firstNormal = new Vector3d(), secNormal = new Vector3d();
            if (mode)
            {
               // Tangents are sampled only when the centre was at the seam start; in the other
               // case both vectors keep their default value.
               polyline.GetFirstDeriv(weld.WeldGeom.StartPoint, ref firstNormal);
               polyline.GetFirstDeriv(weld.WeldGeom.EndPoint, ref secNormal);
            }
            var angle = firstNormal.Normal.GetAngleTo(secNormal.Normal);
            temp.TransformBy(displacement);

            var rotation = Matrix3d.Rotation(angle,
               firstNormal.Normal.CrossProduct(secNormal.Normal), temp.Center);

            temp.TransformBy(rotation);
         }

         return temp;
      }

      public override void OnDraw(GeometryBuilder dc)
      {
         // Clears the previous frame and sets line weight, line type and colour to follow the
         // entity before choosing the 3D or 2D path.
         dc.Clear();

         dc.LineWidth = Constants.LineWeights.ByObject;
         dc.LineType = Constants.LineTypes.ByObject;
         dc.Color = Constants.Colors.ByObject;

         if (m_Is3d)
         {
            //3d
            Draw3DWelds(dc);
         }
         else
         {
            //2d
            Draw2DWelds(dc);
         }
      }

      /// <summary>
      /// Draws the raw seam curves as heavy red 3D lines; used only when the 3D display type is
      /// Polyline, where OnUpdate builds no solid.
      /// </summary>
      private void DrawPolylineWelds(GeometryBuilder dc)
      {
         dc.LineWidth = 5000;
         dc.Is3d = true;

         foreach (Weld weld in m_weldData.mWelds.Values)
         {
            EntityGeometry geom = (EntityGeometry)weld.WeldGeom;
            geom.Color = System.Drawing.Color.Red;
            geom.Weight = 10;
            geom.LineType = Constants.LineTypes.ByObject;
            dc.DrawGeometry(geom);
         }
      }

      /// <summary>
      /// Вывод(Draw) трехмерного шва
      /// </summary>
      /// <param name="dc"></param>
      private void Draw3DWelds(GeometryBuilder dc)
      {
         // Draws the cached m_3dImage built in OnUpdate. Edge and face colours are reset to the
         // entity colour on every draw, so colour changes show up without a solid rebuild.
         dc.Is3d = true;

         if (m_DisplayType3D == DisplayType3D.Polyline)
         {
            DrawPolylineWelds(dc);
            return;
         }

         dc.Is3d = true;

         var imgs = m_3dImage.Get3dImages();

         foreach (var img in imgs)
         {
            img.EdgesColor = DbEntity.Color;
            img.FacesSimpleColor = DbEntity.Color;
            EntityGeometry entGeom = new EntityGeometry(img);
            dc.DrawGeometry(entGeom);
         }
      }

      /// <summary>
      /// Вывод(Draw) двухмерного шва
      /// </summary>
      /// <param name="dc"></param>
      private void Draw2DWelds(GeometryBuilder dc)
      {
         // Geometry is grouped per seam first and then flattened for drawing. Full mode drops
         // outlines whose length is not above 1 and null outlines, which Create2dWeldFullType
         // returns for a closed contour on a degenerated seam.
         Dictionary<Weld, List<EntityGeometry>> weldGeoms =
             new Dictionary<Weld, List<EntityGeometry>>();

         if (m_DisplayType2D == DisplayType2D.Full)
         {
            foreach (Weld weld in m_weldData.mWelds.Values)
            {
               Polyline3d geom = Create2dWeldFullType(weld);

               var weldZOrder = weld.ZOrder2D;
               if (geom != null && Util.FGT(geom.Length, 1, WeldUtil.dTol))
                  weldGeoms.Add(weld, new List<EntityGeometry>() { geom });
            }
         }
         else if (m_DisplayType2D == DisplayType2D.Conditional)
         {
            // Conditional mode adds one entry per seam, a triangle for a degenerated seam or
            // exploded symbol primitives otherwise.
            foreach (Weld weld in m_weldData.mWelds.Values)
               weldGeoms.Add(weld, Create2dWeldCondType(weld));
         }

         foreach (var geom in weldGeoms.Values.SelectMany(geomList => geomList).ToList())
            dc.DrawGeometry(geom);
      }

      /// <summary>
      /// Cuts each seam's 2D geometry against the outer contours of objects drawn above it. When a
      /// cut is applied, the seam's 2D grips are hidden, because the visible outline no longer
      /// matches the full seam. Seams with nothing on top keep their geometry and grips.
      /// </summary>
      private List<EntityGeometry> Cut2dWeldGeoms(Dictionary<Weld, List<EntityGeometry>> weldGeoms)
      {
         List<EntityGeometry> totalGeom = new List<EntityGeometry>();
         foreach (var tempGeom in weldGeoms)
         {
            var weld = tempGeom.Key;
            var geom = tempGeom.Value;
            var contours = GetOverlappingContours(weld);

            if (contours.Count == 0)
            {
               totalGeom.AddRange(geom);
               weld.Show2DGrips = true;
               continue;
            }

            ICollection<EntityGeometry> cutResGeom;

            if (CutGeometry(geom, contours, out cutResGeom))
            {
               totalGeom.AddRange(cutResGeom);
               weld.Show2DGrips = false;
            }
            else
            {
               totalGeom.AddRange(geom);
               weld.Show2DGrips = true;
            }
         }

         return totalGeom;
      }

      /// <summary>
      /// Получет все наползающие на шов геометремий и строит вокруг них контур
      /// </summary>
      /// <param name="weld">Шов, для которого необходимо построить контур</param>
      /// <returns></returns>
      private List<Polyline3d> GetOverlappingContours(Weld weld)
      {
         // Searches a box around the seam, enlarged by m_WeldLeg/100 × the entity scale (leg 5 at
         // scale 100 adds 5 units), for overlapping objects. Only objects whose z-order is above
         // the seam's ZOrder2D and at most 7200 count; their geometry is merged into outer
         // contours by ContourBuilder.
         var resultContour = new List<Polyline3d>();
         var geoms = new List<EntityGeometry>();
         var filter = new ObjectFilter();
         var bound = weld.WeldGeom.boundBlock();
         bound.Swell(m_WeldLeg / 100 * DbEntity.Scale);
         filter.SetBound(bound);
         filter.AddType(typeof(McOverlappedBase));

         foreach (var objId in filter.GetObjects())
         {
            var entity = objId.GetObjectOfType<McOverlappedBase>();
            if (entity.ZOrder > 7200 || entity.ZOrder <= weld.ZOrder2D)
               continue;

            geoms.AddRange(GetGeomByObjects(entity));
         }

         return new ContourBuilder().GetOuterContours(geoms);
      }

      /// <summary>
      /// Получет все геометрии объекта
      /// </summary>
      /// <param name="overlappedObj">Объект, геометрию которого требуется получить</param>
      /// <returns></returns>
      private List<EntityGeometry> GetGeomByObjects(McOverlappedBase overlappedObj)
      {
         // Collects the uncut geometry of the given object and of every overlapping object whose
         // bounds touch its orthogonal bounds enlarged by 5. Each piece is transformed by its
         // owner's ECS so everything ends up in world coordinates.
         List<EntityGeometry> geoms = new List<EntityGeometry>();
         ObjectFilter filter = new ObjectFilter();
         Matrix3d ecsEntity = Matrix3d.Identity;
         overlappedObj.GetECS(out ecsEntity);
         var entBoundBlock = WeldUtil.GetOrthoBounds(overlappedObj.GeometryCache, false);
         entBoundBlock.Swell(5);
         entBoundBlock.TransformBy(ecsEntity);

         filter.SetBound(entBoundBlock);
         filter.AddType(typeof(McOverlappedBase));

         foreach (var entId in filter.GetObjects())
         {
            var entity = entId.GetObjectOfType<McOverlappedBase>();
            Matrix3d ecs = Matrix3d.Identity;
            entity.GetECS(out ecs);

            if (overlappedObj.ZOrder > 7200)
               continue;

            foreach (EntityGeometry geom in entity.BeforeCutGeometry)
            {
               geom.TransformBy(ecs);
               geoms.Add(geom);
            }
         }

         foreach (EntityGeometry geom in overlappedObj.BeforeCutGeometry)
         {
            geom.TransformBy(ecsEntity);
            geoms.Add(geom);
         }

         return geoms;
      }

      /// <summary>
      /// Вырезает геометрию, за пределами контура
      /// </summary>
      /// <param name="geometries">Геометрия, которую вырезаем</param>
      /// <param name="contours">Контур, за пределами которого необходимо вырезать геометрию</param>
      /// <param name="resultGeom">Геометрия, полученная после пропуска через функцию</param>
      /// <returns></returns>
      private bool CutGeometry(List<EntityGeometry> geometries, List<Polyline3d> contours,
          out ICollection<EntityGeometry> resultGeom)
      {
         // McCutter.Cut returns 0 when the cut succeeded, and then the outer pieces are used; any
         // other code keeps the input unchanged. Both paths return true.
         McCutter mcCutter = new McCutter();

         if (mcCutter.Cut(geometries, contours) != 0)
         {
            resultGeom = geometries;
         }
         else
         {
            resultGeom = mcCutter.GetOuterGeometry();
         }


         return true;
      }

      /// <summary>
      /// Создает полилинию для вывода обычного(без условного изображения) двухмерного шва
      /// </summary>
      /// <param name="weld"></param>
      /// <returns></returns>
      private Polyline3d Create2dWeldFullType(Weld weld)
      {
         // A degenerated seam is drawn as a pie slice: the contour arc is rebuilt with radius
         // WeldLeg/DScale (leg 6 at DScale 2 gives radius 3), and the outline is closed through
         // its centre. A closed contour returns null and is skipped by the caller. Other seams get
         // the offset outline from Create2DContours.
         Polyline3d templine = null;

         if (weld.WeldGeom.Degenerated)
         {
            CircArc3d weldLine = new CircArc3d(weld.Contour as CircArc3d);
            if (!weldLine.Closed)
            {
               CircArc3d newLine = new CircArc3d(weldLine.Center, weldLine.Normal, weldLine.RefVector,
                                                 WeldLeg * 1 / DbEntity.DScale,
                                                 weldLine.StartAng, weldLine.EndAng);
               templine = new Polyline3d(newLine);
               templine.Vertices.AddVertex(newLine.Center);
               templine.SetClosed(true);
            }

            return templine;
         }


         templine = Create2DContours(weld);

         return templine;
      }

      /// <summary>
      /// Создает пару контуров для вывода условного изображения сварного шва
      /// </summary>
      /// <param name="weld"></param>
      /// <returns></returns>
      private List<EntityGeometry> Create2dWeldCondType(Weld weld)
      {
         // Degenerated seams get the side triangle built from their contour; others get the symbol
         // drawn along the seam.
         List<EntityGeometry> returnList = new List<EntityGeometry>();

         //сварка полки
         if (weld.WeldGeom.Degenerated)
            returnList.Add(Create2dWeldCondTypeSide(weld.Contour));
         else
            returnList.AddRange(Create2dWeldCondTypeFront(weld));


         return returnList;
      }

      /// <summary>
      /// Builds a closed triangle from the arc centre and its two end directions scaled to
      /// m_WeldLeg/DScale. A closed contour has no ends, so it is returned as a copy of the full
      /// arc.
      /// </summary>
      private EntityGeometry Create2dWeldCondTypeSide(Curve3d weldContour)
      {
         var weldLine = new Pelvira.Geometry.CircArc3d(weldContour as Pelvira.Geometry.CircArc3d);

         if (!weldLine.Closed)
         {
            Point3d center = weldLine.Center;

            Vector3d start = weldLine.StartPoint - center;

            Vector3d end = weldLine.EndPoint - center;

            start = start.Normal * m_WeldLeg * 1 / DbEntity.DScale;

            end = end.Normal * m_WeldLeg * 1 / DbEntity.DScale;

            var weldLine3 = new Polyline3d(
                   new List<Pelvira.Geometry.Point3d>(){center + start,
                                                     center + end,
                                                     weldLine.Center});
            weldLine3.SetClosed(true);
            return weldLine3;
         }

         return weldLine;
      }

      /// <summary>
      /// Draws the symbol by building a temporary McWeld with this object's scales and overrides,
      /// loading the seam (reversed when mirrored) into its polyline, updating it, exploding it
      /// into primitives and erasing the temporary. The type is set to m_CondWeldType + 1.
      /// </summary>
      private List<EntityGeometry> Create2dWeldCondTypeFront(Weld weld)
      {
         var geom = weld.WeldGeom;

         McWeld weldCond = new McWeld();
         weldCond.WeldType = m_CondWeldType + 1;
         weldCond.DbEntity.DScale = DbEntity.DScale;
         weldCond.DbEntity.Scale = DbEntity.Scale;
         EditCondWeldProps(weldCond);
         weldCond.Polyline.Vertices.Reset();
         var polyline = weldCond.Polyline;

         if (weld.MirrorCondWeldDirection)
         {
            Polyline3d temp = new Polyline3d(geom);
            temp.ReverseParam();
            polyline.AddGeometry(temp);
         }
         else
            polyline.AddGeometry(geom);

         weldCond.DbEntity.Update();
         var list = weldCond.DbEntity.Explode();
         weldCond.DbEntity.Erase();

         return list;
      }

      /// <summary>
      /// Applies stored overrides to a McWeld by property name. The names must match the McWeld
      /// property names recorded by CreatePropsForCondWeld; unknown names are ignored, and a later
      /// entry with the same name overwrites an earlier one.
      /// </summary>
      public void EditCondWeldProps(McWeld weld)
      {
         if (m_CondWeldProps == null)
            return;

         foreach (var elem in m_CondWeldProps)
         {
            if (elem.PropName == "SmallNotchHeight")
               weld.WeldSmallMarkHeight = elem.GetValue<double>();
            else if (elem.PropName == "NotchPitch")
               weld.WeldMarkStep = elem.GetValue<double>();
            else if (elem.PropName == "SeriesLength")
               weld.WeldSeriesLength = elem.GetValue<double>();
            else if (elem.PropName == "SpaceLength")
               weld.WeldEmptySpaceLength = elem.GetValue<double>();
            else if (elem.PropName == "SeriesInterval")
               weld.WeldInterval = elem.GetValue<double>();
            else if (elem.PropName == "SmallCrossHeight")
               weld.WeldSmallCrossHeight = elem.GetValue<double>();
            else if (elem.PropName == "SmallCrossPitch")
               weld.WeldSmallCrossStep = elem.GetValue<double>();
            else if (elem.PropName == "BigNotchHalfHeight")
               weld.WeldBigMarkHeight = elem.GetValue<double>();
            else if (elem.PropName == "BigCrossHalfHeight")
               weld.WeldBigCrossHalfHeight = elem.GetValue<double>();
            else if (elem.PropName == "BigCrossPitch")
               weld.WeldBigCrossStep = elem.GetValue<double>();
            else if (elem.PropName == "BaseLineThickness")
               weld.WeldBaseLineThickness = elem.GetValue<double>();
            else if (elem.PropName == "BaseLineVisibility")
               weld.IsWeldBaseLineVisibile = elem.GetValue<bool>();
         }
      }

      /// <summary>
      /// Рисует расчитанные контуры в Редактированиии
      /// </summary>
      /// <param name="welds">Швы с вычесленными контурами</param>
      /// <param name="color">Цвет, котором швы будут выводится при редактировании</param>
      private void DrawTGWelds(List<Weld> welds, Color color)
      {
         // Shows the given seams in m_tg in one colour, skipping seams shorter than 1. In 3D, the
         // contour is swept along the seam (closed through its centre when the display is Sector)
         // and the faces of the preview are shown; with no contour the seam curve itself is shown.
         // In 2D, an offset band of ±m_WeldLeg in the XY plane is drawn.
         List<EntityGeometry> geoms = new List<EntityGeometry>();

         foreach (var weld in welds)
         {
            if (Util.FLT(weld.WeldGeom.LengthOfCurve, 1, WeldUtil.dTol))
               continue;
            List<EntityGeometry> contGeoms = new List<EntityGeometry>();

            if (m_Is3d)
            {
               if (weld.Contour != null)
               {
                  SolidBody tempBody = new SolidBody();
                  EntityGeometry spar = new EntityGeometry(weld.WeldGeom);

                  Polyline3d contGeom = new Polyline3d(weld.Contour);
                  CircArc3d cont = weld.Contour as CircArc3d;

                  if (m_DisplayType3D == DisplayType3D.Sector)
                  {
                     contGeom.Vertices.AddVertex(cont.Center);
                     contGeom.SetClosed(true);
                  }

                  List<EntityGeometry> temp = new List<EntityGeometry>() { new EntityGeometry(contGeom) };

                  tempBody.ExtrudeAlongPath(temp, spar, BoolOperType.Join);

                  McCxImage gfx = new McCxImage();

                  if (!tempBody.IsEmpty)
                     gfx = tempBody.GetModelPreview(SolidBody.PreviewType.Faces, -1);

                  gfx.ToGeomEntArray(out contGeoms);

               }
               else
                  contGeoms.Add(weld.WeldGeom);
            }
            else
            {
               var temp = new Polyline3d(weld.WeldGeom);
               // Offsets use Vector3d.ZAxis as the plane normal, so the band is built in the XY
               // plane on both sides of the seam.
               var listOfPolylines = temp.GetTrimmedOffset(m_WeldLeg, GeOffsetCrvExtType.Chamfer,
                                                           Vector3d.ZAxis, WeldUtil.Tol);
               listOfPolylines.AddRange(temp.GetTrimmedOffset(-m_WeldLeg, GeOffsetCrvExtType.Chamfer,
                                                              Vector3d.ZAxis, WeldUtil.Tol));

               // With exactly one offset on each side, the band is closed by two end caps. Ends
               // are paired start-to-start when those are closer than start-to-end; otherwise
               // start is joined to end, because one offset came back reversed. This keeps the
               // caps from crossing.
               if (listOfPolylines.Count == 2)
               {
                  if (Util.FLT(listOfPolylines[0].StartPoint.DistanceTo(
                           listOfPolylines[1].StartPoint), listOfPolylines[0].StartPoint.DistanceTo(
                              listOfPolylines[1].EndPoint)))
                  {
                     listOfPolylines.Add(new Polyline3d(
                              new LineSeg3d(listOfPolylines[0].StartPoint,
                                            listOfPolylines[1].StartPoint)));
                     listOfPolylines.Add(new Polyline3d(
                              new LineSeg3d(listOfPolylines[0].EndPoint,
                                            listOfPolylines[1].EndPoint)));
                  }
                  else
                  {
                     listOfPolylines.Add(new Polyline3d(
                              new LineSeg3d(listOfPolylines[0].StartPoint,
                                            listOfPolylines[1].EndPoint)));
                     listOfPolylines.Add(new Polyline3d(
                              new LineSeg3d(listOfPolylines[0].EndPoint,
                                            listOfPolylines[1].StartPoint)));
                  }
               }

               for (int i = 0; i < listOfPolylines.Count; i++)
                  contGeoms.Add(new EntityGeometry(listOfPolylines[i]));
            }

            foreach (var geom in contGeoms)
            {
               geom.Color = color;
               geom.Weight = 300;
            }

            m_tg.Show(contGeoms);
         }
      }

      #region grips

      public override bool GetGripPoints(GripPointsInfo info)
      {
         // Returns false while the weld protection bit is set in the configuration; otherwise
         // returns true even when m_bShowGrips hides all grips. Length grips are always added
         // first, contour grips only for 3D Sector, and direction grips only for 2D Conditional.
         if (!CanBeChanged())
            return false;

         if (m_bShowGrips)
         {
            GetLengthGrip(info);

            if (m_DisplayType3D == DisplayType3D.Sector && Is3d)
               GetContourGrip(info);

            if (m_DisplayType2D == DisplayType2D.Conditional && !m_Is3d)
               GetCondWeldDirectionGrips(info);
         }

         return true;
      }

      /// <summary>
      /// Создает 2 грипа у дуги управления контура (Только при m_DisplayType3D == DisplayType3D.Sector)
      /// </summary>
      /// <param name="info"></param>
      private void GetContourGrip(GripPointsInfo info)
      {
         // Adds two grips per seam at the ends of its contour arc. Ids encode the seam position in
         // mWelds: seam i (from 0) gets 10·(i+1)+1 and +2, so the third seam gets 31 and 32. The
         // handler decodes the same way, which relies on mWelds being enumerated in the same order
         // when grips are made and when they are handled.
         int gripId = 10;

         foreach (var value in m_weldData.mWelds.Values)
         {
            var cont = value.Contour;

            var start = cont.StartPoint;
            var end = cont.EndPoint;
            McSmartGrip<KmWeldInst> grip = new McSmartGrip<KmWeldInst>(start, McBaseGrip.GripAppearance.WarmGrip, 0, "Изменение контура", Color.IndianRed);

            grip.MouseMove += new McSmartGrip<KmWeldInst>.MouseMoveDelegate(ChangeContourGripHandler);
            grip.Id = gripId + 1;
            grip.AlignCamera = true;
            grip.Type = McBaseGrip.GripType.Square;
            info.AppendGrip(grip);

            grip = new McSmartGrip<KmWeldInst>(end, McBaseGrip.GripAppearance.WarmGrip, 0, "Изменение контура", Color.IndianRed);

            grip.MouseMove += new McSmartGrip<KmWeldInst>.MouseMoveDelegate(ChangeContourGripHandler);
            grip.Id = gripId + 2;
            grip.AlignCamera = true;
            grip.Type = McBaseGrip.GripType.Square;
            info.AppendGrip(grip);

            gripId = gripId + 10;
         }
      }

      /// <summary>
      /// Moves one end of a contour arc over a circle of radius m_WeldLeg around the arc centre,
      /// keeping the other end fixed.
      /// </summary>
      private void ChangeContourGripHandler(KmWeldInst obj, Pelvira.DatabaseServices.InputEventArgs entInfo,
                                            McBaseGrip grip, Vector3d offset)
      {
         if (offset.IsZeroLength(WeldUtil.Tol))
            return;

         // Decodes the id from GetContourGrip: 31 gives seam index 2, end 1.
         int weldIndex = grip.Id / 10 - 1;
         int endInd = grip.Id % 10;

         PairId fId = null;
         Weld changedWeld = null;

         int id = 0;
         foreach (var item in obj.m_weldData.mWelds)
         {
            if (id == weldIndex)
            {
               fId = item.Key;
               changedWeld = item.Value;
               break;
            }
            id++;
         }

         var cont = changedWeld.Contour;
         var weld = changedWeld.WeldGeom;

         if (cont == null || weld == null)
            return;

         Point3d pnt = new Point3d();
         weld.ClosestPointTo(cont, ref pnt, WeldUtil.Tol);
         var ortho = weld.EndPoint - weld.StartPoint;

         if (changedWeld.SurfEnt1.GeometryType == EntityGeomType.kCurve3d ||
             changedWeld.SurfEnt2.GeometryType == EntityGeomType.kCurve3d)
         {
            Polyline3d templine = new Polyline3d(weld);
            templine.GetFirstDeriv(weld.StartPoint, ref ortho, WeldUtil.Tol);
         }

         Point3d edit;
         if (endInd == 1)
            edit = cont.StartPoint + offset;
         else if (endInd == 2)
            edit = cont.EndPoint + offset;
         else
            return;

         var temp = cont as CircArc3d;
         var newCont = new CircArc3d(temp.Center, temp.Normal, temp.RefVector, m_WeldLeg, 0, System.Math.PI * 2);

         Point3d ansPnt = new Point3d();

         // When the cursor snaps to an object, the closest point on the circle is used. Otherwise
         // the point is taken where the view-direction line through the cursor comes closest to
         // the circle, so dragging works from any camera angle.
         if (!entInfo.SnapedObjectId.IsNull)
         {
            ansPnt = newCont.ClosestPointTo(edit);
         }
         else
         {
            var lookDir = WeldUtil.GetLookDir(DbEntity);
            new Line3d(edit, lookDir).ClosestPointTo(newCont, ref ansPnt, WeldUtil.Tol);
         }

         // The arc is rebuilt through three points: the new end, the unchanged end, and a middle
         // point at centre + surfNormal·m_WeldLeg. surfNormal lies perpendicular to the chord
         // within the arc plane and is flipped to the side of the old arc's midpoint, so the arc
         // does not jump to the opposite side.
         if (endInd == 1)
         {
            var weldDir = weld.EndPoint - weld.StartPoint;
            var firstDir = temp.EndPoint - ansPnt;
            var peprDir = temp.Normal;
            var surfNormal = peprDir.CrossProduct(firstDir.Normal);
            var center = temp.MidPoint - temp.Center;
            if (center.DotProduct(surfNormal) < 0)
               surfNormal = -surfNormal;

            var chengPnt = temp.Center + surfNormal * m_WeldLeg;
            cont = new CircArc3d(ansPnt, chengPnt, temp.EndPoint);
         }
         else if (endInd == 2)
         {
            var weldDir = weld.EndPoint - weld.StartPoint;
            var firstDir = ansPnt - cont.StartPoint;

            var peprDir = temp.Normal;
            var surfNormal = peprDir.CrossProduct(-firstDir.Normal);

            var center = temp.MidPoint - temp.Center;
            if (center.DotProduct(surfNormal) < 0)
               surfNormal = -surfNormal;
            var chengPnt = temp.Center + surfNormal * m_WeldLeg;
            cont = new CircArc3d(temp.StartPoint, chengPnt, ansPnt);
         }
         else
            return;

         // The entity is marked modified before the seam's contour is replaced, so the change
         // leads to a rebuild.
         obj.TryModify();

         changedWeld.Contour = cont;

         if (changedWeld.WeldGeom != null)
            obj.m_weldData.mWelds[fId] = changedWeld;
      }

      /// <summary>
      /// Создает грипы управления длиной шва
      /// </summary>
      /// <param name="info"></param>
      private void GetLengthGrip(GripPointsInfo info)
      {
         // Adds start and end grips per seam using the same id scheme as GetContourGrip.
         // Degenerated seams get no grips but still use up their ten-block of ids, so indices stay
         // aligned with mWelds.
         int gripId = 10;

         foreach (var value in m_weldData.mWelds.Values)
         {
            var weld = value.WeldGeom;

            var start = weld.StartPoint;
            var end = weld.EndPoint;

            if (weld.Degenerated)
            {
               gripId = gripId + 10;
               continue;
            }

            // When an earlier grip already sits on an end point, such as the shared end of two
            // chained seams, this grip moves inward to parameter 0.05 or 0.95 so both grips stay
            // clickable.
            foreach (var tgrip in info.Grips)
            {
               if (tgrip.Position.IsEqualTo(start))
               {
                  EntityGeometry geom = new EntityGeometry(value.WeldGeom);
                  geom.GetPointAtParam(0.05, ref start);
               }

               if (tgrip.Position.IsEqualTo(end))
               {
                  EntityGeometry geom = new EntityGeometry(value.WeldGeom);
                  geom.GetPointAtParam(0.95, ref end);
               }
            }

            var grip = new McSmartGrip<KmWeldInst>(start, McBaseGrip.GripAppearance.WarmGrip, 0, "Изменение длины", Color.Cyan);
            grip.MoveGrip += new McSmartGrip<KmWeldInst>.MoveGripDelegate(ChangeLengthGripHandler);
            grip.Id = gripId + 1;
            grip.AlignCamera = true;
            info.AppendGrip(grip);

            grip = new McSmartGrip<KmWeldInst>(end, McBaseGrip.GripAppearance.WarmGrip, 0, "Изменение длины", Color.Cyan);
            grip.MoveGrip += new McSmartGrip<KmWeldInst>.MoveGripDelegate(ChangeLengthGripHandler);
            grip.Id = gripId + 2;
            grip.AlignCamera = true;
            info.AppendGrip(grip);

            gripId = gripId + 10;
         }
      }

      /// <summary>
      /// Trims or extends one end of a seam to the point under the dragged grip.
      /// </summary>
      private void ChangeLengthGripHandler(KmWeldInst obj, McBaseGrip grip, Vector3d offset)
      {
         if (offset.IsZeroLength(WeldUtil.Tol))
            return;

         if (obj.TryModify())
         {
            int weldIndex = grip.Id / 10 - 1;
            int endInd = grip.Id % 10;

            PairId fId = null;
            Weld changedWeld = null;

            int idx = 0;
            foreach (var value in obj.m_weldData.mWelds)
            {
               if (idx == weldIndex)
               {
                  fId = value.Key;
                  changedWeld = value.Value;
                  break;
               }
               idx++;
            }

            var weldGeom = changedWeld.WeldGeom;
            Line3d tempWeld = null;

            // A straight seam is projected onto its infinite line, so its ends can move outward as
            // well as inward. A curved seam is projected onto the curve and split there, so it can
            // only be shortened.
            if (weldGeom.IsLinear(out tempWeld))
               idx = 0;

            Point3d edit = new Point3d();
            if (endInd == 1)
               edit = weldGeom.StartPoint + offset;
            else if (endInd == 2)
               edit = weldGeom.EndPoint + offset;
            else
               return;

            Point3d ansPnt = new Point3d();
            var lookDir = WeldUtil.GetLookDir(this.DbEntity);
            new Line3d(edit, lookDir);
            if (tempWeld != null)
               ansPnt = tempWeld.ClosestPointTo(edit);
            else
               ansPnt = weldGeom.ClosestPointTo(edit);

            Curve3d newWeld;
            if (tempWeld != null)
            {
               if (endInd == 1)
                  newWeld = new LineSeg3d(ansPnt, weldGeom.EndPoint);
               else if (endInd == 2)
                  newWeld = new LineSeg3d(weldGeom.StartPoint, ansPnt);
               else
                  return;
            }
            else
            {
               double param = weldGeom.ParamOf(ansPnt, WeldUtil.Tol);
               Curve3d tempCur1 = null;
               Curve3d tempCur2 = null;
               weldGeom.GetSplitCurves(param, ref tempCur1, ref tempCur2);
               // Moving the start keeps the part after the split point; moving the end keeps the
               // part before it.
               if (endInd == 1)
                  newWeld = (Curve3d)tempCur2.Clone();
               else if (endInd == 2)
                  newWeld = (Curve3d)tempCur1.Clone();
               else return;
            }

            // Contours sit at the seam start, so only a start move carries the contour along. A
            // line needs a displacement; an arc also needs a rotation by the change in start
            // tangent before the displacement. An end move leaves the contour as it is.
            if (m_Is3d)
            {
               CircArc3d newWeldCont = null;
               if (endInd == 1)
               {
                  newWeldCont = (CircArc3d)changedWeld.Contour.Clone();
                  var vec = newWeld.StartPoint - newWeldCont.Center;
                  if (newWeld.Type == GeEntityId.geLineSeg3d)
                  {
                     Matrix3d displacement = Matrix3d.Displacement(newWeld.StartPoint -
                                                                         weldGeom.StartPoint);
                     newWeldCont.TransformBy(displacement);
                  }
                  else if (newWeld.Type == GeEntityId.geCircArc3d)
                  {
                     //Полилиния(сплайн), неподвижной точкой которой является точка, которую перемещают при помощи грипов
                     var polyline = new Polyline3d(weldGeom);
                     Vector3d firstNormal = new Vector3d(), secNormal = new Vector3d();
                     polyline.GetFirstDeriv(weldGeom.StartPoint, ref firstNormal);
                     polyline.GetFirstDeriv(newWeld.StartPoint, ref secNormal);

                     Matrix3d rotation = Matrix3d.Rotation(firstNormal.Normal.GetAngleTo(secNormal.Normal),
                                                     firstNormal.Normal.CrossProduct(secNormal.Normal), newWeldCont.Center);

                     Matrix3d displacement = Matrix3d.Displacement(newWeld.StartPoint -
                                                                         weldGeom.StartPoint);

                     newWeldCont.TransformBy(rotation);
                     newWeldCont.TransformBy(displacement);
                  }
               }
               if (newWeldCont != null)
                  changedWeld.Contour = (CircArc3d)newWeldCont.Clone();
            }

            changedWeld.WeldGeom = newWeld.Clone() as Curve3d;

            if (changedWeld.WeldGeom != null)
               obj.m_weldData.mWelds[fId] = changedWeld;
         }
      }

      /// <summary>
      /// Создает 4 грипа для контроля направления условного шва в креплении(только при 2d представлении)
      /// </summary>
      /// <param name="info"></param>
      private void GetCondWeldDirectionGrips(GripPointsInfo info)
      {
         // Adds one direction grip per seam; seams for which no grip is created are skipped.
         foreach (var hews in m_weldData.mWelds.Values)
         {
            var grip = CreateCondWeldDirectionGrip(hews);
            if (grip != null)
               info.AppendGrip(grip);
         }
      }

      /// <summary>
      /// Places a diamond grip at the seam midpoint, offset 10/DScale along a perpendicular to the
      /// tangent (5 units at DScale 2). The offset is flipped when the seam is mirrored, so the
      /// grip stays on the side the symbol faces.
      /// </summary>
      private McSmartGrip<KmWeldInst> CreateCondWeldDirectionGrip(Weld weld)
      {
         var tempCur = new Polyline3d(weld.WeldGeom);

         Vector3d normal = new Vector3d();
         tempCur.GetFirstDeriv(tempCur.MidPoint, ref normal);

         Vector3d perVector = normal.GetPerpendicularVector();

         if (weld.MirrorCondWeldDirection)
            perVector = -perVector;

         McSmartGrip<KmWeldInst> grip = new McSmartGrip<KmWeldInst>(tempCur.MidPoint +
                                                                               perVector *
                                                                               10 /
                                                                               DbEntity.DScale,
                                                                               McBaseGrip.GripAppearance.WarmGoldGrip,
                                                                                0,
                                                                               "Изменить направление",
                                                                               Color.Blue);

         // Clicking the grip flips both the entity-wide mirror flag and the flag of the seam
         // captured here; Create2dWeldCondTypeFront then draws along the reversed seam.
         grip.OnCommand = (obj, commandId, grip2) =>
         {
            obj.TryModify();

            obj.m_bMirrorCondWeld = !obj.m_bMirrorCondWeld;
            weld.MirrorCondWeldDirection = !weld.MirrorCondWeldDirection;
         };

         grip.Direction = perVector;
         grip.Type = McBaseGrip.GripType.Diamond;

         return grip;
      }

      #endregion grips

      #region edit

      /// <summary>
      /// Used as the jig command IDs. OnEdit maps a command ID back to a value by its position in
      /// Enum.GetValues, so the values must stay 0, 1, 2 in declaration order.
      /// </summary>
      enum SelectionType
      {
         Deletion,
         Addition,
         Separation
      }

      /// <summary>
      /// Seams picked during OnEdit; they are copies that are compared with Weld.Equal rather than
      /// by reference.
      /// </summary>
      private HashSet<Weld> m_SelectedWelds;
      /// <summary>
      /// Copy of the seam nearest the cursor, refreshed by each mouse-move handler.
      /// </summary>
      private Weld m_ChooseWeld;
      /// <summary>
      /// Runs the interactive edit loop. Removing seams is always offered; adding and separating
      /// seams are offered only in 3D. Each pass runs the current mode's prompt. ControlByAction
      /// ends the loop on Cancel or after Enter applies the change. An Ok result reads the chosen
      /// command and switches mode, dropping the selection and highlights when the mode changes.
      /// </summary>
      public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
      {
         SelectionType selectType = SelectionType.Deletion;
         m_tg = new McTransientGraphics();
         m_SelectedWelds = new HashSet<Weld>();

         InputJig jig = new InputJig();
         jig.For3d = true;
         jig.AutoHighlight = false;
         InputJig.CommandBuilder commands = jig.BuildCommand();
         commands.Reset();
         commands.Add((int)SelectionType.Deletion, Strings.WeldRemoveSeg, "Remove");

         if (m_Is3d)
         {
            commands.Add((int)SelectionType.Addition, Strings.WeldAddSeg, "Add");
            commands.Add((int)SelectionType.Separation, Strings.WeldMoveSegs, "MoveSegments");
         }

         commands.State(-1, (int)selectType);
         commands.Complete();

         while (true)
         {

            InputResult res = null;

            if (selectType == SelectionType.Deletion)
            {
               commands.State(-1, (int)selectType);
               commands.Complete();
               jig.MouseMove = MouseMoveRemoveWelds;
               res = jig.GetPoint(Strings.WeldSelectSegToRemove);
               if (selectType != SelectionType.Deletion)
                  continue;
               if (!ControlByAction(res, selectType)) break;
            }

            // Add mode has no point prompt; it runs AddWeldSegments and ends the loop once new
            // seams were accepted.
            if (selectType == SelectionType.Addition)
            {
               commands.State(-1, (int)selectType);
               commands.Complete();
               if (AddWeldSegments())
                  break;

               continue;
            }

            if (selectType == SelectionType.Separation)
            {
               commands.State(-1, (int)selectType);
               commands.Complete();
               jig.MouseMove = MouseMoveMoveSegments;
               res = jig.GetPoint(Strings.WeldSelectSegToRemove);
               if (selectType != SelectionType.Separation)
                  continue;
               if (!ControlByAction(res, selectType)) break;
            }

            if (res != null)
               if (res.Result == InputResult.ResultCode.Ok)
               {
                  var newEv = jig.GetCommand().CommandID;
                  if ((int)selectType != newEv)
                  {
                     m_ChooseWeld = null;
                     m_SelectedWelds.Clear();
                     m_tg.HideAll();
                  }

                  selectType = (SelectionType)Enum.GetValues(typeof(SelectionType)).GetValue(newEv);
               }
         }

         return base.OnEdit(pnt, lFlag);
      }

      /// <summary>
      /// Collects each distinct solid owning either face of the current pairs, then lets
      /// WeldDataSelectionService work on a copy of the data in automatic mode over those solids.
      /// If the result is not empty it replaces the data and contours are recomputed. Returns true
      /// only then.
      /// </summary>
      private bool AddWeldSegments()
      {
         List<McObjectId> ids = new List<McObjectId>();
         foreach (var weld in m_weldData.mWelds)
         {
            if(!ids.Contains(weld.Key.id1.ParentId))
               ids.Add(weld.Key.id1.ParentId);

            if (!ids.Contains(weld.Key.id2.ParentId))
               ids.Add(weld.Key.id2.ParentId);
         }
         
         WeldData newData = new WeldData(m_weldData.mWelds, m_weldData.mWidth);

         WeldDataSelectionService wdss = new WeldDataSelectionService(ids);

         wdss.SetCommand(WeldDataSelectionService.Command.automatic);
         wdss.Edit(newData);

         if (newData.mWelds.Count > 0)
         {
            TryModify();
            m_weldData = new WeldData(newData.mWelds, newData.mWidth);
            CreateAllContours();
            return true;
         }

         return false;
      }

      public override bool GetECS(out Matrix3d tfm)
      {
         return base.GetECS(out tfm);
      }

      /// <summary>
      /// Вызылвается при удалении элемента
      /// </summary>
      public override void OnErase()
      {
         // Erases the note and the plain leg text together with the weld, so they do not remain
         // orphaned.
         base.OnErase();
         DeleteNote();
      }

      /// <summary>
      /// Вызывается при повороте элемента
      /// </summary>
      /// <param name="tfm">Результирующая матрица трансформации</param>
      public override void OnTransform(Matrix3d tfm)
      {
         // In 2D the seam curves and contours are stored in world coordinates, so they are
         // transformed here with the entity. The leg text is moved too, unless the transform is
         // identity or the text is already being moved in the same group operation, which would
         // transform it twice. In 3D nothing moves here; OnEvent queues every pair for rebuild
         // instead.
         if (!m_Is3d)
         {
            foreach (Weld weld in m_weldData.mWelds.Values)
            {
               weld.WeldGeom.TransformBy(tfm);
               weld.Contour.TransformBy(tfm);
            }

            if (!tfm.IsIdentity(WeldUtil.Tol) && !m_TextID.IsNull && !McObjectManager.IsInGroupOperation(m_TextID))
            {
               var entity = m_TextID.GetObject() as StandardObjects.DbGeometry;

               if (entity != null)
               {
                  TryModify();
                  entity.DbEntity.Transform(tfm);
               }
            }
         }

         base.OnTransform(tfm);
      }

      #endregion

      /// <summary>
      /// Рекомендуется вызывать эту функцию для проверки возможности изменения объекта
      /// </summary>
      /// <returns>Возвращает true, только в том случае если объект может быть изменен</returns>
      public bool TryModify()
      {
         // Requests a change with geometry rebuild and always returns true.
         TryModify(true);
         return true;
      }

      /// <summary>
      /// Рекомендуется вызывать эту функцию для проверки возможности изменения объекта
      /// </summary>
      /// <param name="bGeomChanged">Параметр true укажет на необходимость перестроения графического представления
      /// (для viewport'ов) объекта, false - перестроения не будет.</param>
      /// <returns>Возвращает true, только в том случае если объект может быть изменен</returns>
      public bool TryModify(bool bGeomChanged)
      {
         // Passing the Geometry mask makes OnUpdate rebuild the 3D solid; mask 0 marks the object
         // changed without that rebuild. Both paths return true.
         if (bGeomChanged)
            base.TryModify((uint)(ChangeMask.Geometry));
         else
            base.TryModify((uint)0);

         return true;
      }

      public override void TryModify(uint changesMask)
      {
         base.TryModify(changesMask);
      }

      /// <summary>
      /// Вызывается, когда требуется обновить(восстановить/перестроить) объект
      /// </summary>
      /// <returns>Если обновление завершается успешно - возвращается s_Ok (или другое значение соответствующее
      /// неуспешному завершению)</returns>
      public override hresult OnUpdate()
      {

         // The Geometry bit is read first because it decides below whether the swept solid is
         // rebuilt.
         var geomUpdated = (DbObject.ChangesMask & (uint)ChangeMask.Geometry) != 0;

         if (!ID.IsNull && m__strID == null)
         {
            m__strID = ID.ToString();
         }

         // Length and mass are recalculated only for an entity with an ID. Length must come first
         // because CalculateWeldMass reads WeldLength.
         if (!ID.IsNull)
         {
            CalculateWeldLength();
            CalculateWeldMass();
         }

         // 2D welds and the 3D Polyline display have no solid, so no pair rebuild or sweep happens
         // for them.
         if (!m_Is3d || m_DisplayType3D == DisplayType3D.Polyline)
            return hresult.s_Ok;

         // Pairs queued by the reactor or by a transform are rebuilt against the current solid
         // geometry before sweeping, then the queue is cleared.
         if (m_pairIds != null)
         {
            if (m_pairIds.Count > 0)
               RebuildWelds();
            m_pairIds.Clear();
         }

         if (m_weldData == null)
            return hresult.e_Fail;

         if (geomUpdated)
         {
            SolidBody tempImg = new SolidBody();
            if (m_lengthType == LengthType.Interrupted)
               tempImg = BuildInterruptedWelds();
            else if (m_lengthType == LengthType.Solid)
               tempImg = BuildSolidWelds();

            // An empty body leaves the previous m_3dImage in place.
            if (!tempImg.IsEmpty)
               m_3dImage = tempImg.GetModelPreview(SolidBody.PreviewType.FE, -1);
         }

         return hresult.s_Ok;
      }

      /// <summary>
      /// Вызывается при получении(в рамках сеанса работы с программой) уведомления 
      /// об изменении(удалении) объекта
      /// </summary>
      /// <param name="ent">Ссылка на проксиобъект хранителя</param>
      /// <param name="Erased">Флаг удаления.</param>
      public override void OnPersistentReactor(McDbObject ent, bool Erased)
      {
         // Erasing the note or the leg text switches the note off, so later rebuilds do not
         // recreate it.
         if (Erased)
         {
            if (ent.ID.Equals(m_NoteID) || ent.ID.Equals(m_TextID))
               m_bShowNote = false;
         }

         else if ((ent.ChangesMask & (uint)ChangeMask.Geometry) != 0 ||
                  (ent.ChangesMask & (uint)ChangeMask.Cloned) != 0)
         {
            // For 3D welds, each pair touching the changed solid has its stored face geometry
            // compared with the current FEV geometry, and only pairs that differ are queued for
            // RebuildWelds. TryModify comes first so OnUpdate runs.
            if (m_Is3d)
            {
               TryModify();
               foreach (var weldEntry in m_weldData.mWelds)
               {
                  if (weldEntry.Key.id1.ParentId == ent.ID || weldEntry.Key.id2.ParentId == ent.ID)
                  {
                     var surfEnt1 = weldEntry.Value.SurfEnt1;
                     var surfEnt2 = weldEntry.Value.SurfEnt2;

                     var spar1 = Mc3D.Service.GetFEVGeometry(weldEntry.Key.id1);
                     var spar2 = Mc3D.Service.GetFEVGeometry(weldEntry.Key.id2);

                     //если хоть одна из плоскостей изменилась
                     if (!surfEnt1.Equals(spar1) || !surfEnt2.Equals(spar2))
                     {

                        if (m_pairIds == null)
                           m_pairIds = new HashSet<PairId>();

                        m_pairIds.Add(weldEntry.Key);
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Вызывается при необходимости принять решение по поводу проголосовавших событий
      /// </summary>
      /// <param name="ev">Ожидающие решения события.</param>
      /// <param name="param">Зависит от события.</param>
      /// <returns>Вернуть комбинацию (f_PreventThisEvent и т.п.) или s_Ok если все нормально.</returns>
      public override hresult OnEvent(McEntity.Events ev, Object param)
      {
         // A transformation of this entity queues every pair for rebuild, since the seams follow
         // their solids. A duplicate refreshes m__strID to the copy's own ID and returns s_Ok
         // without calling base.
         if (ev == McEntity.Events.OnTransformation)
         {
            if (m_weldData == null)
               return hresult.e_Fail;

            if (m_weldData.mWelds.Count < 1)
               return hresult.e_Fail;

            TryModify();
            m_pairIds = new HashSet<PairId>();
            foreach (var id in m_weldData.mWelds)
            {
               if (!m_pairIds.Contains(id.Key))
                  m_pairIds.Add(id.Key);
            }
         }
         else if (ev == McEntity.Events.OnDuplicate)
         {
            m__strID = ID.ToString();
            return hresult.s_Ok;
         }

         return base.OnEvent(ev, param);
      }

      /// <summary>
      /// For OnObjectTransformed, returns e_Fail when there are no seams or no stored ID string;
      /// every other case returns s_Ok.
      /// </summary>
      public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
      {
         if (evEx == McEntity.EventsEx.OnObjectTransformed)
         {
            if (m_weldData == null)
               return hresult.e_Fail;

            if (m_weldData.mWelds.Count < 1)
               return hresult.e_Fail;

            if (m__strID == null)
               return hresult.e_Fail;

            Matrix3d eventMatrix = Matrix3d.Identity;
         }

         return hresult.s_Ok;
      }

      /// <summary>
      /// Возвращает описание геометрического параметра, 
      /// который определяет указанный пользователем геометрический объект в сессии. 
      /// Если проверить границу и геометрический объект, в этом случае геометрический объект будет обозначать границу. 
      /// Параметр характеризует расположение пользователя. 
      /// Используя этот метод, можно в любой подходящий момент получить точку, 
      /// которая будет определяться геомперическим параметром, 
      /// с помощью метода OnGetPointAtParam.
      /// </summary>
      /// <param name="pnt">Точка, определяющая значение параметра.</param>
      /// <returns>Если ошибка, то возвращает   пустой параметр.</returns>
      public override McGeomParam OnGetParamAtPoint(Point3d pnt)
      {
         // Converts the point into the entity coordinate system, then looks for the first 2D
         // outline, among seams longer than 1, that yields a parameter. The outline's index goes
         // into Data. OnGetPointAtParam rebuilds the list with the same filter and order, so the
         // filter must stay identical in both methods for the index to mean the same seam.
         Matrix3d m;
         GetECS(out m);

         Matrix3d inverceM = m.Inverse();
         pnt.TransformBy((inverceM));

         McGeomParam param = new McGeomParam();

         if (param.ID.IsNull)
         {
            List<EntityGeometry> contours = new List<EntityGeometry>();
            foreach (var weld in m_weldData.mWelds.Values)
               if (weld.WeldGeom.LengthOfCurve > 1)
                  contours.Add(Create2DContours(weld));

            double parametr = 0;
            for (int id = 0; id < contours.Count; id++)
            {
               if (contours[id].GetParamAtPoint(pnt, ref parametr))
               {
                  param.ID = ID;
                  param.Data = id;
                  param.Param = parametr;
                  param.GSMarker = contours[id].GSMarker;
                  break;
               }
            }
         }

         return param;
      }
      /// <summary>
      /// Позволяет получить координаты точки, 
      /// которые определяются геомперическим параметром и получить геометрический объект описывающийся точкой.
      /// Если функция успешно выполнена обузначает, что точка существует. 
      /// Такая точка обязательно должна удовлетворять условию, 
      /// когда геометрический объект является ограничением. Когда геометрия из данного объекта, 
      /// то указанная точка должна быть ближайшей к проверяемой геометрии.
      /// </summary>
      /// <param name="pnt">Ссылка на результирующую позицию.</param>
      /// <param name="param">Цель, определяющая позицию.</param>
      /// <param name="geom">Необходимый геометрический объект. Если геометрический объект поставить 0, то произойдет обновления внутреннего представления позиции.</param>
      /// <returns>Если ошибка, то возвращает - e_Fail</returns>
      public override hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom)
      {
         // Rebuilds the outlines exactly as OnGetParamAtPoint does and evaluates the outline at
         // index Data. It returns s_Ok even when no outline matches, leaving pnt unchanged. geom
         // is filled with a clone only when a non-null geom was passed in.
         if (param.ID != ID)
            return hresult.e_Fail;

         Matrix3d m;
         GetECS(out m);

         List<EntityGeometry> contours = new List<EntityGeometry>();
         foreach (var weld in m_weldData.mWelds.Values)
            if (weld.WeldGeom.LengthOfCurve > 1)
               contours.Add(Create2DContours(weld));

         Point3d point = new Point3d();

         if (param.GSMarker == -1 || param.Data >= 1000)
         {
            for (int id = 0; id < contours.Count; id++)
            {
               if (id == param.Data && contours[id].GetPointAtParam(param.Param, ref point))
               {
                  pnt = point;
                  if (null != geom)
                  {
                     geom = contours[id].Clone() as EntityGeometry;
                     break;
                  }
               }
            }
         }
         else
            return hresult.e_Fail;

         return hresult.s_Ok;
      }

      /// <summary>
      /// Переводит сварку в 2Д
      /// </summary>
      public void Make2D()
      {
         // Switches to 2D, flags that 2D and 3D representations differ, and sets borders to always
         // cut. The seam data is kept as it is.
         TryModify(true);
         m_Is3d = false;
         SysFlags |= SysFlag.HasDifferentRepresentation;
         if (this is McOverlappedBase)
            ((KmWeldInst)this).OverlayMode = Pelvira.Constants.ObjectOverlays.OverlayModeEnum.BordersAreAlwaysCut;
      }

      /// <summary>
      /// Ищем швы, свзанные с 2 плоскостями у которых нечетная сторона, линии изгиба или другие твердые тела,
      /// если находим то меняем местами пару плоскостей и меняем контур шва
      /// </summary>
      private void PreparingWelds()
      {
         // Rebuilds m_weldData in the order found by SortAndReverseWelds, chains first and then
         // single seams. Each seam's ParentsId is reset to match its dictionary key. The data is
         // replaced only when the sort found at least one seam.
         List<PairId> rightWeldsKeys = new List<PairId>();
         List<PairId> singleWeldsKeys = new List<PairId>();

         if (SortAndReverseWelds(m_weldData, out rightWeldsKeys, out singleWeldsKeys))
         {
            WeldData tempData = new WeldData(1);
            foreach (var pairId in rightWeldsKeys)
               tempData.mWelds.Add(pairId, m_weldData.mWelds[pairId]);

            foreach (var pairId in singleWeldsKeys)
               tempData.mWelds.Add(pairId, m_weldData.mWelds[pairId]);

            foreach (var weldEntry in tempData.mWelds)
            {
               if (!weldEntry.Key.Equals(weldEntry.Value.ParentsId))
                  weldEntry.Value.ParentsId = new PairId(weldEntry.Key);
            }

            if (tempData.mWelds.Count != 0)
               m_weldData = new WeldData(tempData.mWelds, 1);
         }
      }

      /// <summary>
      /// Создает непрерывное трехмерное изображения сварного шва, как подтип 3d-bodies
      /// </summary>
      /// <returns></returns>
      private SolidBody BuildSolidWelds()
      {
         // Sweeps each seam's contour along its curve and merges the solids. Curves and contours
         // are paired by list index, and the whole loop is skipped when the two counts differ,
         // since curves with null geometry are left out.
         List<Curve3d> weldsCurves = new List<Curve3d>();
         List<Curve3d> weldsConts = new List<Curve3d>();
         SolidBody returnSolidBody = new SolidBody();

         foreach (var weld in m_weldData.mWelds.Values)
         {
            if (weld.WeldGeom != null)
               weldsCurves.Add(weld.WeldGeom);
         }

         foreach (var weldEntry in m_weldData.mWelds)
            weldsConts.Add(weldEntry.Value.Contour);

         for (int ic = 0; ic < weldsCurves.Count; ic++)
         {
            if (weldsCurves.Count != weldsConts.Count)
               break;

            SolidBody tempSB = Sweep(weldsCurves[ic], weldsConts[ic]);

            // Rounded ends are added only for Cylinder, with the flag on and an entity that has an
            // ID: a sphere at each seam end of the same radius as the swept circle.
            if (m_DisplayType3D == DisplayType3D.Cylinder &&
                m_bShowRounding &&
                ID != McObjectId.Null)
            {
               var cont = new CircArc3d(weldsConts[ic] as CircArc3d);
               var mirror = cont.Normal;
               tempSB.AppendModelFrom(MakeSphere(weldsCurves[ic].StartPoint));
               tempSB.AppendModelFrom(MakeSphere(weldsCurves[ic].EndPoint));

            }

            if (tempSB != null && !tempSB.IsEmpty)
               returnSolidBody.AppendModelFrom(tempSB);

         }

         return returnSolidBody;
      }

      /// <summary>
      /// Builds a sphere of radius m_WeldLeg at pnt. A half circle from (−r,0,0) through (0,−r,0)
      /// to (r,0,0), closed by its diameter, is revolved a full turn about the X axis and then
      /// moved from the origin to pnt. Leg 4 gives a sphere of diameter 8.
      /// </summary>
      public SolidBody MakeSphere(Point3d pnt)
      {
         Point3d center = new Point3d(0, 0, 0);
         Polyline3d sphPoly = new Polyline3d();

         CircArc3d tempArc = new CircArc3d(center - Vector3d.XAxis * m_WeldLeg, center - Vector3d.YAxis * m_WeldLeg, center + Vector3d.XAxis * m_WeldLeg);
         sphPoly.AddGeometry(tempArc);
         sphPoly.SetClosed(true);

         SolidBody tempbod = new SolidBody();

         List<EntityGeometry> pols = new List<EntityGeometry>() { sphPoly };
         tempbod.Revolve(pols, new Line3d(center, Vector3d.XAxis), Math.PI * 2, BoolOperType.Join);

         var tempMatrix = Matrix3d.Displacement(pnt.GetAsVector());

         tempbod.TransformBy(tempMatrix);
         return tempbod;
      }
      /// <summary>
      /// Создает прерывистое трехмерное изображения сварного шва, как подтип 3d-bodies
      /// </summary>
      /// <returns></returns>
      private SolidBody BuildInterruptedWelds()
      {
         // Builds the interrupted solid: split seams into pieces, give each piece a copy of its
         // seam's contour moved to the piece start, and sweep.
         List<Curve3d> weldsCurves = new List<Curve3d>();
         foreach (var weld in m_weldData.mWelds.Values)
         {
            if (weld.WeldGeom != null)
               weldsCurves.Add(weld.WeldGeom);
         }

         List<Curve3d> weldsConts = new List<Curve3d>();

         foreach (var weldEntry in m_weldData.mWelds)
            weldsConts.Add(weldEntry.Value.Contour);

         // Pitch or piece length not yet set (still ≤ 0) falls back to the SetParamsInterrWeld
         // defaults.
         if (m_InterWeldLength <= 0 || m_WeldPitch <= 0)
            SetParamsInterrWeld();

         var splitCurves = GetSplitCurves(weldsCurves);
         var tempContours = new List<Curve3d>();

         for (int i = 0; i < weldsCurves.Count; i++)
         {
            for (int j = 0; j < splitCurves.Count; j++)
            {
               if (splitCurves[j] == null)
                  continue;

               // A piece belongs to seam i when both of its ends lie on that seam. Its contour is
               // the seam's start contour, displaced to the piece start, and for arcs also rotated
               // by the change in tangent.
               if (weldsCurves[i].IsOn(splitCurves[j].StartPoint, WeldUtil.Tol) &&
                   weldsCurves[i].IsOn(splitCurves[j].EndPoint, WeldUtil.Tol))
               {
                  CircArc3d tempContour = weldsConts[i].Clone() as CircArc3d;
                  var angle = splitCurves[j].StartPoint - tempContour.Center;

                  if (weldsCurves[i].Type == GeEntityId.geLineSeg3d)
                  {
                     Matrix3d tempMatrix = Matrix3d.Displacement(splitCurves[j].StartPoint -
                                                                         weldsCurves[i].StartPoint);

                     tempContour.TransformBy(tempMatrix);
                  }
                  else if (weldsCurves[i].Type == GeEntityId.geCircArc3d)
                  {
                     //Полилиния(сплайн), 
                     //неподвижной точкой которой является точка, 
                     //которую перемещают при помощи грипов
                     var polyline = new Polyline3d(weldsCurves[i]);
                     Vector3d firstNormal = new Vector3d(), secNormal = new Vector3d();
                     polyline.GetFirstDeriv(weldsCurves[i].StartPoint, ref firstNormal);
                     polyline.GetFirstDeriv(splitCurves[j].StartPoint, ref secNormal);

                     Matrix3d tempMatrix2 = Matrix3d.
                              Rotation(firstNormal.Normal.GetAngleTo(secNormal.Normal),
                              firstNormal.Normal.CrossProduct(secNormal.Normal), tempContour.Center);

                     Matrix3d tempMatrix = Matrix3d.
                              Displacement(splitCurves[j].StartPoint - weldsCurves[i].StartPoint);

                     tempContour.TransformBy(tempMatrix2);
                     tempContour.TransformBy(tempMatrix);
                  }

                  tempContours.Add(tempContour);
               }
            }
         }

         SolidBody tempSolidBody = new SolidBody();
         SolidBody returnSolidBody = new SolidBody();

         if (splitCurves != null && tempContours != null)
         {
            // Null pieces are removed so that Sweep pairs splitCurves[ic] with tempContours[ic].
            // The two lists line up only while each piece matched exactly one seam, in seam order.
            for (int vs = 0; vs < splitCurves.Count;)
            {
               if (splitCurves[vs] == null)
                  splitCurves.RemoveAt(vs);
               else
                  vs++;
            }

            for (int ic = 0; ic < splitCurves.Count; ic++)
            {
               tempSolidBody = Sweep(splitCurves[ic], tempContours[ic]);

               if (tempSolidBody != null && tempSolidBody != null)
                  returnSolidBody.AppendModelFrom(tempSolidBody);
            }
         }


         return returnSolidBody;
      }

      private Point3d GetSurfaceCenter(EntityGeometry surfEnt)
      {
         // Returns the centre of the face's orthogonal extent, or for an edge the point on it
         // closest to that centre, as the origin for the thickness ray.
         var surEntGeom = Mc3D.Service.GetFEVExtent(surfEnt.SubentId);
         var ext = surEntGeom.GetOrthogonal();

         var retPoint = ext.Center;

         if (surfEnt.GeometryType == EntityGeomType.kCurve3d)
            retPoint = surfEnt.GetClosestPointTo(retPoint);

         return retPoint;
      }

      /// <summary>
      /// Вычисляется минимальное растояние между осью сварки и плоскостями, входящими в пару её создающих
      /// </summary>
      private void CalculateWeldLeg()
      {
         // Fills the leg only while it holds the −1 "unset" value from onCreate. It takes the
         // smallest positive plate thickness over all seams. A result in (0,100) is rounded to
         // 0.1, so thicknesses 8.04 and 12 give 8.0. With no usable thickness the value stays
         // double.MaxValue and the leg becomes 3.
         var tempValue = double.MaxValue;

         if (m_WeldLeg == -1)
         {
            foreach (var weld in m_weldData.mWelds.Values)
            {
               var tempVal = CalculateWeldSolidsThickness(weld);
               if (tempVal > 0 && Util.FLT(tempVal, tempValue, WeldUtil.dTol))
                  tempValue = tempVal;
            }

            if (Util.FGT(tempValue, 0, WeldUtil.dTol) && Util.FLT(tempValue, 100, WeldUtil.dTol))
               m_WeldLeg = Math.Round(tempValue, 1);
            else
               m_WeldLeg = 3;
         }
      }

      private double CalculateWeldSolidsThickness(Weld weld)
      {
         // Measures both joined plates. A distance under 1 is treated as missing (−1). With one
         // value missing the other is returned; otherwise the smaller one is returned. For 0.5 and
         // 10 the result is 10. Both missing returns −1, which CalculateWeldLeg ignores.
         McObjectId solidID1 = weld.SurfEnt1.SubentId.ParentId;
         McObjectId solidID2 = weld.SurfEnt2.SubentId.ParentId;

         var weldCur = weld.WeldGeom;

         //находим ближайшее растояние между точкой на оси сварки и гранью сварной плоскости
         var bestResult1 = GetMinDistCurveToFace(solidID1, weldCur, weld.SurfEnt1);
         var bestResult2 = GetMinDistCurveToFace(solidID2, weldCur, weld.SurfEnt2);

         if (Util.FLT(bestResult1, 1, WeldUtil.dTol))
            bestResult1 = -1;

         if (Util.FLT(bestResult2, 1, WeldUtil.dTol))
            bestResult2 = -1;

         if (bestResult1 == -1 && bestResult2 != -1)
            return bestResult2;

         if (bestResult2 == -1 && bestResult1 != -1)
            return bestResult1;

         if (Util.FLT(bestResult1, bestResult2, WeldUtil.dTol))
            return bestResult1;

         return bestResult2;
      }

      /// <summary>
      /// Находим ближайшее растояние между точкой на оси сварки и гранью сварной плоскости
      /// </summary>
      /// <param name="solidID"></param>
      /// <param name="weldCur"></param>
      /// <param name="surfEnt"></param>
      /// <returns></returns>
      private double GetMinDistCurveToFace(McObjectId solidID, Curve3d weldCur, EntityGeometry surfEnt)
      {
         // Casts a ray from the face centre against the face normal through the solid. The
         // thickness is the shortest distance from that centre to any other face the ray hits.
         // With no hits the result is 0, which the caller drops as too small.
         var surfNormal = WeldUtil.GetSurfNormal(weldCur.MidPoint, surfEnt);

         List<Point3d> pnts;
         List<Vector3d> dirs;
         List<McObjectId> objIds;
         var surfCenter = GetSurfaceCenter(surfEnt);
         Mc3D.Service.RayTest3dEntity(solidID, surfCenter, -surfNormal, 1d, out pnts,
                                              out dirs, out objIds);

         double tempVal = double.MaxValue;

         if (objIds.Count < 1)
            tempVal = 0;

         foreach (var value2 in objIds)
         {
            if (value2 == surfEnt.SubentId)
               continue;

            var tt = Mc3D.Service.GetFEVGeometry(value2);
            var closestPnt = tt.GetClosestPointTo(surfCenter);
            var tempVal2 = closestPnt.DistanceTo(surfCenter);

            if (Util.FLT(tempVal2, tempVal, WeldUtil.dTol))
               tempVal = tempVal2;
         }

         return tempVal;
      }

      /// <summary>
      /// Вычисляет контуры для всех швов
      /// </summary>
      private void CreateAllContours()
      {
         // The leg must be known before any contour is sized, so it is filled first.
         // PreparingWelds runs last because reversing seams also moves the contours built here.
         CalculateWeldLeg();

         var contourChanged = true;

         foreach (var weld in m_weldData.mWelds)
         {
            weld.Value.Contour = null;
            var pnt = weld.Value.WeldGeom.StartPoint;
            // Both face normals are taken at the seam start, where every contour is centred. They
            // are also stored on the seam for the 2D outline and for note placement.
            var normal1 = WeldUtil.GetSurfNormal(pnt, weld.Value.SurfEnt1);
            var normal2 = WeldUtil.GetSurfNormal(pnt, weld.Value.SurfEnt2);
            var curve = weld.Value.WeldGeom;
            Curve3d newContour;
            if (m_DisplayType3D == DisplayType3D.Cylinder)
               newContour = CreateCylinderContour(curve);
            else
            {
               // Faces whose normals differ by less than 178° or more than 182° get an arc fitted
               // into the corner. Nearly opposite normals (for example 180° when both faces are
               // parallel) cannot define that corner, so a fixed 300° sector is used and the user
               // is notified.
               var tempAng = normal1.GetAngleTo(normal2);
               if (Util.FLT(tempAng, Util.A2R(178), WeldUtil.dTol) ||
                   Util.FGT(tempAng, Util.A2R(182), WeldUtil.dTol))
                  newContour = CreateCalculatedContour(curve, normal1, normal2,
                                                       weld.Value.SurfEnt1, weld.Value.SurfEnt2);
               else
               {
                  newContour = CreateSectorContour(curve, normal1, normal2);
                  contourChanged = false;
               }
            }

            // A null contour, returned when the seam runs along the first face normal, leaves the
            // seam without a contour.
            if (newContour != null)
            {
               var key = weld.Key;
               m_weldData.mWelds[key].Contour = newContour.Clone() as Curve3d;
               m_weldData.mWelds[key].Surf1Normal = normal1;
               m_weldData.mWelds[key].Surf2Normal = normal2;
            }
         }

         if (!contourChanged)
            McContext.ShowNotification("Не удалось вычислить все контуры");

         PreparingWelds();
      }

      private void SetSegmentsIds()
      {
         // Numbers the seams 1, 2, 3… in dictionary enumeration order.
         int id = 1;
         foreach (var weld in m_weldData.mWelds.Values)
            weld.Id = id++;

      }
      /// <summary>
      /// Строит цилиндрический контур, 
      /// длина направляющей которого совпадает с линией сварки и вычисляется в компоненте NormalWeldLine
      /// </summary>
      /// <param name="weldCurve"></param>
      /// <returns>
      /// Возвращает нормально к линии сварки направленный в сторону второй плоскости, входящей в пару(PairId)
      /// </returns>
      private Curve3d CreateCylinderContour(Curve3d weldCurve)
      {
         // Full circle of radius m_WeldLeg centred at the seam start, in the plane perpendicular
         // to the start tangent.
         Polyline3d polyline = new Polyline3d();
         polyline.AddGeometry(weldCurve);
         Point3d pnt = polyline.StartPoint;
         Vector3d dir = new Vector3d();
         polyline.GetFirstDeriv(pnt, ref dir);
         var retContGeom = new CircArc3d(pnt, dir.Normal, m_WeldLeg).Clone() as Curve3d;

         return retContGeom;
      }

      /// <summary>
      /// Arc of 300° and radius m_WeldLeg at the seam start, in the plane perpendicular to the
      /// start tangent, beginning along the first face normal. Sweep closes it through its centre
      /// into a pie-shaped section.
      /// </summary>
      private Curve3d CreateSectorContour(Curve3d weldCurve, Vector3d normalFirst,
                                            Vector3d normalSecond)
      {
         Polyline3d polyline = new Polyline3d();
         polyline.AddGeometry(weldCurve);
         Point3d pnt = polyline.StartPoint;
         Vector3d dir = new Vector3d();
         polyline.GetFirstDeriv(pnt, ref dir);

         var cont = new CircArc3d(weldCurve.StartPoint, dir.Normal, normalFirst,
                  m_WeldLeg, 0, Util.A2R(300)).Clone() as Curve3d;

         return cont;
      }

      /// <summary>
      /// Строит контур нормально к линии сварки
      /// </summary>
      /// <param name="cur">Кривая сварки</param>
      /// <param name="normalFirst">Нормаль к первой грани</param>
      /// <param name="normalSecond">Нормаль ко второй грани</param>
      /// <param name="surfEntFirst">Первая грань</param>
      /// <param name="surfEntSecond">Вторая грань</param>
      /// <returns></returns>
      private Curve3d CreateCalculatedContour(Curve3d cur, Vector3d normalFirst,
                                              Vector3d normalSecond,
                                              EntityGeometry surfEntFirst,
                                              EntityGeometry surfEntSecond)
      {
         // Fits a corner arc of radius m_WeldLeg between the two faces. The seam direction is the
         // chord, or the start tangent when either face is an edge curve.
         var dir = cur.EndPoint - cur.StartPoint;
         var tempVec = Vector3d.Identity;
         if (surfEntFirst.GeometryType == EntityGeomType.kCurve3d ||
             surfEntSecond.GeometryType == EntityGeomType.kCurve3d)
         {
            Polyline3d templine = new Polyline3d(cur);
            templine.GetFirstDeriv(cur.StartPoint, ref tempVec, WeldUtil.Tol);
            dir = tempVec;
         }



         dir = dir.Normal;

         // Crossing the seam direction with a face normal gives a direction lying in that face and
         // across the seam. For a seam along X with the first normal Z, newDir1 is (0,−1,0), so
         // pnt1 lies leg units along −Y in that face's plane.
         Vector3d newDir1 = dir.CrossProduct(normalFirst);
         Vector3d newDir2 = dir.CrossProduct(normalSecond);

         newDir1 = newDir1.Normal;
         newDir2 = newDir2.Normal;

         if (newDir1.IsZeroLength(WeldUtil.Tol))
            return null;

         Point3d pnt1 = cur.StartPoint + newDir1 * m_WeldLeg;
         Point3d pnt2 = cur.StartPoint - newDir2 * m_WeldLeg;

         var boundedFirstSurface = new BoundedSurface(surfEntFirst.SubentId);
         var boundedSecondSurface = new BoundedSurface(surfEntSecond.SubentId);

         // When either point falls outside its bounded face, both directions are flipped together,
         // so the arc ends land on the material.
         if (!boundedFirstSurface.Contains(pnt1) || !boundedSecondSurface.Contains(pnt2))
         {
            pnt1 = cur.StartPoint - newDir1 * m_WeldLeg;
            pnt2 = cur.StartPoint + newDir2 * m_WeldLeg;
         }

         // The middle point lies along the bisector of the two normals, which keeps the arc inside
         // the corner between the faces.
         Vector3d newVec = normalFirst + normalSecond;
         newVec = newVec.Normal;
         Point3d pnt3 = cur.StartPoint + newVec * m_WeldLeg;
         return new CircArc3d(pnt1, pnt3, pnt2);
      }

      /// <summary>
      /// Строит контур вокруг кривой шва. Исопользуется при представлении изображения шва как полилинии
      /// </summary>
      /// <param name="weld">Сварка</param>
      /// <returns>Возвращает полилинейный контур</returns>
      private Polyline3d Create2DContours(Weld weld)
      {
         // Builds the closed 2D outline of a seam, offset by m_WeldLeg/DScale (leg 6 at DScale 2
         // gives 3). The offset direction is the first face normal with Z exactly 0, else the
         // second one, else the first normal crossed with the seam tangent.
         List<Point3d> pnts = new List<Point3d>();
         var scalelineNormal = Vector3d.Identity;
         double newVectorMult = m_WeldLeg * 1 / DbEntity.DScale;

         Vector3d perp = new Vector3d();
         new Polyline3d(weld.WeldGeom).GetFirstDeriv(0, ref perp);

         if (weld.Surf1Normal.Z.Equals(0))
            scalelineNormal = weld.Surf1Normal.Normal;
         else if (weld.Surf2Normal.Z.Equals(0))
            scalelineNormal = weld.Surf2Normal.Normal;
         else
            scalelineNormal = weld.Surf1Normal.CrossProduct(perp).Normal;

         Polyline3d returnContour = null;

         if (scalelineNormal == Vector3d.Identity)
            return returnContour;

         var bufCur = weld.WeldGeom;

         // A straight seam gives a quadrilateral: start, offset start, offset end, end.
         if (bufCur.Type == GeEntityId.geLineSeg3d)
         {
            pnts.Add(bufCur.StartPoint);
            pnts.Add(bufCur.StartPoint + scalelineNormal * newVectorMult);
            pnts.Add(bufCur.EndPoint + scalelineNormal * newVectorMult);
            pnts.Add(bufCur.EndPoint);
            returnContour = new Polyline3d(pnts);
         }
         else if (bufCur.Type == GeEntityId.geCircArc3d)
         {
            Point3d pnt = bufCur.StartPoint + scalelineNormal * newVectorMult;
            Vector3d norm1 = weld.Surf1Normal;
            Vector3d norm2 = weld.Surf2Normal;
            var cont = new CircArc3d(bufCur as CircArc3d);
            var dist = pnt.DistanceTo(cont.Center);
            var rad = cont.Radius;

            CircArc3d newCont = new CircArc3d(cont.Center, cont.Normal, cont.RefVector,
                     Math.Abs(dist), cont.StartAng, cont.EndAng);

            returnContour = new Polyline3d(cont);
            returnContour.AddGeometry(new LineSeg3d(cont.StartPoint, newCont.StartPoint));
            returnContour.AddGeometry(newCont);
            returnContour.AddGeometry(new LineSeg3d(newCont.EndPoint, cont.EndPoint));
         }

         returnContour.SetClosed(true);
         return returnContour;
      }

      /// <summary>
      /// Turns an open contour arc into a pie by closing it through its centre; a closed circle is
      /// used as is. The profile is then extruded along the seam. A missing curve or contour
      /// returns null, which the callers skip.
      /// </summary>
      private SolidBody Sweep(Curve3d cur, Curve3d cont)
      {
         if (cont == null || cur == null)
            return null;

         SolidBody body = new SolidBody();
         CircArc3d contour = cont as CircArc3d;

         EntityGeometry weldGeom = new EntityGeometry(cur);

         Polyline3d contourGeom = new Polyline3d(cont);

         if (!contour.Closed)
         {
            contourGeom.Vertices.AddVertex(contour.Center);
            contourGeom.SetClosed(true);
         }

         List<EntityGeometry> temp = new List<EntityGeometry>() { new EntityGeometry(contourGeom) };

         body.ExtrudeAlongPath(temp,
                   weldGeom, BoolOperType.Join);

         return body;
      }

      #region creatingWeld

      private void onCreate(CreateObjectFlags flags)
      {
         // Defaults for a new weld. Leg −1 makes CreateAllContours derive the leg from plate
         // thickness. Piece length and pitch −1 make the length-type change and
         // BuildInterruptedWelds fill them via SetParamsInterrWeld. Symbol "С1" is the one the
         // WeldJoinType setter assigns for the default ButtJoint.
         OverlayMode = ObjectOverlays.OverlayModeEnum.BordersAreAlwaysCut;
         m_bMirrorCondWeld = false;

         m_3dImage = null;
         m_weldData = null;
         m_WeldPitch = -1;
         m_WeldLength = 0;
         m_InterWeldLength = -1;
         m_WeldLeg = -1;
         m_lengthType = LengthType.Solid;
         m_manufType = TypeOfManufacture.Installation;
         m_joinType = JointType.ButtJoint;
         m_WeldingMethod = GOSTToWeldingMethods.First().Value.First();
         m_WeldStandart = GOSTToWeldingMethods.First().Key;
         m_bShowNote = false;
         m_WeldNoteType = WeldNoteTypes.WeldLegWithNote;
         m_Is3d = true;
         m_pairIds = new HashSet<PairId>();
         m_currentSymbol = "С1";


         m_tg = new McTransientGraphics();
         m_CondWeldType = 1;
         m_CondWeldProps = new List<CondWeldProperty>();

         m_DisplayType2D = DisplayType2D.Full;
         m_DisplayType3D = DisplayType3D.Sector;
         m_bShowGrips = true;
         m_bShowRounding = false;
         m_bIncludeInSpecification = true;
         m_WeldMass = 0;
         m__strID = null;

         // Objects made with NoDBObject get no style, layer, colour or line-weight initialisation.
         if (!flags.HasFlag(CreateObjectFlags.NoDBObject))
            InitializeDbEntityProperties();
      }

      private void InitializeDbEntityProperties()
      {
         // Copies scale, measure scale, layer, colour and line weight from the current style and
         // parameters. A colour that cannot be converted is logged and replaced by ByObject.
         DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
         DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
         DbEntity.Layer = McParamManager.GetStringParam((int)StringParameters.ParamCurrentLayer);
         try
         {
            var color = McParamManager.GetInt32Param((int)StringParameters.ParamCurrentColor);
            DbEntity.Color =
                  (Color)new Pelvira.ComponentModel.ColorConverter().
                              ConvertFrom(null, McContext.GetCulture(), color);
         }
         catch (Exception ex)
         {
            McContext.DebugOutputMessage(ex);
            DbEntity.Color = Constants.Colors.ByObject;
         }
         DbEntity.LineWeight = McParamManager.GetInt32Param((int)StringParameters.ParamCurrentLineWeight);
      }

      #endregion

      /// <summary>
      /// Seam map keyed by face pair; null until set by PlaceObject callers or read.
      /// </summary>
      WeldData m_weldData;
      /// <summary>
      /// The setter stores a new WeldData built from the value's seams and width. Assigning an
      /// empty set keeps the previous data, which makes SeparateWeldSegments fail placement when
      /// nothing was selected.
      /// </summary>
      public WeldData WeldData
      {
         get
         {
            return m_weldData;
         }
         set
         {
            if (value.mWelds.Count > 0)
               m_weldData = new WeldData(value.mWelds, value.mWidth);
         }
      }

      /// <summary>
      /// Leader note entity; reset to Null by DeleteNote.
      /// </summary>
      McObjectId m_NoteID;
      /// <summary>
      /// ID записки к шву
      /// </summary>
      public McObjectId MarkNoteID
      {
         get
         {
            return m_NoteID;
         }

         set
         {
            m_NoteID = value;
         }
      }

      /// <summary>
      /// Plain leg text entity used by WeldLegWithoutNote; reset to Null by DeleteNote.
      /// </summary>
      McObjectId m_TextID;
      /// <summary>
      /// ID только текстового вывода(Если вывод уловного изображения включен)
      /// </summary>
      public McObjectId MarkTextID
      {
         get
         {
            return m_TextID;
         }

         set
         {
            // Assigning the same ID does nothing; a new ID triggers a full note rebuild.
            if (m_TextID == value)
               return;

            if (!TryModify())
               return;

            m_TextID = value;
            RebuildNote(false);
         }
      }

      /// <summary>
      /// Будем ли мы строить шов как трехмерный объект
      /// </summary>
      private bool m_Is3d;
      public bool Is3d { get { return m_Is3d; } }

      /// <summary>
      /// Внешний вид записки к шву
      /// </summary>
      private WeldNoteTypes m_WeldNoteType;
      /// <summary>
      /// Switching to or from WeldLegWithoutNote changes the kind of object used, a text versus a
      /// leader note, so the note is fully rebuilt. Any other switch only rewrites the note text.
      /// </summary>
      public WeldNoteTypes WeldNoteType
      {
         get
         {
            return m_WeldNoteType;
         }
         set
         {
            TryModify(false);
            if (m_WeldNoteType == WeldNoteTypes.WeldLegWithoutNote
                || value == WeldNoteTypes.WeldLegWithoutNote)
            {
               m_WeldNoteType = value;
               RebuildNote(false);
            }

            else
            {
               m_WeldNoteType = value;
               RebuildNote(true);
            }
         }
      }

      /// <summary>
      /// Будем ли мы строить записку
      /// </summary>
      private bool m_bShowNote = false;
      /// <summary>
      /// Only stores the flag; creating or deleting the note happens in RebuildNote, which the
      /// "Note" property path calls.
      /// </summary>
      public bool ShowWeldNote
      {
         set
         {
            if (value == m_bShowNote)
               return;

            TryModify(false);

            m_bShowNote = value;
         }
         get { return m_bShowNote; }
      }

      /// <summary>
      /// Какую таблицу свариваемости считать рабочей
      /// </summary>
      private WeldStandarts m_WeldStandart;
      public string WeldStandart
      {
         get
         {
            string standart;
            WeldStandartConvertToString(m_WeldStandart, out standart);
            return standart;
         }
         set
         {
            TryModify(false);

            // An unrecognised string leaves WeldStandart2 in place. The method is then forced into
            // the standard's allowed list: switching to WeldStandart3 while the method is
            // WeldMethodIN changes it to WeldMethodManualArc.
            WeldStandartConvertToEnum(value, out m_WeldStandart);
            if (!GOSTToWeldingMethods[m_WeldStandart].Contains(m_WeldingMethod))
               m_WeldingMethod = GOSTToWeldingMethods[m_WeldStandart].First();

            if (m_bShowNote)
               RebuildNote(true);
         }
      }

      /// <summary>
      /// Текущий сварочный символ
      /// </summary>
      string m_currentSymbol;
      /// <summary>
      /// The getter goes through GetProperty("Symbol"), which needs at least one seam in
      /// m_weldData. A null value is ignored by the setter.
      /// </summary>
      public string WeldSymbol
      {
         get => GetProperty("Symbol").GetValue().ToString();
         set
         {
            if (value != null)
            {
               TryModify(false);
               m_currentSymbol = value.ToString();
            }
         }
      }

      /// <summary>
      /// Устанавливаем или считываем текущий катет сварного шва
      /// </summary>                                                              
      private double m_WeldLeg;
      /// <summary>
      /// A new leg resizes every contour and refreshes the note. Setting −1 makes CreateAllContours
      /// derive the leg from plate thickness again.
      /// </summary>
      public double WeldLeg
      {
         get { return m_WeldLeg; }
         set
         {
            TryModify();
            m_WeldLeg = value;
            CreateAllContours();
            if (m_bShowNote)
               RebuildNote(true);
         }
      }

      private TypeOfManufacture m_manufType;
      /// <summary>
      /// In 2D conditional display, the manufacture type is one of the words used to choose the
      /// symbol template, so SetCondWeldType runs again.
      /// </summary>
      public TypeOfManufacture WeldTypeOfManufacture
      {
         get { return m_manufType; }
         set
         {
            TryModify(false);


            m_manufType = value;

            if (!m_Is3d)
            {
               if (m_DisplayType2D == DisplayType2D.Conditional)
                  SetCondWeldType();
            }
         }
      }

      /// <summary>
      /// Тип оединения
      /// </summary>
      private JointType m_joinType;
      public JointType WeldJoinType
      {
         get { return m_joinType; }
         set
         {
            TryModify(false);

            m_joinType = value;

            // Each joint type resets the symbol to the first one of its family; the letters match
            // the prefixes in GetSymbolsArrByJoinType.
            if (value == JointType.ButtJoint)
               m_currentSymbol = "С1";
            else if (value == JointType.CornerJoint)
               m_currentSymbol = "У1";
            else if (value == JointType.LapJoint)
               m_currentSymbol = "Т1";
            else if (value == JointType.OverlayJoint)
               m_currentSymbol = "Н1";

            if (m_bShowNote)
               RebuildNote(true);


            if (!m_Is3d)
            {
               if (m_DisplayType2D == DisplayType2D.Conditional)
                  SetCondWeldType();
            }
         }
      }

      /// <summary>
      /// Способ отображения 2d изображения сварного шва
      /// </summary>
      private DisplayType2D m_DisplayType2D;
      /// <summary>
      /// Switching to Conditional in 2D picks a template that matches the current joint,
      /// manufacture and length types.
      /// </summary>
      public DisplayType2D WeldDisplayType2D
      {
         get { return m_DisplayType2D; }
         set
         {
            TryModify(false);

            m_DisplayType2D = value;
            if (!m_Is3d)
            {
               if (m_DisplayType2D == DisplayType2D.Conditional)
                  SetCondWeldType();
            }
         }
      }

      /// <summary>
      /// Способ отображения 3d изображения сварного шва
      /// </summary>
      private DisplayType3D m_DisplayType3D;
      /// <summary>
      /// Cylinder and Sector use different contours, so a 3D weld recomputes them all.
      /// </summary>
      public DisplayType3D WeldDisplayType3D
      {
         get { return m_DisplayType3D; }
         set
         {
            TryModify(false);
            m_DisplayType3D = value;
            if (m_Is3d)
               CreateAllContours();
         }
      }

      /// <summary>
      /// Длина аккуратных швов прерывистого шва
      /// </summary>
      private double m_InterWeldLength;
      /// <summary>
      /// No range check here; the "InterrWeldLength" property case requires the value to stay more
      /// than 1 below the pitch.
      /// </summary>
      public double InterrWeldLength
      {
         set
         {
            TryModify();
            m_InterWeldLength = value;
         }
         get
         {
            return m_InterWeldLength;
         }
      }

      /// <summary>
      /// Шаг расстановки швов прерывистого шва
      /// </summary>
      private double m_WeldPitch;
      /// <summary>
      /// No range check here; the "WeldPitch" property case requires a value greater than the piece
      /// length + 1.
      /// </summary>
      public double WeldPitch
      {
         set
         {
            TryModify();
            m_WeldPitch = value;
         }
         get
         {
            return m_WeldPitch;
         }
      }

      /// <summary>
      /// Тип длины шва
      /// </summary>
      private LengthType m_lengthType;

      /// <summary>
      /// Длина шва
      /// </summary>
      private double m_WeldLength;
      /// <summary>
      /// Computed in OnUpdate by CalculateWeldLength; read-only from outside.
      /// </summary>
      public double WeldLength
      {
         get { return m_WeldLength; }
      }

      /// <summary>
      /// Масса шва
      /// </summary>
      private double m_WeldMass;
      /// <summary>
      /// Computed in OnUpdate by CalculateWeldMass from WeldLength.
      /// </summary>
      public double WeldMass
      {
         get { return m_WeldMass; }
      }

      /// <summary>
      /// Включать ли в спецификация
      /// </summary>
      private bool m_bIncludeInSpecification;
      public bool IncludeInSpecification
      {
         get { return m_bIncludeInSpecification; }
         set { m_bIncludeInSpecification = value; }
      }

      #region params

      /// <summary>
      /// On each mouse move in delete mode: hide all, redraw the selected seams, pick the seam
      /// nearest the view ray through the cursor, and highlight it in a lighter tone when it is
      /// already selected. Seams without a contour get no hover highlight.
      /// </summary>
      private void MouseMoveRemoveWelds(object _em, Pelvira.DatabaseServices.InputEventArgs args)
      {
         m_tg.HideAll();

         if (DbEntity.Document == null)
            return;
         if (Is3d)
            DrawTGWelds(m_SelectedWelds.ToList(), Color.Red);
         else
            DrawTGWelds(m_SelectedWelds.ToList(), Color.DarkRed);

         var lookDir = DbEntity.Document.ActiveView.GetCameraLookDir();
         var line = new Line3d(args.Point, lookDir);

         var tempDist = double.MaxValue;
         foreach (var weld in m_weldData.mWelds.Values)
         {
            var tempVal = weld.WeldGeom.DistanceTo(line, WeldUtil.Tol);
            if (Util.FLT(tempVal, tempDist, WeldUtil.dTol))
            {
               m_ChooseWeld = new Weld(weld);
               tempDist = tempVal;
            }
         }

         if (m_ChooseWeld.Contour == null)
            return;

         var noClickWelds = true;

         foreach (var selectedWeld in m_SelectedWelds)
         {
            if (m_ChooseWeld.Equal(selectedWeld))
            {
               if (m_Is3d)
                  DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.IndianRed);
               else
                  DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.OrangeRed);
               noClickWelds = false;
               break;
            }
         }

         if (noClickWelds)
            DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.OrangeRed);
      }

      /// <summary>
      /// Same hover logic as in delete mode, using blue shades for the separate mode.
      /// </summary>
      private void MouseMoveMoveSegments(object _em, Pelvira.DatabaseServices.InputEventArgs args)
      {
         m_tg.HideAll();

         if (DbEntity.Document == null)
            return;
         if (Is3d)
            DrawTGWelds(m_SelectedWelds.ToList(), Color.Blue);
         else
            DrawTGWelds(m_SelectedWelds.ToList(), Color.DarkBlue);

         var lookDir = DbEntity.Document.ActiveView.GetCameraLookDir();
         var line = new Line3d(args.Point, lookDir);

         var tempDist = double.MaxValue;
         foreach (var weld in m_weldData.mWelds.Values)
         {
            var tempVal = weld.WeldGeom.DistanceTo(line, WeldUtil.Tol);
            if (Util.FLT(tempVal, tempDist, WeldUtil.dTol))
            {
               m_ChooseWeld = new Weld(weld);
               tempDist = tempVal;
            }
         }

         if (m_ChooseWeld.Contour == null)
            return;

         var noClickWelds = true;
         foreach (var selectedWeld in m_SelectedWelds)
         {
            if (m_ChooseWeld.Equal(selectedWeld))
            {
               if (m_Is3d)
                  DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.IndianRed);
               else
                  DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.OrangeRed);

               noClickWelds = false;
               break;
            }
         }

         if (noClickWelds)
            DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.Blue);
      }

      /// <summary>
      /// Same hover logic over a candidate data set instead of m_weldData, in green shades; it does
      /// not check for a missing contour.
      /// </summary>
      private void MouseMoveAddWelds(WeldData data, object _em, Pelvira.DatabaseServices.InputEventArgs args)
      {
         m_tg.HideAll();

         if (DbEntity.Document == null)
            return;
         DrawTGWelds(m_SelectedWelds.ToList(), Color.Green);

         var lookDir = DbEntity.Document.ActiveView.GetCameraLookDir();
         var line = new Line3d(args.Point, lookDir);

         var tempDist = double.MaxValue;
         foreach (var weld in data.mWelds.Values)
         {
            var tempVal = weld.WeldGeom.DistanceTo(line, WeldUtil.Tol);
            if (Util.FLT(tempVal, tempDist, WeldUtil.dTol))
            {
               m_ChooseWeld = new Weld(weld);
               tempDist = tempVal;
            }
         }

         var noClickWelds = true;

         foreach (var selectedWeld in m_SelectedWelds)
         {
            if (m_ChooseWeld.Equal(selectedWeld))
            {
               DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.LightGreen);
               noClickWelds = false;
               break;
            }
         }

         if (noClickWelds)
            DrawTGWelds(new List<Weld> { m_ChooseWeld }, Color.DarkGreen);
      }

      /// <summary>
      /// Wraps MouseMoveAddWelds in a handler with the candidate data captured, to match the jig's
      /// event signature.
      /// </summary>
      public EventHandler<Pelvira.DatabaseServices.InputEventArgs> CreateMouseMoveHandler(WeldData data)
      {
         return delegate(object _em, Pelvira.DatabaseServices.InputEventArgs args)
         {
            MouseMoveAddWelds(data, _em, args);
         };
      }

      /// <summary>
      /// Returns false to end OnEdit's loop on Cancel, or after Enter has applied the deletion or
      /// separation and cleared the selection. A Keyword result toggles the hovered seam in the
      /// selection and the loop goes on.
      /// </summary>
      private bool ControlByAction(Pelvira.DatabaseServices.InputResult res, SelectionType selectType)
      {
         if (res.Result == InputResult.ResultCode.Cancel)
         {
            m_tg.HideAll();
            m_SelectedWelds.Clear();
            return false;
         }

         if (res.Result == InputResult.ResultCode.Keyword)
            AddSelectionWeld();

         if (res.Result == InputResult.ResultCode.Enter)
         {
            TryModify();
            if (selectType == SelectionType.Deletion)
               DeleteWeldSegments();
            else if (selectType == SelectionType.Separation)
               SeparateWeldSegments();

            m_tg.HideAll();
            m_SelectedWelds.Clear();
            return false;
         }

         return true;
      }

      /// <summary>
      /// m_ChooseWeld is a new copy on every move, so membership is tested with Weld.Equal instead
      /// of the HashSet. The loop breaks right after Remove, so the set is not enumerated again
      /// after being changed.
      /// </summary>
      private void AddSelectionWeld()
      {
         var noAddKey = false;
         foreach (var selectedWeld in m_SelectedWelds)
         {
            if (selectedWeld.Equal(m_ChooseWeld))
            {
               m_SelectedWelds.Remove(selectedWeld);
               noAddKey = true;
               break;
            }
         }

         if (!noAddKey)
            m_SelectedWelds.Add(m_ChooseWeld);
      }

      /// <summary>
      /// Removes the first seam equal to each selected one and breaks straight after, so the
      /// dictionary is not enumerated after the removal. An entity left without seams erases
      /// itself.
      /// </summary>
      private void DeleteWeldSegments()
      {
         foreach (var selectedWeld in m_SelectedWelds)
         {
            foreach (var weldEntry in m_weldData.mWelds)
            {
               if (weldEntry.Value.Equal(selectedWeld))
               {
                  m_weldData.mWelds.Remove(weldEntry.Key);
                  break;
               }
            }
         }

         if (m_weldData.mWelds.Count < 1)
            DbEntity.Erase();
      }

      /// <summary>
      /// Moves the selected seams into a new weld entity with the same settings. PlaceObject adds
      /// it to the document, hooks its reactors and builds its contours. If placement fails, for
      /// example because nothing was selected and the data setter ignored the empty set, the new
      /// entity is erased.
      /// </summary>
      private void SeparateWeldSegments()
      {
         WeldData temp = new WeldData();

         foreach (var selectedWeld in m_SelectedWelds)
         {
            foreach (var weldEntry in m_weldData.mWelds)
            {
               if (weldEntry.Value.Equal(selectedWeld))
               {
                  m_weldData.mWelds.Remove(weldEntry.Key);
                  temp.mWelds.Add(weldEntry.Key, weldEntry.Value);
                  break;
               }
            }
         }

         var newWeld = new KmWeldInst();
         newWeld.CopyAllProperties(this);
         newWeld.WeldData = temp;
         if (newWeld.PlaceObject(McEntity.PlaceFlags.DontPlaceInGroup) == hresult.e_Fail)
         {
            newWeld.DbEntity.Erase();
            return;
         }

         McObjectManager.Add2Document(newWeld.DbEntity, DbEntity.Document);
      }

      /// <summary>
      /// Clears the body and collects the edge curves behind weldIds into a curve per pass,
      /// chaining them into a polyline when there is more than one. Any id whose geometry is not a
      /// curve makes it return false. It then sweeps a circle of radius 3 along each overlap from
      /// GetCurveIntersection.
      /// </summary>
      private bool BuildEdgeToEdge3dBody(SolidBody solidBody)
      {
         if (solidBody == null)
            return false;

         solidBody.Clear();

         //Распознавание указанных объектов
         Curve3d[] contur = new Curve3d[2];
         for (var i = 0; i < 2; i++)
         {
            var ids = weldIds;
            contur[i] = ids.Count > 1 ? new Polyline3d() : null;

            foreach (var id in ids)
            {
               Mc3D.Service.GetLinkedFEVsToObject(id,
                        (EntityGeomType)(EntityGeomType.kCurve3d | EntityGeomType.kPolyline |
                        EntityGeomType.kSpline), true);

               var subentityGeom = Mc3D.Service.GetFEVGeometry(id);
               if ((subentityGeom == null) ||
                   ((subentityGeom.GeometryType & EntityGeomType.kCurve3d) == 0))
               {
                  return false;
               }

               var curFEV = (Curve3d)subentityGeom.AsCurve().Clone();

               if (contur[i] == null)
                  contur[i] = curFEV;
               else
                  ((Polyline3d)contur[i]).AddGeometry(curFEV);
            }
         }

         if (contur[0] != null && contur[1] != null)
         {
            var curvePairs = new List<KeyValuePair<Curve3d, Curve3d>>();
            curvePairs.Add(new KeyValuePair<Curve3d, Curve3d>(contur[0], contur[1]));

            foreach (var curve in GetCurveIntersection(curvePairs))
            {
               var int1 = curve.GetInterval();

               List<Vector3d> tempList = null;
               var arc =
                  new CircArc3d(curve.EvalPoint(int1.Lower, 1, ref tempList), tempList[0], 3);
               var profile = new List<EntityGeometry>() { new EntityGeometry(arc) };
               if (!solidBody.ExtrudeAlongPath(profile, curve, BoolOperType.Join))
               {
                  return false;
               }
            }
         }

         return true;
      }

      /// <summary>
      /// For each pair, returns the part of the Key curve that lies between the projections of the
      /// Value curve's two end points onto it, swapping the two if they come out in reverse order.
      /// Pairs whose interval cannot be set are skipped.
      /// </summary>
      private static List<Curve3d> GetCurveIntersection(IEnumerable<KeyValuePair<Curve3d, Curve3d>> curvePairs)
      {
         var result = new List<Curve3d>();
         if (curvePairs == null)
            return result;

         foreach (var pair in curvePairs)
         {
            var curve2 = pair.Value;

            var int2 = curve2.GetInterval();

            var p1 = curve2.EvalPoint(int2.Lower);
            var p2 = curve2.EvalPoint(int2.Upper);

            var curve1 = pair.Key;

            var int1 = curve1.GetClosestPointTo(p1);
            var p3 = curve1.GetClosestPointTo(p2);

            if (int1.Parameter > p3.Parameter)
            {
               Point3dOnCurve temp = int1;
               int1 = p3;
               p3 = temp;
            }

            Curve3d intResult;
            if (curve1.Type == GeEntityId.gePolyline3d)
            {
               var polyline = (Polyline3d)curve1;
               var segments = polyline.Segments;

               // A polyline parameter is a segment index plus a position within that segment: 1.25
               // to 3.5 keeps segments 1 to 3, with segment 1 trimmed from 0.25 and segment 3
               // ending at 0.5. A parameter equal to the segment count, such as 3.0 on three
               // segments, is folded into the last segment as its end.
               var index1 = int1.Parameter;
               var index2 = p3.Parameter;

               var firstIndex = (int)Math.Floor(index1);
               var lastIndex = (int)Math.Floor(index2);
               if (lastIndex == segments.Count)
                  lastIndex--;

               var int_res = new Polyline3d();

               for (var i = firstIndex; i <= lastIndex; ++i)
               {
                  var segCur = (Curve3d)segments[i].Clone();

                  Interval int_seg = null;
                  if (i == firstIndex)
                  {
                     int_seg = segCur.GetInterval();
                     int_seg.Set(index1 - firstIndex, int_seg.Upper);
                  }
                  if (i == lastIndex)
                  {
                     if (int_seg == null)
                        int_seg = segCur.GetInterval();
                     int_seg.Set(int_seg.Lower, index2 - lastIndex);
                  }

                  if (int_seg == null || segCur.SetInterval(int_seg))
                     int_res.AddGeometry(segCur);
               }

               intResult = int_res;
            }
            else
            {
               intResult = (Curve3d)curve1.Clone();
               var int_ = new Interval(int1.Parameter, p3.Parameter);
               if (!intResult.SetInterval(int_))
                  continue;
            }

            if (intResult != null)
               result.Add(intResult);
         }

         return result;
      }
      #endregion params

      private void RebuildWelds()
      {
         // Keeps every seam whose pair is not queued, asks WeldDataSelectionService in rebuild
         // mode to regenerate seams over the solids of the queued pairs, and adds the results that
         // are not already present by value. When the combined set is not empty it replaces the
         // data and contours are recomputed; otherwise the old seams stay.
         WeldData weldsList = new WeldData(1);
         List<McObjectId> ids = new List<McObjectId>();
         foreach (var id in m_pairIds)
         {
            if(!ids.Contains(id.id1.ParentId))
               ids.Add(id.id1.ParentId);

            if (!ids.Contains(id.id2.ParentId))
                 ids.Add(id.id2.ParentId);
         }

         foreach (var weldEntry in m_weldData.mWelds)
         {
            var result = true;

            foreach (var id in m_pairIds)
            {
               if (weldEntry.Key.Equal(id.id1, id.id2))
               {
                  result = false;
                  break;
               }
            }

            if (result)
               weldsList.mWelds.Add(weldEntry.Key, weldEntry.Value);
         }

         WeldData newWeld = new WeldData(m_weldData.mWelds, 1);


         WeldDataSelectionService wdss = new WeldDataSelectionService(ids);

         wdss.SetCommand(WeldDataSelectionService.Command.rebuild);
         wdss.Edit(newWeld);

         if (newWeld.mWelds.Count > 0)
         {
            foreach (var weldEntry in newWeld.mWelds)
            {
               if (!weldsList.mWelds.ContainsValue(weldEntry.Value))
                  weldsList.mWelds.Add(weldEntry.Key, weldEntry.Value);
            }
         }

         if (weldsList.mWelds.Count > 0)
         {
            m_weldData = new WeldData(weldsList.mWelds, 1);
            CreateAllContours();
         }
      }

      /// <summary>
      /// Устанавливает, какую динамическую шаблон условной сварки использовать
      /// при каждом конкретном изменений в объекте
      /// </summary>
      /// <returns></returns>
      public bool SetCondWeldType()
      {
         // Picks the first McWeld template whose name contains, case-insensitively, the joint,
         // manufacture and length strings, each shortened by its last two characters when longer
         // than two. An 8-character string is therefore matched by its first 6. The index is
         // stored in m_CondWeldType; with no match it returns false and the old index stays.
         List<String> templist = new McWeld().getAllWeldTypes();

         for (int j = 0; j < templist.Count; j++)
         {
            string data;
            JoinTypefactoryConvertToString(m_joinType, out data);
            if (data.Length > 2)
               data = data.Substring(0, data.Length - 2);

            if (templist[j].IndexOf(data, StringComparison.OrdinalIgnoreCase) == -1)
               continue;

            TypeOfManufactoryConvertToString(m_manufType, out data);
            if (data.Length > 2)
               data = data.Substring(0, data.Length - 2);
            if (templist[j].IndexOf(data, StringComparison.OrdinalIgnoreCase) == -1)
               continue;

            LengthTypefactoryConvertToString(m_lengthType, out data);
            if (data.Length > 2)
               data = data.Substring(0, data.Length - 2);
            if (templist[j].IndexOf(data, StringComparison.OrdinalIgnoreCase) == -1)
               continue;

            m_CondWeldType = j;
            return true;
         }

         return false;
      }

      /// <summary>
      /// With the note off, deletes any existing note or text and returns false.
      /// </summary>
      public bool RebuildNote(bool bRefreshOnlyText)
      {
         if (!m_bShowNote)
         {
            DeleteNote();
            return false;
         }

         // A text-only refresh needs m_NoteID to point at a note; otherwise a full rebuild is done.
         if (bRefreshOnlyText && !m_NoteID.IsNull)
         {
            string noteText = CreateNoteText();
            m_NoteID.GetObjectOfType<McNotePosition>().FirstLine = noteText;
            return true;
         }

         // A full rebuild anchors the leader at the midpoint of the first seam and places the note
         // one style-scale unit along X and Y from it.
         McNotePosition oldNote = null;

         Matrix3d ecs;
         GetECS(out ecs);

         Point3d noteLoc = new Point3d();

         if (m_weldData.mWelds == null)
            return false;
         if (m_weldData.mWelds.Count < 1)
            return false;

         //Находим середину сварного шва
         var orthoPoint = m_weldData.mWelds.First().Value.WeldGeom.MidPoint;

         var scale = McObjectManager.CurrentStyle.Scale;

         //Сохраняем расположение заметки
         noteLoc = orthoPoint + new Vector3d(scale, scale, 0);

         DeleteNote();

         // The leg-only layout is tried as plain text near the seam first; if adding that text
         // fails, a regular note is created instead.
         if (m_WeldNoteType == WeldNoteTypes.WeldLegWithoutNote)
         {
            noteLoc = GetPointForOnlyWeldLegNote(m_weldData.mWelds.First().Value);
            if (ShowLegWithoutNote(noteLoc))
               return true;
         }

         if (oldNote == null)
         {
            oldNote = new McNotePosition();

            string text = CreateNoteText();
            if (text == null)
               return false;

            oldNote.FirstLine = text;
         }

         oldNote.DbEntity.Scale = scale / 10;
         oldNote.Origin = noteLoc;

         // The leader is attached to this entity through a geometric parameter when one exists at
         // the anchor, so it follows the weld; otherwise it is a plain segment.
         var param = DbEntity.GetParamAtPoint(orthoPoint);

         if (param != null)
            oldNote.Leader.AddSegmentToObject(orthoPoint, param);
         else
            oldNote.Leader.AddSegment(orthoPoint, noteLoc);
         
         oldNote.Arrow = Arrows.None;
         MarkNoteID = oldNote.ID;
         // Reactors are added both ways: the note hears changes to the weld, and the weld hears
         // erasure of the note through OnPersistentReactor.
         DbEntity.AddReactor(MarkNoteID, true);
         oldNote.DbEntity.AddReactor(ID, true);
         if (!McObjectManager.Add2Document(oldNote.DbEntity))
            return false;

         return true;
      }

      /// <summary>
      /// Adds a text of height 1 with the leg truncated to an integer (4.8 shows "4") to the weld's
      /// document, records its ID, and registers this weld as a reactor on it. Returns false if the
      /// document rejects the object.
      /// </summary>
      private bool ShowLegWithoutNote(Point3d startPnt)
      {
         DeleteNote();
         StandardObjects.DbGeometry text = new StandardObjects.DbGeometry();
         TextGeom tGeom = null;
         tGeom = new TextGeom();
         tGeom.SetText(((int)m_WeldLeg).ToString());
         tGeom.Origin = startPnt;
         tGeom.Height = 1;
         text.Geometry = tGeom;

         text.DbEntity.LineTypeScale = DbEntity.LineTypeScale;
         if (text != null)
         {
            if (!DbEntity.Document.AddObject(text.DbEntity))
               return false;
            m_TextID = text.ID;
            text.DbEntity.AddReactor(m_TextID, true);
            text.DbEntity.AddReactor(ID, true);
         }
         return true;
      }

      /// <summary>
      /// Builds the note text for the current layout from standard, joint, method, leg and length
      /// joined by '-'. The gostLeg character is written before the leg in every layout except the
      /// leg-only one. Leg and length are truncated to integers: leg 6.5 and length 1234.7 end the
      /// longest layout with the character, then 6, then -1234.
      /// </summary>
      private string CreateNoteText()
      {
         StringBuilder sb = new StringBuilder();
         char gostLeg = '\uE71A';
         string temp = string.Empty;

         switch (m_WeldNoteType)
         {
            case WeldNoteTypes.WeldLegWithoutNote:
               sb.Append((int)m_WeldLeg);
               break;
            case WeldNoteTypes.WeldLegWithNote:
               sb.Append(gostLeg).Append((int)m_WeldLeg);
               break;
            case WeldNoteTypes.Weld_Stand_JoinType_Leg:
               WeldStandartConvertToString(m_WeldStandart, out temp);
               sb.Append(temp).
                  Append('-');
               JoinTypefactoryConvertToString(m_joinType, out temp);
               sb.Append(temp).
                  Append('-');
               sb.Append(gostLeg).Append((int)m_WeldLeg);
               break;
            case WeldNoteTypes.Weld_Stand_JoinType_WeldMethod_Leg_Length:
               WeldStandartConvertToString(m_WeldStandart, out temp);
               sb.Append(temp).
                  Append('-');
               JoinTypefactoryConvertToString(m_joinType, out temp);
               sb.Append(temp).
                  Append('-');
               WeldingMethodConvertToString(m_WeldingMethod, out temp);
               sb.Append(temp).
                  Append('-');
               sb.Append(gostLeg).Append((int)m_WeldLeg).
                  Append('-');
               sb.Append((int)m_WeldLength);
               break;
            case WeldNoteTypes.Weld_Stand_Leg:
               WeldStandartConvertToString(m_WeldStandart, out temp);
               sb.Append(temp).
                  Append('-');
               sb.Append(gostLeg).Append((int)m_WeldLeg);
               break;
            default:
               return string.Empty;
         }

         return sb.ToString();
      }

      /// <summary>
      /// Moves the text from the seam midpoint by half a leg along whichever face normal has Z
      /// exactly 0; with neither horizontal it stays at the midpoint.
      /// </summary>
      private Point3d GetPointForOnlyWeldLegNote(Weld weld)
      {
         var retVal = weld.WeldGeom.MidPoint;
         if (weld.Surf1Normal.Z.Equals(0))
            retVal = retVal + weld.Surf1Normal * m_WeldLeg / 2;
         else if (weld.Surf2Normal.Z.Equals(0))
            retVal = retVal + weld.Surf2Normal * m_WeldLeg / 2;

         return retVal;
      }

      /// <summary>
      /// Оттдельная фунция удаление записки
      /// </summary>
      private void DeleteNote()
      {
         // Resets each ID to Null after erasing it, so later IsNull checks treat the object as
         // gone.
         if (!m_NoteID.IsNull)
         {
            McObjectManager.Erase(MarkNoteID);
            m_NoteID = McObjectId.Null;
         }

         if (!m_TextID.IsNull)
         {
            McObjectManager.Erase(m_TextID);
            m_TextID = McObjectId.Null;
         }
      }

      /// <summary>
      /// Sums the seam lengths. For interrupted seams only the piece share counts: a total of 300
      /// with pitch 30 and pieces of 10 gives 100.
      /// </summary>
      private void CalculateWeldLength()
      {
         var tempSumm = 0d;

         foreach (var weld in m_weldData.mWelds.Values)
            tempSumm += weld.WeldGeom.LengthOfCurve;

         if (m_lengthType == LengthType.Interrupted)
            m_WeldLength = tempSumm / m_WeldPitch * m_InterWeldLength;
         else
            m_WeldLength = tempSumm;
      }

      /// <summary>
      /// Looks up a mass coefficient for the symbol, leg and standard. A negative result means no
      /// table entry, and the previous mass is kept. Otherwise mass = coefficient × WeldLength /
      /// 1000, so 0.05 over a length of 2000 gives 0.1.
      /// </summary>
      private void CalculateWeldMass()
      {
         string standart;
         WeldStandartConvertToString(m_WeldStandart, out standart);
         double temp = WeldDbHandler.GetWeldMassCoefficient(m_currentSymbol, m_WeldLeg, standart);
         if (temp < 0)
            return;

         m_WeldMass = temp * WeldLength / 1000;
      }

      /// <summary>
      /// Returns the table symbols for a joint family by their prefix letter; these are the same
      /// letters as the defaults set in the WeldJoinType setter.
      /// </summary>
      private List<string> GetSymbolsArrByJoinType(JointType jointType)
      {
         switch (jointType)
         {
            case JointType.ButtJoint:
               return WeldDbHandler.GetNamesSymbols("С");
            case JointType.LapJoint:
               return WeldDbHandler.GetNamesSymbols("Т");
            case JointType.OverlayJoint:
               return WeldDbHandler.GetNamesSymbols("Н");
            case JointType.CornerJoint:
               return WeldDbHandler.GetNamesSymbols("У");
         }

         return null;
      }

      /// <summary>
      /// Two welds match here when symbol, standard and leg are equal, whatever their seams, length
      /// or display settings.
      /// </summary>
      public bool EqualSpecification(KmWeldInst otherWeld)
      {
         if (otherWeld == null)
            return false;

         return m_currentSymbol.Equals(otherWeld.m_currentSymbol) &&
                m_WeldStandart.Equals(otherWeld.m_WeldStandart) &&
                m_WeldLeg.Equals(otherWeld.m_WeldLeg);
      }

      /// <summary>
      /// Compares the seam data and all settings that affect geometry, note and mass, but not the
      /// display or grip options. GetHashCode combines exactly the same fields, so any field added
      /// to one must be added to the other.
      /// </summary>
      public override bool Equals(object obj)
      {
         // Если параметр является пустой ссылкой, возвращается 
         // значение false. 
         if (obj == null || GetType() != obj.GetType())
            return false;

         KmWeldInst otherWeld = (KmWeldInst)obj;

         return (McObject.Equals(m_weldData, otherWeld.m_weldData) &&
                   m_Is3d == otherWeld.m_Is3d &&
                   m_WeldLeg == otherWeld.m_WeldLeg &&
                   m_WeldLength == otherWeld.m_WeldLength &&
                   m_InterWeldLength == otherWeld.m_InterWeldLength &&
                   m_WeldPitch == otherWeld.m_WeldPitch &&
                   m_lengthType == otherWeld.m_lengthType &&
                   m_manufType == otherWeld.m_manufType &&
                   m_joinType == otherWeld.m_joinType &&
                   m_currentSymbol == otherWeld.m_currentSymbol &&
                   m_WeldingMethod == otherWeld.m_WeldingMethod &&
                   m_CondWeldType == otherWeld.m_CondWeldType &&
                   m_WeldStandart == otherWeld.m_WeldStandart &&
                   m_WeldMass == otherWeld.m_WeldMass);
      }

      /// <summary>
      /// Combines the same fields as Equals with the usual multiply-by-31 scheme; the arithmetic
      /// wraps on overflow.
      /// </summary>
      public override int GetHashCode()
      {
         unchecked // Overflow is fine, just wrap
         {
            int hash = 17;
            hash = hash * 31 + (m_weldData != null ? m_weldData.GetHashCode() : 0);
            hash = hash * 31 + m_Is3d.GetHashCode();
            hash = hash * 31 + m_WeldLeg.GetHashCode();
            hash = hash * 31 + m_WeldLength.GetHashCode();
            hash = hash * 31 + m_InterWeldLength.GetHashCode();
            hash = hash * 31 + m_WeldPitch.GetHashCode();
            hash = hash * 31 + m_lengthType.GetHashCode();
            hash = hash * 31 + m_manufType.GetHashCode();
            hash = hash * 31 + m_joinType.GetHashCode();
            hash = hash * 31 + (m_currentSymbol != null ? m_currentSymbol.GetHashCode() : 0);
            hash = hash * 31 + m_WeldingMethod.GetHashCode();
            hash = hash * 31 + m_CondWeldType.GetHashCode();
            hash = hash * 31 + m_WeldStandart.GetHashCode();
            hash = hash * 31 + m_WeldMass.GetHashCode();

            return hash;
         }
      }

      /// <summary>
      /// The order here is the order of rows in the property grid; note options are listed only for
      /// 2D welds.
      /// </summary>
      private List<string> GetPropNames()
      {
         List<string> propNames = new List<string>();
         propNames.Add("Standard");
         propNames.Add("WeldingMethod");
         propNames.Add("TypeOfManufacture");
         propNames.Add("JointType");
         propNames.Add("Symbol");
         propNames.Add("LengthType");
         propNames.Add("WeldLeg");
         propNames.Add("WeldLength");
         propNames.Add("WeldPitch");
         propNames.Add("InterrWeldLength");
         propNames.Add("WeldDisplayType");
         propNames.Add("CalculatedContour");
         propNames.Add("ShowGrips");
         propNames.Add("ShowRoundedEnds");
         propNames.Add("IncludeInSpecification");
         propNames.Add("WeldMass");
         if (!m_Is3d)
         {
            propNames.Add("Note");
            propNames.Add("WeldNoteType");
         }
         return propNames;
      }

      public ICollection<McDynamicProperty> GetProperties(out bool exclusive)
      {
         // exclusive = true makes these the only properties shown. The conditional-symbol rows are
         // appended whenever the 2D display type is Conditional.
         exclusive = true;

         List<McDynamicProperty> propList = new List<McDynamicProperty>();
         var propNames = GetPropNames();

         foreach (var propName in propNames)
         {
            var prop = GetProperty(propName);
            if (prop != null)
               propList.Add(prop);
         }

         if (m_DisplayType2D == DisplayType2D.Conditional)
         {
            var tempProps = CreatePropsForCondWeld();
            if (tempProps.Count > 0)
               propList.AddRange(tempProps);
         }

         return propList;
      }

      public McDynamicProperty GetProperty(string name)
      {
         // Reads the first seam before the switch, so calling this with no seams throws.
         var sc = m_weldData.mWelds.Values.First().SurfEnt2;
         switch (name)
         {
            case "Standard":
               List<string> standarts = new List<string>();
               string standart;
               WeldStandartConvertToString(WeldStandarts.WeldStandart2, out standart);
               standarts.Add(standart);
               WeldStandartConvertToString(WeldStandarts.WeldStandart3, out standart);
               standarts.Add(standart);
               WeldStandartConvertToString(m_WeldStandart, out standart);
               // Requisite properties use SetReadOnly(-1) in 3D and SetReadOnly(1) in 2D, matching
               // the computed WeldLength and WeldMass rows, which always use 1.
               WeldPropertyImpl standartProp = new WeldPropertyImpl(this, Strings.Requisites,
                                            name, Strings.Standard, standart);
               standartProp.SetValues(standarts);
               standartProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  standartProp.SetReadOnly(-1);
                  standartProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               }
               else
                  standartProp.SetReadOnly(1);
               return standartProp;

            case "WeldingMethod":
               List<string> weldMethods = new List<string>();
               // Offers only the methods allowed for the current standard.
               foreach (WeldingMethods weldMethod in GOSTToWeldingMethods[m_WeldStandart])
               {
                  string res;
                  WeldingMethodConvertToString(weldMethod, out res);
                  weldMethods.Add(res);
               }

               string method;
               WeldingMethodConvertToString(m_WeldingMethod, out method);
               WeldPropertyImpl methodProp = new WeldPropertyImpl(this, Strings.Requisites,
                                            name, Strings.WeldingMethod, method);
               methodProp.SetValues(weldMethods);
               methodProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  methodProp.SetReadOnly(-1);
               }
               else
                  methodProp.SetReadOnly(1);
               methodProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return methodProp;

            case "TypeOfManufacture":
               List<string> typeOfManufactories = new List<string>();
               string tipeOfManufactory;
               TypeOfManufactoryConvertToString(TypeOfManufacture.Installation, out tipeOfManufactory);
               typeOfManufactories.Add(tipeOfManufactory);
               TypeOfManufactoryConvertToString(TypeOfManufacture.Factory, out tipeOfManufactory);
               typeOfManufactories.Add(tipeOfManufactory);
               TypeOfManufactoryConvertToString(m_manufType, out tipeOfManufactory);
               WeldPropertyImpl manufacture = new WeldPropertyImpl(this, Strings.Requisites,
                                     name, Strings.WeldTypeManuf, tipeOfManufactory);
               manufacture.SetValues(typeOfManufactories);
               manufacture.SetBrowsable(1);
               if (m_Is3d)
               {
                  manufacture.SetReadOnly(-1);
               }
               else
                  manufacture.SetReadOnly(1);
               return manufacture;

            case "JointType":
               List<string> jointTypes = new List<string>();
               string jointType;
               JoinTypefactoryConvertToString(JointType.ButtJoint, out jointType);
               jointTypes.Add(jointType);
               JoinTypefactoryConvertToString(JointType.CornerJoint, out jointType);
               jointTypes.Add(jointType);
               JoinTypefactoryConvertToString(JointType.LapJoint, out jointType);
               jointTypes.Add(jointType);
               JoinTypefactoryConvertToString(JointType.OverlayJoint, out jointType);
               jointTypes.Add(jointType);
               JoinTypefactoryConvertToString(m_joinType, out jointType);
               WeldPropertyImpl jointProp = new WeldPropertyImpl(this, Strings.Requisites,
                                                name, Strings.WeldJointType, jointType);
               jointProp.SetValues(jointTypes);
               jointProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  jointProp.SetReadOnly(-1);
               }
               else
                  jointProp.SetReadOnly(1);
               jointProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return jointProp;

            case "Symbol":
               // Offers the table symbols of the current joint family; without any, the current
               // symbol is still shown but no list is set.
               var symbolsArr = GetSymbolsArrByJoinType(m_joinType);
               WeldPropertyImpl symbolsProp = new WeldPropertyImpl(this, Strings.Requisites,
                                           name, Strings.WeldSymbols, m_currentSymbol);
               if (symbolsArr != null && symbolsArr.Count > 0)
                  symbolsProp.SetValues(symbolsArr);
               symbolsProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  symbolsProp.SetReadOnly(-1);
               }
               else
                  symbolsProp.SetReadOnly(1);
               symbolsProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return symbolsProp;

            case "LengthType":
               List<string> lengthTypes = new List<string>();
               string lengthType;
               LengthTypefactoryConvertToString(LengthType.Solid, out lengthType);
               lengthTypes.Add(lengthType);
               LengthTypefactoryConvertToString(LengthType.Interrupted, out lengthType);
               lengthTypes.Add(lengthType);
               LengthTypefactoryConvertToString(m_lengthType, out lengthType);
               WeldPropertyImpl lengthProp = new WeldPropertyImpl(this, Strings.Requisites,
                                                   name, Strings.WeldLengthType, lengthType);
               lengthProp.SetValues(lengthTypes);
               lengthProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  lengthProp.SetReadOnly(-1);
               }
               else
                  lengthProp.SetReadOnly(1);
               lengthProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return lengthProp;

            case "WeldLeg":
               List<string> legs = new List<string>();
               // Offers the legs listed for the current symbol, while the current leg is shown
               // even when it is not in that list.
               foreach (var legValue in WeldDbHandler.GetWeldTable().
                        GetWeldLegsBySymbol(m_currentSymbol))
               {
                  string leg = legValue.ToString();
                  legs.Add(leg);
               }
               string legString = m_WeldLeg.ToString();
               WeldPropertyImpl legProp = new WeldPropertyImpl(this, Strings.Geometry,
                                           name, Strings.WeldLeg, legString);
               legProp.SetValues(legs);
               legProp.SetBrowsable(1);
               legProp.SetReadOnly(-1);
               legProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return legProp;


            case "WeldLength":
               WeldPropertyImpl propLength = new WeldPropertyImpl(this, Strings.Geometry,
                                               name, Strings.WeldLength, WeldLength);
               propLength.SetBrowsable(1);
               propLength.SetReadOnly(1);
               return propLength;


            case "WeldPitch":
               WeldPropertyImpl pitchProp = new WeldPropertyImpl(this, Strings.Geometry, name,
                                   Strings.WeldPitch, m_WeldPitch);
               // Pitch and piece length are shown only for interrupted seams.
               if (m_lengthType == LengthType.Interrupted)
               {
                  pitchProp.SetBrowsable(1);
                  pitchProp.SetReadOnly(-1);
               }
               else
                  pitchProp.SetBrowsable(-1);
               return pitchProp;

            case "InterrWeldLength":
               WeldPropertyImpl interLengthProp = new WeldPropertyImpl(this, Strings.Geometry,
                           name, Strings.WeldInterrLength, m_InterWeldLength);
               if (m_lengthType == LengthType.Interrupted)
               {
                  interLengthProp.SetBrowsable(1);
                  interLengthProp.SetReadOnly(-1);
               }
               else
                  interLengthProp.SetBrowsable(-1);
               return interLengthProp;

            case "Note":
               List<string> noteVisibilityValues = new List<string>();
               string noteVisibilit;
               ShowNoteConvertToString(true, out noteVisibilit);
               noteVisibilityValues.Add(noteVisibilit);
               ShowNoteConvertToString(false, out noteVisibilit);
               noteVisibilityValues.Add(noteVisibilit);
               ShowNoteConvertToString(m_bShowNote, out noteVisibilit);
               WeldPropertyImpl noteVisibilityProp = new WeldPropertyImpl(this, Strings.WeldNote, name,
                                            Strings.ShowNote, noteVisibilit);
               noteVisibilityProp.SetValues(noteVisibilityValues);
               noteVisibilityProp.SetBrowsable(1);
               noteVisibilityProp.SetReadOnly(-1);
               noteVisibilityProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return noteVisibilityProp;

            case "WeldNoteType":
               List<string> noteTypes = new List<string>();
               string noteType;
               NoteContentConvertToString(WeldNoteTypes.WeldLegWithNote, out noteType);
               noteTypes.Add(noteType);
               NoteContentConvertToString(WeldNoteTypes.Weld_Stand_Leg, out noteType);
               noteTypes.Add(noteType);
               NoteContentConvertToString(WeldNoteTypes.Weld_Stand_JoinType_Leg, out noteType);
               noteTypes.Add(noteType);
               NoteContentConvertToString(WeldNoteTypes.Weld_Stand_JoinType_WeldMethod_Leg_Length, out noteType);
               noteTypes.Add(noteType);
               NoteContentConvertToString(WeldNoteTypes.WeldLegWithoutNote, out noteType);
               noteTypes.Add(noteType);
               NoteContentConvertToString(m_WeldNoteType, out noteType);
               WeldPropertyImpl noteTypeProp = new WeldPropertyImpl(this, Strings.WeldNote, name,
                                            Strings.WeldNoteContent, noteType);
               noteTypeProp.SetValues(noteTypes);
               // The note-content row is shown only while the note is on.
               if (m_bShowNote)
                  noteTypeProp.SetBrowsable(1);
               else
                  noteTypeProp.SetBrowsable(-1);
               noteTypeProp.SetReadOnly(-1);
               noteTypeProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return noteTypeProp;

            case "WeldDisplayType":
               List<string> displayTypes = new List<string>();
               string displayType;
               
               // Offers the 3D or the 2D display options depending on the current mode; both are
               // saved under the same "WeldDisplayType" name.
               if (Is3d)
               {
                  DisplayType3DConvertToString(DisplayType3D.Cylinder, out displayType);
                  displayTypes.Add(displayType);
                  DisplayType3DConvertToString(DisplayType3D.Sector, out displayType);
                  displayTypes.Add(displayType);
                  DisplayType3DConvertToString(DisplayType3D.Polyline, out displayType);
                  displayTypes.Add(displayType);
                  DisplayType3DConvertToString(m_DisplayType3D, out displayType);
               }
               else
               {
                  DisplayType2DConvertToString(DisplayType2D.Full, out displayType);
                  displayTypes.Add(displayType);
                  DisplayType2DConvertToString(DisplayType2D.Conditional, out displayType);
                  displayTypes.Add(displayType);
                  DisplayType2DConvertToString(m_DisplayType2D, out displayType);
               }

               WeldPropertyImpl displayTypeProp = new WeldPropertyImpl(this, Strings.Geometry,
                                            name, Strings.DisplayType, displayType);
               displayTypeProp.SetValues(displayTypes);
               displayTypeProp.SetBrowsable(1);
               displayTypeProp.SetReadOnly(-1);
               displayTypeProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return displayTypeProp;

            case "ShowGrips":
               List<string> seeGripsValues = new List<string>();
               string forString = Strings.Yes;
               seeGripsValues.Add(forString);
               forString = Strings.No;
               seeGripsValues.Add(forString);
               forString = m_bShowGrips ? Strings.Yes : Strings.No;

               WeldPropertyImpl seeGripsProp = new WeldPropertyImpl(this, Strings.Geometry,
                                             name, Strings.WeldShowGrips, forString);
               seeGripsProp.SetValues(seeGripsValues);
               seeGripsProp.SetBrowsable(1);
               seeGripsProp.SetReadOnly(-1);
               seeGripsProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return seeGripsProp;

            case "ShowRoundedEnds":
               List<string> roundEndsValues = new List<string>();
               string rndEnds = Strings.Yes;
               roundEndsValues.Add(rndEnds);
               rndEnds = Strings.No;
               roundEndsValues.Add(rndEnds);
               rndEnds = m_bShowRounding ? Strings.Yes : Strings.No;

               WeldPropertyImpl roundEndsProp = new WeldPropertyImpl(this, Strings.Geometry,
                                             name, Strings.WeldShowRoundedEnds, rndEnds);
               roundEndsProp.SetValues(roundEndsValues);

               // Rounded ends apply only to the 3D Cylinder display, so the row is hidden
               // otherwise.
               if (m_Is3d && m_DisplayType3D == DisplayType3D.Cylinder)
               {
                  roundEndsProp.SetBrowsable(1);
               }
               else
                  roundEndsProp.SetBrowsable(-1);
               roundEndsProp.SetReadOnly(-1);
               roundEndsProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return roundEndsProp;

            case "IncludeInSpecification":
               List<string> includeSpecification = new List<string>();
               string incSpec = Strings.Yes;
               includeSpecification.Add(incSpec);
               incSpec = Strings.No;
               includeSpecification.Add(incSpec);
               incSpec = m_bIncludeInSpecification ? Strings.Yes : Strings.No;

               WeldPropertyImpl specificationProp = new WeldPropertyImpl(this, Strings.Requisites,
                                           name, Strings.IncludeInSpecification, incSpec);
               specificationProp.SetValues(includeSpecification);
               specificationProp.SetBrowsable(1);
               if (m_Is3d)
               {
                  specificationProp.SetReadOnly(-1);
               }
               else
                  specificationProp.SetReadOnly(1);
               specificationProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
               return specificationProp;

            case "WeldMass":
               WeldPropertyImpl propMass = new WeldPropertyImpl(this, Strings.Requisites,
                                                name, Strings.WeldMass, m_WeldMass);
               propMass.SetBrowsable(1);
               propMass.SetReadOnly(1);
               return propMass;

            default: return null;
         }
      }

      private List<McDynamicProperty> CreatePropsForCondWeld()
      {
         // Builds a temporary McWeld with the current template and overrides, reads its geometry
         // properties, and drops their first eight entries. The remaining rows, except "Length",
         // are mirrored as editable properties of this weld, after a dropdown of all templates.
         var retProps = new List<McDynamicProperty>();
         McWeld weld = new McWeld();
         weld.WeldType = m_CondWeldType;

         EditCondWeldProps(weld);

         weld.DbEntity.Update();
         List<string> types = weld.getAllWeldTypes();

         var props = weld.DbEntity.GetProperties(Pelvira.McProperties.PropertyType.OnlyForGeom).GetProps();
         props.RemoveRange(0, 8);

         string weldTypeVal = types[m_CondWeldType];
         WeldPropertyImpl weldProp = new WeldPropertyImpl(this, Strings.Geometry,
                              "WeldCondType", Strings.WeldType, weldTypeVal);
         weldProp.SetValues(types);
         weldProp.SetBrowsable(1);
         weldProp.SetReadOnly(-1);
         weldProp.SetExAttributes(ExAttributesProperties.GiveEditorBrowse);
         retProps.Add(weldProp);

         foreach (var prop in props)
         {
            if (prop.Name == "Length")
               continue;

            var weldPropT = new WeldPropertyImpl(this, Strings.Geometry,
                                 prop.Name, prop.DisplayName, prop.GetValue());
            weldPropT.SetBrowsable(1);
            weldPropT.SetReadOnly(-1);

            if (weldPropT != null)
               retProps.Add(weldPropT);

            // The first time a parameter name is met, its current value is recorded in
            // m_CondWeldProps so SetPropertyValue can find it by name later. Exceptions while
            // recording are swallowed, leaving the row shown but unrecorded.
            var propValue = prop.GetValue();

            //если проперти измененно, то сохраняем его состояние
            try
            {
               var isFind = false;
               if (m_CondWeldProps != null)
               {
                  foreach (var storedProp in m_CondWeldProps)
                  {
                     if (storedProp.PropName == prop.Name)
                     {
                        isFind = true;
                        break;
                     }
                  }

                  if(isFind)
                     continue;

                  CondWeldProperty temp = new CondWeldProperty();
                  temp.PropName = prop.Name;
                  temp.SetValue(propValue);
                  m_CondWeldProps.Add(temp);
               }
            }
            catch
            {
            }
         }
         
         return retProps;
      }

      private bool CanBeChanged()
      {
         // Returns false while the weld protection bit is set in the configuration.
         if ((int)(McContext.ConfigurationID & ConfigurationValue.WeldsProtection) != 0)
            return false;

         return true;
      }

      /// <summary>
      /// Устанавливает значание свойства
      /// </summary>
      /// <param name="propName">Имя свойства</param>
      /// <param name="value">Значение</param>
      /// <param name="extStoredVal">Доверительное значение</param>
      /// <returns></returns>
      public bool SetPropertyValue(string propName, object value, ref object extStoredVal)
      {
         // Conditional-symbol overrides are checked first, so a stored name takes precedence over
         // the regular properties. The changed entry is written back into the list. Any exception
         // makes the call return false.
         if (!CanBeChanged())
            return false;

         var retVal = false;

         try
         {
            if (m_CondWeldProps != null)
            {
               for (int i = 0; i < m_CondWeldProps.Count; i++)
               {
                  if (m_CondWeldProps[i].PropName == propName)
                  {
                     TryModify();
                     CondWeldProperty temp = m_CondWeldProps[i];
                     temp.SetValue(value);
                     m_CondWeldProps[i] = temp;
                     retVal =  true;
                     return retVal;
                  }
               }
            }

            retVal = _SetPropertyValue(propName, value, ref extStoredVal);
         }
         catch
         {
            retVal = false;
         }

         return retVal;
      }

      public bool _SetPropertyValue(string propName, object value, ref object extStoredVal)
      {
         // Values arrive as display strings from the grid and are converted back to enums.
         // Unrecognised text applies the converter's default value instead of being rejected.
         switch (propName)
         {
            case "TypeOfManufacture":
               if (value != null)
               {
                  string manufType = value.ToString();
                  TypeOfManufacture typeManuf;
                  TypeOfManufactoryConvertToEnum(manufType, out typeManuf);
                  WeldTypeOfManufacture = typeManuf;
                  return true;
               }
               return false;

            case "JointType":
               if (value != null)
               {
                  string jointType = value.ToString();
                  JointType joint;
                  JoinTypeConvertToEnum(jointType, out joint);
                  WeldJoinType = joint;
                  return true;
               }
               return false;

            case "LengthType":
               if (value != null)
               {
                  // The length type is written directly. In 2D conditional display it re-picks the
                  // template, and it fills in default piece length and pitch while they are still
                  // negative.
                  TryModify();
                  string lenType = value.ToString();
                  LengthTypeConvertToEnum(lenType, out m_lengthType);

                  if (!m_Is3d)
                  {
                     if (m_DisplayType2D == DisplayType2D.Conditional)
                        SetCondWeldType();
                  }

                  if (m_InterWeldLength < 0 || m_WeldPitch < 0)
                     SetParamsInterrWeld();

                  return true;
               }
               return false;

            case "Symbol":
               if (value != null)
               {
                  WeldSymbol = value.ToString();
                  return true;
               }
               return false;

            case "WeldLeg":
               var leg = Convert.ToDouble(value);
               // Only positive legs are accepted; the setter then resizes contours and refreshes
               // the note.
               if (Util.FGT(leg, 0, WeldUtil.dTol))
               {
                  WeldLeg = leg;
                  return true;
               }
               return false;

            case "WeldPitch":
               var pitch = Convert.ToDouble(value);
               // The pitch must exceed the piece length by more than 1: with pieces of 10, pitch
               // 11 is rejected and 12 accepted.
               if (Util.FGT(pitch, 0, WeldUtil.dTol) &&
                   Util.FGT(pitch, m_InterWeldLength + 1, WeldUtil.dTol))
               {
                  WeldPitch = pitch;
                  return true;
               }
               return false;

            case "InterrWeldLength":
               var length = Convert.ToDouble(value);
               // The piece length must stay more than 1 below the pitch: with pitch 30, the
               // largest accepted value is just under 29.
               if (Util.FGT(length, 0, WeldUtil.dTol) &&
                   Util.FLT(length + 1, m_WeldPitch, WeldUtil.dTol))
               {
                  InterrWeldLength = length;
                  return true;
               }

               return false;

            case "WeldingMethod":
               if (value != null)
               {
                  TryModify(false);
                  string method = value.ToString();
                  // Written straight into the field, so the method is not checked against the
                  // current standard here.
                  WeldingMethodConvertToEnum(method, out m_WeldingMethod);

                  if (m_bShowNote)
                     RebuildNote(true);

                  return true;
               }
               return false;
            case "Standard":
               if (value != null)
               {
                  WeldStandart = value.ToString();
               }
               return false;

            case "Note":
               if (value != null)
               {
                  TryModify(false);
                  string noteVisibility = value.ToString();
                  // The flag is written directly, then a full rebuild creates or deletes the note
                  // to match.
                  ShowNoteConvertToBool(noteVisibility, out m_bShowNote);

                  RebuildNote(false);

                  return true;
               }
               return false;

            case "WeldNoteType":
               if (value != null)
               {
                  string noteType = value.ToString();
                  WeldNoteTypes type;
                  NoteContentConvertToEnum(noteType, out type);
                  WeldNoteType = type;
                  return true;
               }
               return false;

            case "WeldDisplayType":
               if (value != null)
               {
                  TryModify(false);
                  string displayType = value.ToString();

                  if (Is3d)
                  {
                     DisplayType3D type3d;
                     DisplayType3DConvertToEnum(displayType, out type3d);
                     WeldDisplayType3D = type3d;
                  }
                  else
                  {
                     DisplayType2D type2d;
                     DisplayType2DConvertToEnum(displayType, out type2d);
                     WeldDisplayType2D = type2d;
                  }
                  return true;
               }
               return false;

            case "WeldCondType":
               if (value != null)
               {
                  TryModify();
                  // Maps the chosen template name to its index in McWeld's list; a name not in the
                  // list leaves the index as it was.
                  McWeld weld = new McWeld();
                  weld.WeldType = m_CondWeldType;
                  weld.DbEntity.Update();
                  int tempWeldType = weld.getAllWeldTypes().IndexOf(value.ToString());
                  if (tempWeldType != -1)
                     m_CondWeldType = tempWeldType;
               }
               return true;

            case "ShowGrips":
               if (value != null)
               {
                  TryModify();
                  String forString = value as String;
                  if (forString != null)
                  {
                     // Yes/No grid values are compared with the resource Yes string; any other
                     // text counts as false.
                     m_bShowGrips = forString == Strings.Yes ? true : false;
                     return true;
                  }
               }
               return false;

            case "ShowRoundedEnds":
               if (value != null)
               {
                  TryModify();
                  String forString = value as String;
                  if (forString != null)
                  {
                     m_bShowRounding = forString == Strings.Yes ? true : false;
                     return true;
                  }
               }
               return false;

            case "IncludeInSpecification":
               if (value != null)
               {
                  String forString = value as String;
                  if (forString != null)
                  {
                     IncludeInSpecification = forString == Strings.Yes ? true : false;
                     return true;
                  }
               }
               return false;
            default: return false;
         }
      }

      #region mcStream
      public override bool SupportMcStreamSerialization()
      {
         // Opts in to McStream serialisation, so write and read below are used for persistence.
         return true;
      }

      public override hresult write(McStream stream)
      {
         // Version 1, sub-version 12. read accepts a field only when the stored sub-version is
         // high enough, so a new field must go at the end with a higher sub-version here and a
         // matching s > 12 check in read.
         stream.PutVersion(1, 12);

         // The preview and the seam data are optional; a bool before each one tells read whether
         // it follows.
         bool m_3dImageSet = (m_3dImage != null);
         stream.PutBool(m_3dImageSet);
         if (m_3dImageSet)
            m_3dImage.write(stream);

         bool m_weldDataSet = (m_weldData != null);
         stream.PutBool(m_weldDataSet);
         if (m_weldDataSet)
            m_weldData.write(stream);

         stream.PutDouble(m_WeldLeg);
         stream.PutDouble(m_WeldLength);
         stream.PutDouble(m_WeldPitch);
         stream.PutEnumerable<TypeOfManufacture>(m_manufType);
         stream.PutEnumerable<JointType>(m_joinType);
         stream.PutEnumerable<LengthType>(m_lengthType);
         stream.PutString(m_currentSymbol);
         stream.PutDouble(m_InterWeldLength);
         stream.PutBool(m_Is3d);
         stream.PutEnumerable<WeldingMethods>(m_WeldingMethod);
         stream.PutEnumerable<WeldStandarts>(m_WeldStandart);//версия 2-го закладки записи
         stream.PutBool(m_bShowNote);
         stream.PutEnumerable<WeldNoteTypes>(m_WeldNoteType);
         stream.PutId(m_NoteID);
         stream.PutId(m_TextID);
         stream.PutEnumerable<DisplayType2D>(m_DisplayType2D);
         stream.PutInt(m_CondWeldType);

         int size;
         if (m_CondWeldProps == null)
         {
            size = 0;
            stream.PutInt(size);
         }
         else
         {
            size = m_CondWeldProps.Count;
            stream.PutInt(size);
            // Each override is written as int, double, bool and name. read rebuilds it from the
            // first of the int or double that is not −1, else from the bool.
            foreach (var prop in m_CondWeldProps)
            {
               stream.PutInt(prop.GetValue<int>());
               stream.PutDouble(prop.GetValue<double>());
               stream.PutBool(prop.GetValue<bool>());
               stream.PutString(prop.PropName);
               size++;
            }

         }

         // Two constant true flags keep their stream positions; read reads and discards them.
         var m_bShowPolylineBool = true;
         stream.PutBool(m_bShowPolylineBool);
         stream.PutBool(m_bShowGrips);
         var m_seeFormSchemeBool = true;
         stream.PutBool(m_seeFormSchemeBool);
         stream.PutBool(m_bShowRounding);
         stream.PutBool(m_bIncludeInSpecification);
         stream.PutDouble(m_WeldMass);
         stream.PutEnumerable<DisplayType3D>(m_DisplayType3D);

         stream.PutString(m__strID);
         stream.PutBool(m_bMirrorCondWeld);
         stream.WriteVersionBlockEnd();
         return hresult.s_Ok;
      }

      public override hresult read(McStream stream)
      {
         // Streams with a major version above 1 are rejected. The sub-version s then decides which
         // later fields exist, and missing ones take the defaults set here, for example a 3D
         // display of Cylinder and a template index of 3.
         short v = 0, s = 0;
         if (!stream.ReadVersionBlockStart(out v, out s))
            return hresult.e_Fail;
         if (v > 1) // > m_version
            return hresult.e_McNoLoadOldVersionObjects;


         bool m_3dImageSet;
         if (!stream.GetBool(out m_3dImageSet))
            return hresult.e_Fail;
         if (m_3dImageSet)
         {
            m_3dImage = new McCxImage();
            if (hresult.s_Ok != m_3dImage.read(stream))
               return hresult.e_Fail;

         }

         bool m_weldDataSet;
         if (!stream.GetBool(out m_weldDataSet))
            return hresult.e_Fail;
         if (m_weldDataSet)
         {
            m_weldData = new WeldData();
            if (hresult.s_Ok != m_weldData.read(stream))
               return hresult.e_Fail;
         }

         if (!stream.GetDouble(out m_WeldLeg))
            return hresult.e_Fail;

         if (!stream.GetDouble(out m_WeldLength))
            return hresult.e_Fail;

         if (!stream.GetDouble(out m_WeldPitch))
            return hresult.e_Fail;

         if (!stream.GetEnumerable<TypeOfManufacture>(out m_manufType))
            return hresult.e_Fail;

         if (!stream.GetEnumerable<JointType>(out m_joinType))
            return hresult.e_Fail;

         if (!stream.GetEnumerable<LengthType>(out m_lengthType))
            return hresult.e_Fail;

         if (!stream.GetString(ref m_currentSymbol))
            return hresult.e_Fail;

         // Each default is assigned before its s check, so an older stream leaves a known value
         // instead of whatever was in the field.
         m_InterWeldLength = -1;
         if (s > 0)
         {
            if (!stream.GetDouble(out m_InterWeldLength))
               return hresult.e_Fail;
         }

         m_Is3d = true;
         if (s > 1)
         {
            if (!stream.GetBool(out m_Is3d))
               return hresult.e_Fail;
         }

         //закладка записи 2 версии
         if (s > 2)
         {
            if (!stream.GetEnumerable<WeldingMethods>(out m_WeldingMethod))
               return hresult.e_Fail;

            if (!stream.GetEnumerable<WeldStandarts>(out m_WeldStandart))
               return hresult.e_Fail;
         }

         //закладка записи 3 версии
         m_bShowNote = false;
         m_WeldNoteType = WeldNoteTypes.WeldLegWithoutNote;

         if (s > 3)
         {
            if (!stream.GetBool(out m_bShowNote))
               return hresult.e_Fail;

            if (!stream.GetEnumerable<WeldNoteTypes>(out m_WeldNoteType))
               return hresult.e_Fail;

            if (!stream.GetId(ref m_NoteID))
               return hresult.e_Fail;

            if (!stream.GetId(ref m_TextID))
               return hresult.e_Fail;
         }

         m_DisplayType2D = DisplayType2D.Full;
         m_CondWeldType = 3;
         m_CondWeldProps = new List<CondWeldProperty>();

         //закладка записи 4 версии
         if (s > 4)
         {
            if (!stream.GetEnumerable<DisplayType2D>(out m_DisplayType2D))
               return hresult.e_Fail;

            if (!stream.GetInt(out m_CondWeldType))
               return hresult.e_Fail;

            int size;
            if (!stream.GetInt(out size))
               return hresult.e_Fail;

            // Rebuilds each override from the same int, double, bool, name layout that write
            // produces.
            for (int i = 0; i < size; i++)
            {
               int tempInt;
               stream.GetInt(out tempInt);

               double tempDouble;
               stream.GetDouble(out tempDouble);

               bool tempBool;
               stream.GetBool(out tempBool);

               string tempString = "";
               stream.GetString(ref tempString);

               if (tempInt != -1)
                  m_CondWeldProps.Add(new CondWeldProperty(tempString, tempInt));
               else if (tempDouble != -1)
                  m_CondWeldProps.Add(new CondWeldProperty(tempString, tempDouble));
               else m_CondWeldProps.Add(new CondWeldProperty(tempString, tempBool));
            }
         }

         bool m_bShowPolylineBool;
         if (s > 5)
         {
            if (!stream.GetBool(out m_bShowPolylineBool))
               return hresult.e_Fail;
         }

         m_bShowGrips = true;
         if (s > 6)
         {
            if (!stream.GetBool(out m_bShowGrips))
               return hresult.e_Fail;

            bool m_seeFormSchemeBool;
            if (!stream.GetBool(out m_seeFormSchemeBool))
               return hresult.e_Fail;
         }

         m_bShowRounding = false;
         if (s > 7)
         {
            if (!stream.GetBool(out m_bShowRounding))
               return hresult.e_Fail;
         }

         m_WeldMass = 0;
         m_bIncludeInSpecification = true;
         if (s > 8)
         {
            if (!stream.GetBool(out m_bIncludeInSpecification))
               return hresult.e_Fail;

            if (!stream.GetDouble(out m_WeldMass))
               return hresult.e_Fail;
         }

         m_DisplayType3D = DisplayType3D.Cylinder;
         if (s > 9)
         {
            if (!stream.GetEnumerable<DisplayType3D>(out m_DisplayType3D))
               return hresult.e_Fail;
         }

         m__strID = null;
         if (s > 10)
         {
            if (!stream.GetString(ref m__strID))
               return hresult.e_Fail;
         }

         m_bMirrorCondWeld = false;
         if (s > 11)
         {
            if (!stream.GetBool(out m_bMirrorCondWeld))
               return hresult.e_Fail;
         }

         // The closing block marker must match, or the whole read fails.
         if (!stream.ReadVersionBlockEnd())
            return hresult.e_Fail;

         return hresult.s_Ok;
      }
      #endregion

      #region SolidBody builder(Empty commit method)
      /// <summary>
      /// Returns a new empty body without using this weld's data.
      /// </summary>
      public SolidBody GetSolidBody()
      {
         return new SolidBody();
      }
      #endregion
   }
}
