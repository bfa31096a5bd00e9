/*
 * Declares the managed contracts for BelneNor objects: a plain three-double value, four interfaces
 * (duplication values, attribute containers, creator lists, converter settings), and a 16-byte
 * internal struct. The geometric operations share one shape across the interfaces. Transform takes
 * an MbMatrix3D, Move takes an MbVector3D, and Rotate takes an MbAxis3D with an angle, and each is
 * paired with an MbRegTransform. Several getters take a caller-supplied ICollection to receive
 * their results instead of returning a new collection. A few members hand values back through ref
 * parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace BelneNor
{
    /// <summary>
    /// C# structs default to sequential layout, so the three doubles sit in x, y, z order with no
    /// padding, 24 bytes in all; reordering the fields changes that layout.
    /// </summary>
    public struct DoubleTriple
    {
        public double x;
        public double y;
        public double z;
    }

    public interface IDuplicationValues
    {
        MbeDuplicatesType Type();

        void Transform(MbMatrix3D A_0, MbRegTransform A_1);

        void Move(MbVector3D A_0, MbRegTransform A_1);

        void Rotate(MbAxis3D __unnamed000, double ang, MbRegTransform __unnamed002);

        MbProperties Properties { get; set; }

        bool IsSame(IDuplicationValues __unnamed000, double accuracy);

        IDuplicationValues Duplicate(MbRegDuplicate A_0);

        void GenerateTransformMatrices(MbMatrix3D_StdVector A_0);

        SizeT Count { get; }

        /// <summary>
        /// Both pointer-returning members can only be called from an unsafe context.
        /// </summary>
        unsafe DuplicationValues* DuplicationValuesNPtr();

        unsafe DuplicationValues* DuplicationValuesNRef();
    }

    public interface IMbAttributeContainer
    {
        MbeImplicationType ImplicationType();

        void AttributesAssign(MbAttributeContainer arg_1);

        uint AttributesCount();

        bool RemoveAttributes(MbeAttributeType type, MbeAttributeType subType);

        void RemoveAttributes();

        bool AddAttribute(MbAttribute attr, bool checkSame);

        /// <summary>
        /// The caller supplies the collection that receives the results; the same pattern holds for
        /// the two getters below.
        /// </summary>
        void GetAttributes(System.Collections.Generic.ICollection<MbAttribute> attrs, MbeAttributeType type, MbeAttributeType subType);

        void GetCommonAttributes(System.Collections.Generic.ICollection<MbAttribute> attrs, string samplePrompt, MbeAttributeType subType);

        void GetStringAttributes(System.Collections.Generic.ICollection<MbAttribute> attrs, string sampleContent);

        bool RemoveAttribute(MbAttribute arg_1);

        MbAttribute GetSimpleAttribute(MbeAttributeType arg_1);

        MbAttribute SetSimpleAttribute(MbAttribute simpAttr);

        MbAttribute SetSimpleAttribute(MbeAttributeType arg_1);

        void RemoveSimpleAttribute(MbeAttributeType arg_1);

        MbAttribute DetachSimpleAttribute(MbeAttributeType arg_1);

        void AttributesChange();

        void AttributesConvert(MbAttributeContainer other);

        void AttributesTransform(MbMatrix3D arg_1, MbRegTransform arg_2);

        void AttributesMove(MbVector3D arg_1, MbRegTransform arg_2);

        void AttributesRotate(MbAxis3D arg_1, double angle, MbRegTransform arg_3);

        void AttributesCopy(MbAttributeContainer other, MbRegDuplicate arg_2);

        void AttributesMerge(MbAttributeContainer other);

        void AttributesReplace(MbAttributeContainer other);

        void AttributesSplit(System.Collections.Generic.IEnumerable<MbAttributeContainer> others);

        void AttributesDelete();

        void SetDensity(double arg_1);

        double GetDensity();

        void SetVisual(float a, float d, float sp, float sh, float t, float e);

        /// <summary>
        /// The six outputs are taken by ref in the same order as SetVisual's parameters, so each
        /// variable must be assigned before the call; the bool result is reported separately from
        /// the values.
        /// </summary>
        bool GetVisual(ref float a, ref float d, ref float sp, ref float sh, ref float t, ref float e);

        bool IsColored();

        /// <summary>
        /// Colour can be set from three int components or from one uint, but GetColor returns only
        /// the uint form.
        /// </summary>
        void SetColor(int R, int G, int B);

        void SetColor(uint arg_1);

        uint GetColor();

        void SetWidth(int arg_1);

        int GetWidth();

        void SetStyle(int arg_1);

        int GetStyle();

        /// <summary>
        /// With [Optional] on a bool?, C# callers may omit s, and null is then passed; SetChanged
        /// works the same way, and the meaning of null is left to the implementation.
        /// </summary>
        void SetSelected([Optional] bool? s);

        bool IsSelected();

        bool ReverseSelected();

        void SetChanged([Optional] bool? c);

        bool IsChanged();

        void SetVisible(bool arg_1);

        bool IsVisible();
    }

    public interface IMbTransactions
    {
        bool RebuildItem(MbeCopyMode sameShell, System.Collections.Generic.ICollection<MbSpaceItem> items);

        void CreatorsCopy(MbTransactions other, MbRegDuplicate iReg);

        void CreatorsAssign(MbTransactions other);

        bool SetCreatorsEqual(MbTransactions other);

        bool IsCreatorsSimilar(MbTransactions other);

        void CreatorsTransform(MbMatrix3D matr, MbRegTransform arg_2);

        void CreatorsMove(MbVector3D to, MbRegTransform arg_2);

        void CreatorsRotate(MbAxis3D axis, double angle, MbRegTransform arg_3);

        uint GetCreatorsCount();

        void Reserve(uint count);

        MbCreator GetCreator(uint ind);

        MbCreator SetCreator(uint ind);

        bool GetCreators(System.Collections.Generic.ICollection<MbCreator> creators);

        bool GetCreatorsCopies(System.Collections.Generic.ICollection<MbCreator> creators, MbRegDuplicate reg);

        uint FindCreator(MbCreator creator);

        bool AddCreator(MbCreator creator, [Optional] bool? addSame);

        void AddCreators(System.Collections.Generic.IEnumerable<MbCreator> creators);

        MbCreator DetachCreator(uint ind);

        bool DeleteCreator(uint ind);

        void DeleteCreators();

        /// <summary>
        /// Status is read back as a plain int but set as MbeProcessState, so comparing the two
        /// needs a cast.
        /// </summary>
        int GetCreatorStatus(uint ind);

        bool SetCreatorStatus(uint ind, MbeProcessState status);

        uint GetActiveCreatorsCount();

        bool SetActiveCreatorsCount(uint activeCount);

        void BreakCreatorsToBasisItem(uint c, System.Collections.Generic.ICollection<MbSpaceItem> s);

        void GetCreatorsBasisItems(System.Collections.Generic.ICollection<MbSpaceItem> s);

        void GetCreatorsBasisPoints(MbControlData3D s);

        void SetCreatorsBasisPoints(MbControlData3D s);
    }

    /// <summary>
    /// Size = 16 reserves 16 bytes while the one private long covers only the first 8; with no
    /// accessible members, code can hold or pass a value but not read its contents.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
    internal struct IConvertorProperty3DSurrogate
    {
        private long data;
    }

    public interface ConvertorProperty3DBase
    {
        string GetDocumentName();

        string FullFilePath();

        bool IsFileAscii();

        /// <summary>
        /// The version comes back as a raw IntPtr, so reading it needs knowledge of the native data
        /// behind it.
        /// </summary>
        IntPtr GetFormatVersion();

        bool IsOutOnlySurfaces();

        bool IsAssembling();

        bool GetIoPermission(MbeIOPermiss nPermission);

        /// <summary>
        /// All permission flags come back at once as a BitArray, while the single-flag getter and
        /// setter work on one MbeIOPermiss value at a time.
        /// </summary>
        System.Collections.BitArray GetIoPermissions();

        void SetIoPermission(MbeIOPermiss nPermission, bool set);

        /// <summary>
        /// propertyString is passed by ref, so the implementation hands the fetched text back
        /// through it.
        /// </summary>
        bool GetPropertyString(MbeConverterStrings nString, ref string propertyString);

        void SetPropertyString(MbeConverterStrings nString, string propertyString);

        eTextForm GetAnnotationTextRepresentation();

        bool ExportComponentsSeparately();

        MbPlacement3D GetOriginLocation();

        bool ReplaceLocationsToRight();

        /// <summary>
        /// Besides its bool result, the double is taken by ref, so the implementation may write a
        /// value back into the caller's variable.
        /// </summary>
        bool EnableAutoStitch(ref double A_0);

        double LengthUnitsFactor();

        double AppLengthUnitsFactor();

        void LogReport(int id, eMsgType msgType, eMsgDetail msgText);

        bool CanShowMessages();

        MbStepData TesselationParameters();

        MbStepData LOD0TesselationParameters();

        bool DualSeams();

        bool JoinSimilarFaces();

        bool AddRemovedFacesAsShells();
    }
}
