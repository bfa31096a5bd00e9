// The IMbAttributeContainer and IMbTransactions halves of the item wrappers: each member calls the kernel
// through the item's native attribute-container or transactions view (MbItem and MbModel derive from both natively).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelneNor
{
    /// <summary>
    /// Conversions between managed wrappers and native pointers, shared by the item classes here
    /// and by the duplication template classes.
    /// </summary>
    internal static class ItemHalves
    {
        /// <summary>
        /// A null register becomes a null native pointer, so every transform and duplicate member
        /// that routes iReg through here accepts null. Otherwise the wrapper's NPtr is passed.
        /// </summary>
        internal static unsafe global::MbRegTransform* P(MbRegTransform r) => r == null ? null : r.NPtr;
        /// <summary>
        /// Same rule as the transform register: a null duplicate register gives a null native
        /// pointer.
        /// </summary>
        internal static unsafe global::MbRegDuplicate* P(MbRegDuplicate r) => r == null ? null : r.NPtr;
        /// <summary>
        /// A null native attribute gives null. Otherwise the address, as a long, goes to
        /// ActualTypeObjFactory.wkb, and the result is cast to MbAttribute, which throws if it is
        /// some other type.
        /// </summary>
        internal static unsafe MbAttribute Attr(void* p) => p == null ? null : (MbAttribute)ActualTypeObjFactory.wkb((long)p);
        // The items of a native array the kernel filled, wrapped by their actual type into the caller's list.
        internal static unsafe void CopySpaceItems(global::Block40Record56* src, ICollection<MbSpaceItem> dest)
        {
            // A null src adds nothing. Otherwise Module1.myg(src) is read as the bound on every
            // pass, and the element that Module1.ncn returns for index i is read as a long. That
            // value is passed to ActualTypeObjFactory.wkc and cast to MbSpaceItem. Items are
            // appended, so whatever dest already holds stays.
            for (ulong i = 0; src != null && i < Module1.myg(src); i++) dest.Add((MbSpaceItem)ActualTypeObjFactory.wkc(*(long*)Module1.ncn(src, i)));
        }
    }

    public partial class MbItem
    {
        /// <summary>
        /// Fetched again on each use from the current RootNPtr instead of being cached. Every
        /// attribute member below goes through this view.
        /// </summary>
        private unsafe global::MbAttributeContainer* AC => Module1.ItemAttributeContainer(RootNPtr);
        /// <summary>
        /// The transactions view, also fetched on every use. All creator and rebuild members below
        /// go through it.
        /// </summary>
        private unsafe global::MbTransactions* TR => Module1.ItemTransactions(RootNPtr);
        public unsafe MbeImplicationType ImplicationType() => Module1.AttributeContainerImplicationType(AC);
        /// <summary>
        /// other is passed as the native container pointer that
        /// Module1.GetAttributeContainerPointer gives.
        /// </summary>
        public unsafe void AttributesAssign(MbAttributeContainer other) => Module1.AttributeContainerAttributesAssign(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe uint AttributesCount() => Module1.AttributeContainerAttributesCount(AC);
        /// <summary>
        /// Two overloads: this one passes a type and subtype, and the next passes neither.
        /// </summary>
        public unsafe bool RemoveAttributes(MbeAttributeType type, MbeAttributeType subType) => Module1.AttributeContainerRemoveAttributes(AC, type, subType);
        public unsafe void RemoveAttributes() => Module1.AttributeContainerRemoveAttributes(AC);
        /// <summary>
        /// attr must not be null, because its RootNPtr is read and cast to the native attribute
        /// pointer before the call.
        /// </summary>
        public unsafe bool AddAttribute(MbAttribute attr, bool checkSame) => Module1.AttributeContainerAddAttribute(AC, (global::MbAttribute*)attr.RootNPtr, checkSame);
        /// <summary>
        /// The kernel's matches go to Module1.CopyAttributes, which puts them into the caller's
        /// collection. Nothing is returned here.
        /// </summary>
        public unsafe void GetAttributes(ICollection<MbAttribute> attrs, MbeAttributeType type, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetAttributes(AC, type, subType), attrs);
        /// <summary>
        /// Same pattern as GetAttributes, with samplePrompt handed to the kernel as the match
        /// value.
        /// </summary>
        public unsafe void GetCommonAttributes(ICollection<MbAttribute> attrs, string samplePrompt, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetCommonAttributes(AC, samplePrompt, subType), attrs);
        public unsafe void GetStringAttributes(ICollection<MbAttribute> attrs, string sampleContent) => Module1.CopyAttributes(Module1.AttributeContainerGetStringAttributes(AC, sampleContent), attrs);
        public unsafe bool RemoveAttribute(MbAttribute attr) => Module1.AttributeContainerRemoveAttribute(AC, (global::MbAttribute*)attr.RootNPtr);
        /// <summary>
        /// A missing attribute comes back as null through ItemHalves.Attr.
        /// </summary>
        public unsafe MbAttribute GetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerGetSimpleAttribute(AC, type));
        /// <summary>
        /// One overload hands over an existing attribute, which must not be null since its RootNPtr
        /// is read. The other names only a type. Both wrap the kernel's result through
        /// ItemHalves.Attr, so either can return null.
        /// </summary>
        public unsafe MbAttribute SetSimpleAttribute(MbAttribute simpAttr) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttribute(AC, (global::MbAttribute*)simpAttr.RootNPtr));
        public unsafe MbAttribute SetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttributeOfType(AC, type));
        public unsafe void RemoveSimpleAttribute(MbeAttributeType type) => Module1.AttributeContainerRemoveSimpleAttribute(AC, type);
        /// <summary>
        /// The kernel's result is wrapped the same way as GetSimpleAttribute's, so this returns
        /// null when the native result is null.
        /// </summary>
        public unsafe MbAttribute DetachSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerDetachSimpleAttribute(AC, type));
        public unsafe void AttributesChange() => Module1.AttributeContainerAttributesChange(AC);
        public unsafe void AttributesConvert(MbAttributeContainer other) => Module1.AttributeContainerAttributesConvert(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// The attributes are transformed with the same register rules as the duplication
        /// templates: a null iReg is allowed.
        /// </summary>
        public unsafe void AttributesTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.AttributeContainerAttributesTransform(AC, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void AttributesMove(MbVector3D to, MbRegTransform iReg) => Module1.AttributeContainerAttributesMove(AC, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void AttributesRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.AttributeContainerAttributesRotate(AC, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe void AttributesCopy(MbAttributeContainer other, MbRegDuplicate iReg) => Module1.AttributeContainerAttributesCopy(AC, Module1.GetAttributeContainerPointer(other), ItemHalves.P(iReg));
        public unsafe void AttributesMerge(MbAttributeContainer other) => Module1.AttributeContainerAttributesMerge(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe void AttributesReplace(MbAttributeContainer other) => Module1.AttributeContainerAttributesReplace(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// Calls the kernel once per container in others, in enumeration order. An empty sequence
        /// makes no call.
        /// </summary>
        public unsafe void AttributesSplit(IEnumerable<MbAttributeContainer> others) { foreach (var o in others) Module1.AttributeContainerAttributesSplit(AC, Module1.GetAttributeContainerPointer(o)); }
        public unsafe void AttributesDelete() => Module1.AttributeContainerAttributesDelete(AC);
        public unsafe void SetDensity(double density) => Module1.AttributeContainerSetDensity(AC, density);
        public unsafe double GetDensity() => Module1.AttributeContainerGetDensity(AC);
        /// <summary>
        /// The six values go to the kernel in the order a, d, sp, sh, t, e.
        /// </summary>
        public unsafe void SetVisual(float a, float d, float sp, float sh, float t, float e) => Module1.AttributeContainerSetVisual(AC, a, d, sp, sh, t, e);
        /// <summary>
        /// Gives the six values back through ref in the same order as SetVisual, and returns the
        /// kernel's flag.
        /// </summary>
        public unsafe bool GetVisual(ref float a, ref float d, ref float sp, ref float sh, ref float t, ref float e) => Module1.AttributeContainerGetVisual(AC, ref a, ref d, ref sp, ref sh, ref t, ref e);
        public unsafe bool IsColored() => Module1.AttributeContainerIsColored(AC);
        /// <summary>
        /// There are two forms, three int channels or one packed uint. Both go straight to the
        /// kernel, and neither checks a range here.
        /// </summary>
        public unsafe void SetColor(int R, int G, int B) => Module1.AttributeContainerSetColor(AC, R, G, B);
        public unsafe void SetColor(uint color) => Module1.AttributeContainerSetColor(AC, color);
        public unsafe uint GetColor() => Module1.AttributeContainerGetColor(AC);
        public unsafe void SetWidth(int width) => Module1.AttributeContainerSetWidth(AC, width);
        public unsafe int GetWidth() => Module1.AttributeContainerGetWidth(AC);
        public unsafe void SetStyle(int style) => Module1.AttributeContainerSetStyle(AC, style);
        public unsafe int GetStyle() => Module1.AttributeContainerGetStyle(AC);
        /// <summary>
        /// [Optional] on a bool? makes an omitted argument null, and null counts as true, so
        /// SetSelected() selects the item and SetSelected(false) clears it.
        /// </summary>
        public unsafe void SetSelected([Optional] bool? s) => Module1.AttributeContainerSetSelected(AC, s ?? true);
        public unsafe bool IsSelected() => Module1.AttributeContainerIsSelected(AC);
        public unsafe bool ReverseSelected() => Module1.AttributeContainerReverseSelected(AC);
        /// <summary>
        /// Follows the same rule as SetSelected: calling with no argument or null marks the item
        /// changed.
        /// </summary>
        public unsafe void SetChanged([Optional] bool? c) => Module1.AttributeContainerSetChanged(AC, c ?? true);
        public unsafe bool IsChanged() => Module1.AttributeContainerIsChanged(AC);
        public unsafe void SetVisible(bool visible) => Module1.AttributeContainerSetVisible(AC, visible);
        public unsafe bool IsVisible() => Module1.AttributeContainerIsVisible(AC);
        /// <summary>
        /// The kernel returns its flag and also a native array through added. CopySpaceItems
        /// appends that array to items, and a null array adds nothing. items is filled whether or
        /// not ok is true.
        /// </summary>
        public unsafe bool RebuildItem(MbeCopyMode sameShell, ICollection<MbSpaceItem> items) { bool ok = Module1.TransactionsRebuildItem(TR, sameShell, out global::Block40Record56* added); ItemHalves.CopySpaceItems(added, items); return ok; }
        /// <summary>
        /// other is converted by Module1.ToNativeTransactions, and iReg follows the null-allowed
        /// register rule.
        /// </summary>
        public unsafe void CreatorsCopy(MbTransactions other, MbRegDuplicate iReg) => Module1.TransactionsCreatorsCopy(TR, Module1.ToNativeTransactions(other), ItemHalves.P(iReg));
        public unsafe void CreatorsAssign(MbTransactions other) => Module1.TransactionsCreatorsAssign(TR, Module1.ToNativeTransactions(other));
        public unsafe bool SetCreatorsEqual(MbTransactions other) => Module1.TransactionsSetCreatorsEqual(TR, Module1.ToNativeTransactions(other));
        public unsafe bool IsCreatorsSimilar(MbTransactions other) => Module1.TransactionsIsCreatorsSimilar(TR, Module1.ToNativeTransactions(other));
        public unsafe void CreatorsTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.TransactionsCreatorsTransform(TR, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void CreatorsMove(MbVector3D to, MbRegTransform iReg) => Module1.TransactionsCreatorsMove(TR, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void CreatorsRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.TransactionsCreatorsRotate(TR, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe uint GetCreatorsCount() => Module1.TransactionsGetCreatorsCount(TR);
        public unsafe void Reserve(uint count) => Module1.TransactionsReserve(TR, count);
        /// <summary>
        /// Module1.FromNativeCreator wraps the native creator at ind.
        /// </summary>
        public unsafe MbCreator GetCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsGetCreator(TR, ind));
        public unsafe MbCreator SetCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsSetCreator(TR, ind));
        /// <summary>
        /// Returns whether creators holds any entries after the copy. A collection that was already
        /// non-empty therefore gives true even if the kernel added nothing.
        /// </summary>
        public unsafe bool GetCreators(ICollection<MbCreator> creators) { Module1.CopyCreatorsTo(Module1.TransactionsGetCreators(TR), creators); return creators.Count > 0; }
        /// <summary>
        /// The same count rule as GetCreators applies. reg may be null.
        /// </summary>
        public unsafe bool GetCreatorsCopies(ICollection<MbCreator> creators, MbRegDuplicate reg) { Module1.CopyCreatorsTo(Module1.TransactionsGetCreatorsCopies(TR, ItemHalves.P(reg)), creators); return creators.Count > 0; }
        public unsafe uint FindCreator(MbCreator creator) => Module1.TransactionsFindCreator(TR, (global::MbCreator*)creator.RootNPtr);
        /// <summary>
        /// An omitted or null addSame counts as false. creator must not be null, because its
        /// RootNPtr is read.
        /// </summary>
        public unsafe bool AddCreator(MbCreator creator, [Optional] bool? addSame) => Module1.TransactionsAddCreator(TR, (global::MbCreator*)creator.RootNPtr, addSame ?? false);
        /// <summary>
        /// Each creator is added with addSame set to true, unlike AddCreator's default of false.
        /// The flag each add returns is not collected.
        /// </summary>
        public unsafe void AddCreators(IEnumerable<MbCreator> creators) { foreach (var c in creators) AddCreator(c, true); }
        public unsafe MbCreator DetachCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsDetachCreator(TR, ind));
        public unsafe bool DeleteCreator(uint ind) => Module1.TransactionsDeleteCreator(TR, ind);
        public unsafe void DeleteCreators() => Module1.TransactionsDeleteCreators(TR);
        /// <summary>
        /// The status comes back as a plain int, while SetCreatorStatus takes an MbeProcessState.
        /// </summary>
        public unsafe int GetCreatorStatus(uint ind) => Module1.TransactionsGetCreatorStatus(TR, ind);
        public unsafe bool SetCreatorStatus(uint ind, MbeProcessState status) => Module1.TransactionsSetCreatorStatus(TR, ind, status);
        public unsafe uint GetActiveCreatorsCount() => Module1.TransactionsGetActiveCreatorsCount(TR);
        public unsafe bool SetActiveCreatorsCount(uint activeCount) => Module1.TransactionsSetActiveCreatorsCount(TR, activeCount);
        /// <summary>
        /// c is handed to the kernel as is, and the items the kernel returns are appended to s by
        /// CopySpaceItems.
        /// </summary>
        public unsafe void BreakCreatorsToBasisItem(uint c, ICollection<MbSpaceItem> s) => ItemHalves.CopySpaceItems(Module1.TransactionsBreakCreatorsToBasisItem(TR, c), s);
        /// <summary>
        /// Appends the kernel's basis items to s without clearing it, by the same path as
        /// RebuildItem.
        /// </summary>
        public unsafe void GetCreatorsBasisItems(ICollection<MbSpaceItem> s) => ItemHalves.CopySpaceItems(Module1.TransactionsGetCreatorsBasisItems(TR), s);
        /// <summary>
        /// Both GetCreatorsBasisPoints and SetCreatorsBasisPoints pass the data unwrapped by
        /// Module1.UnwrapMbControlData3D to the kernel. The kernel decides which way the points
        /// flow.
        /// </summary>
        public unsafe void GetCreatorsBasisPoints(MbControlData3D s) => Module1.TransactionsGetCreatorsBasisPoints(TR, Module1.UnwrapMbControlData3D(s));
        public unsafe void SetCreatorsBasisPoints(MbControlData3D s) => Module1.TransactionsSetCreatorsBasisPoints(TR, Module1.UnwrapMbControlData3D(s));
    }

    public partial class MbModel
    {
        /// <summary>
        /// A model reaches the same native views as MbItem, through Module1.ItemAttributeContainer
        /// and Module1.ItemTransactions on its own RootNPtr.
        /// </summary>
        private unsafe global::MbAttributeContainer* AC => Module1.ItemAttributeContainer(RootNPtr);
        private unsafe global::MbTransactions* TR => Module1.ItemTransactions(RootNPtr);
        /// <summary>
        /// The attribute members from here on match MbItem's one for one. A change to one class's
        /// member has to be repeated in the others to keep them in step.
        /// </summary>
        public unsafe MbeImplicationType ImplicationType() => Module1.AttributeContainerImplicationType(AC);
        public unsafe void AttributesAssign(MbAttributeContainer other) => Module1.AttributeContainerAttributesAssign(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe uint AttributesCount() => Module1.AttributeContainerAttributesCount(AC);
        public unsafe bool RemoveAttributes(MbeAttributeType type, MbeAttributeType subType) => Module1.AttributeContainerRemoveAttributes(AC, type, subType);
        public unsafe void RemoveAttributes() => Module1.AttributeContainerRemoveAttributes(AC);
        /// <summary>
        /// attr must not be null, because its RootNPtr is read before the call.
        /// </summary>
        public unsafe bool AddAttribute(MbAttribute attr, bool checkSame) => Module1.AttributeContainerAddAttribute(AC, (global::MbAttribute*)attr.RootNPtr, checkSame);
        public unsafe void GetAttributes(ICollection<MbAttribute> attrs, MbeAttributeType type, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetAttributes(AC, type, subType), attrs);
        public unsafe void GetCommonAttributes(ICollection<MbAttribute> attrs, string samplePrompt, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetCommonAttributes(AC, samplePrompt, subType), attrs);
        public unsafe void GetStringAttributes(ICollection<MbAttribute> attrs, string sampleContent) => Module1.CopyAttributes(Module1.AttributeContainerGetStringAttributes(AC, sampleContent), attrs);
        public unsafe bool RemoveAttribute(MbAttribute attr) => Module1.AttributeContainerRemoveAttribute(AC, (global::MbAttribute*)attr.RootNPtr);
        /// <summary>
        /// A missing attribute comes back as null here too, by way of ItemHalves.Attr.
        /// </summary>
        public unsafe MbAttribute GetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerGetSimpleAttribute(AC, type));
        public unsafe MbAttribute SetSimpleAttribute(MbAttribute simpAttr) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttribute(AC, (global::MbAttribute*)simpAttr.RootNPtr));
        public unsafe MbAttribute SetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttributeOfType(AC, type));
        public unsafe void RemoveSimpleAttribute(MbeAttributeType type) => Module1.AttributeContainerRemoveSimpleAttribute(AC, type);
        public unsafe MbAttribute DetachSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerDetachSimpleAttribute(AC, type));
        public unsafe void AttributesChange() => Module1.AttributeContainerAttributesChange(AC);
        public unsafe void AttributesConvert(MbAttributeContainer other) => Module1.AttributeContainerAttributesConvert(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe void AttributesTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.AttributeContainerAttributesTransform(AC, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void AttributesMove(MbVector3D to, MbRegTransform iReg) => Module1.AttributeContainerAttributesMove(AC, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void AttributesRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.AttributeContainerAttributesRotate(AC, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe void AttributesCopy(MbAttributeContainer other, MbRegDuplicate iReg) => Module1.AttributeContainerAttributesCopy(AC, Module1.GetAttributeContainerPointer(other), ItemHalves.P(iReg));
        public unsafe void AttributesMerge(MbAttributeContainer other) => Module1.AttributeContainerAttributesMerge(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe void AttributesReplace(MbAttributeContainer other) => Module1.AttributeContainerAttributesReplace(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// Makes one kernel call per container in others. An empty sequence makes no call.
        /// </summary>
        public unsafe void AttributesSplit(IEnumerable<MbAttributeContainer> others) { foreach (var o in others) Module1.AttributeContainerAttributesSplit(AC, Module1.GetAttributeContainerPointer(o)); }
        public unsafe void AttributesDelete() => Module1.AttributeContainerAttributesDelete(AC);
        public unsafe void SetDensity(double density) => Module1.AttributeContainerSetDensity(AC, density);
        public unsafe double GetDensity() => Module1.AttributeContainerGetDensity(AC);
        public unsafe void SetVisual(float a, float d, float sp, float sh, float t, float e) => Module1.AttributeContainerSetVisual(AC, a, d, sp, sh, t, e);
        public unsafe bool GetVisual(ref float a, ref float d, ref float sp, ref float sh, ref float t, ref float e) => Module1.AttributeContainerGetVisual(AC, ref a, ref d, ref sp, ref sh, ref t, ref e);
        public unsafe bool IsColored() => Module1.AttributeContainerIsColored(AC);
        public unsafe void SetColor(int R, int G, int B) => Module1.AttributeContainerSetColor(AC, R, G, B);
        public unsafe void SetColor(uint color) => Module1.AttributeContainerSetColor(AC, color);
        public unsafe uint GetColor() => Module1.AttributeContainerGetColor(AC);
        public unsafe void SetWidth(int width) => Module1.AttributeContainerSetWidth(AC, width);
        public unsafe int GetWidth() => Module1.AttributeContainerGetWidth(AC);
        public unsafe void SetStyle(int style) => Module1.AttributeContainerSetStyle(AC, style);
        public unsafe int GetStyle() => Module1.AttributeContainerGetStyle(AC);
        /// <summary>
        /// Calling with no argument or null selects the model, as it does for an item.
        /// </summary>
        public unsafe void SetSelected([Optional] bool? s) => Module1.AttributeContainerSetSelected(AC, s ?? true);
        public unsafe bool IsSelected() => Module1.AttributeContainerIsSelected(AC);
        public unsafe bool ReverseSelected() => Module1.AttributeContainerReverseSelected(AC);
        public unsafe void SetChanged([Optional] bool? c) => Module1.AttributeContainerSetChanged(AC, c ?? true);
        public unsafe bool IsChanged() => Module1.AttributeContainerIsChanged(AC);
        public unsafe void SetVisible(bool visible) => Module1.AttributeContainerSetVisible(AC, visible);
        public unsafe bool IsVisible() => Module1.AttributeContainerIsVisible(AC);
        /// <summary>
        /// The flag and the appended items behave as in MbItem.RebuildItem: items are added even
        /// when the flag is false.
        /// </summary>
        public unsafe bool RebuildItem(MbeCopyMode sameShell, ICollection<MbSpaceItem> items) { bool ok = Module1.TransactionsRebuildItem(TR, sameShell, out global::Block40Record56* added); ItemHalves.CopySpaceItems(added, items); return ok; }
        public unsafe void CreatorsCopy(MbTransactions other, MbRegDuplicate iReg) => Module1.TransactionsCreatorsCopy(TR, Module1.ToNativeTransactions(other), ItemHalves.P(iReg));
        public unsafe void CreatorsAssign(MbTransactions other) => Module1.TransactionsCreatorsAssign(TR, Module1.ToNativeTransactions(other));
        public unsafe bool SetCreatorsEqual(MbTransactions other) => Module1.TransactionsSetCreatorsEqual(TR, Module1.ToNativeTransactions(other));
        public unsafe bool IsCreatorsSimilar(MbTransactions other) => Module1.TransactionsIsCreatorsSimilar(TR, Module1.ToNativeTransactions(other));
        public unsafe void CreatorsTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.TransactionsCreatorsTransform(TR, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void CreatorsMove(MbVector3D to, MbRegTransform iReg) => Module1.TransactionsCreatorsMove(TR, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void CreatorsRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.TransactionsCreatorsRotate(TR, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe uint GetCreatorsCount() => Module1.TransactionsGetCreatorsCount(TR);
        public unsafe void Reserve(uint count) => Module1.TransactionsReserve(TR, count);
        /// <summary>
        /// The native creator is wrapped by Module1.FromNativeCreator, as it is for an item.
        /// </summary>
        public unsafe MbCreator GetCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsGetCreator(TR, ind));
        public unsafe MbCreator SetCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsSetCreator(TR, ind));
        /// <summary>
        /// true means only that creators is non-empty after the copy, including entries it held
        /// before.
        /// </summary>
        public unsafe bool GetCreators(ICollection<MbCreator> creators) { Module1.CopyCreatorsTo(Module1.TransactionsGetCreators(TR), creators); return creators.Count > 0; }
        public unsafe bool GetCreatorsCopies(ICollection<MbCreator> creators, MbRegDuplicate reg) { Module1.CopyCreatorsTo(Module1.TransactionsGetCreatorsCopies(TR, ItemHalves.P(reg)), creators); return creators.Count > 0; }
        public unsafe uint FindCreator(MbCreator creator) => Module1.TransactionsFindCreator(TR, (global::MbCreator*)creator.RootNPtr);
        /// <summary>
        /// An omitted addSame means false.
        /// </summary>
        public unsafe bool AddCreator(MbCreator creator, [Optional] bool? addSame) => Module1.TransactionsAddCreator(TR, (global::MbCreator*)creator.RootNPtr, addSame ?? false);
        /// <summary>
        /// Each creator is added with addSame true, so this is not the same as calling AddCreator
        /// without a flag.
        /// </summary>
        public unsafe void AddCreators(IEnumerable<MbCreator> creators) { foreach (var c in creators) AddCreator(c, true); }
        public unsafe MbCreator DetachCreator(uint ind) => Module1.FromNativeCreator(Module1.TransactionsDetachCreator(TR, ind));
        public unsafe bool DeleteCreator(uint ind) => Module1.TransactionsDeleteCreator(TR, ind);
        public unsafe void DeleteCreators() => Module1.TransactionsDeleteCreators(TR);
        public unsafe int GetCreatorStatus(uint ind) => Module1.TransactionsGetCreatorStatus(TR, ind);
        public unsafe bool SetCreatorStatus(uint ind, MbeProcessState status) => Module1.TransactionsSetCreatorStatus(TR, ind, status);
        public unsafe uint GetActiveCreatorsCount() => Module1.TransactionsGetActiveCreatorsCount(TR);
        public unsafe bool SetActiveCreatorsCount(uint activeCount) => Module1.TransactionsSetActiveCreatorsCount(TR, activeCount);
        /// <summary>
        /// The kernel's items for creator index c are appended to s, and s is not cleared first.
        /// </summary>
        public unsafe void BreakCreatorsToBasisItem(uint c, ICollection<MbSpaceItem> s) => ItemHalves.CopySpaceItems(Module1.TransactionsBreakCreatorsToBasisItem(TR, c), s);
        public unsafe void GetCreatorsBasisItems(ICollection<MbSpaceItem> s) => ItemHalves.CopySpaceItems(Module1.TransactionsGetCreatorsBasisItems(TR), s);
        /// <summary>
        /// The control data is unwrapped by Module1.UnwrapMbControlData3D before the kernel sees
        /// it.
        /// </summary>
        public unsafe void GetCreatorsBasisPoints(MbControlData3D s) => Module1.TransactionsGetCreatorsBasisPoints(TR, Module1.UnwrapMbControlData3D(s));
        public unsafe void SetCreatorsBasisPoints(MbControlData3D s) => Module1.TransactionsSetCreatorsBasisPoints(TR, Module1.UnwrapMbControlData3D(s));
    }

    public partial class MbPrimitive
    {
        /// <summary>
        /// Only the attribute-container view is taken here. MbPrimitive has no transactions view,
        /// so none of the creator or rebuild members exist on it.
        /// </summary>
        private unsafe global::MbAttributeContainer* AC => Module1.ItemAttributeContainer(RootNPtr);
        public unsafe MbeImplicationType ImplicationType() => Module1.AttributeContainerImplicationType(AC);
        /// <summary>
        /// other is converted with Module1.GetAttributeContainerPointer, the same as for items and
        /// models.
        /// </summary>
        public unsafe void AttributesAssign(MbAttributeContainer other) => Module1.AttributeContainerAttributesAssign(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe uint AttributesCount() => Module1.AttributeContainerAttributesCount(AC);
        public unsafe bool RemoveAttributes(MbeAttributeType type, MbeAttributeType subType) => Module1.AttributeContainerRemoveAttributes(AC, type, subType);
        public unsafe void RemoveAttributes() => Module1.AttributeContainerRemoveAttributes(AC);
        /// <summary>
        /// attr must not be null, because its RootNPtr is read before the call.
        /// </summary>
        public unsafe bool AddAttribute(MbAttribute attr, bool checkSame) => Module1.AttributeContainerAddAttribute(AC, (global::MbAttribute*)attr.RootNPtr, checkSame);
        public unsafe void GetAttributes(ICollection<MbAttribute> attrs, MbeAttributeType type, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetAttributes(AC, type, subType), attrs);
        public unsafe void GetCommonAttributes(ICollection<MbAttribute> attrs, string samplePrompt, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetCommonAttributes(AC, samplePrompt, subType), attrs);
        public unsafe void GetStringAttributes(ICollection<MbAttribute> attrs, string sampleContent) => Module1.CopyAttributes(Module1.AttributeContainerGetStringAttributes(AC, sampleContent), attrs);
        public unsafe bool RemoveAttribute(MbAttribute attr) => Module1.AttributeContainerRemoveAttribute(AC, (global::MbAttribute*)attr.RootNPtr);
        /// <summary>
        /// The kernel's result goes through ItemHalves.Attr, so a missing attribute gives null.
        /// </summary>
        public unsafe MbAttribute GetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerGetSimpleAttribute(AC, type));
        public unsafe MbAttribute SetSimpleAttribute(MbAttribute simpAttr) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttribute(AC, (global::MbAttribute*)simpAttr.RootNPtr));
        public unsafe MbAttribute SetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttributeOfType(AC, type));
        public unsafe void RemoveSimpleAttribute(MbeAttributeType type) => Module1.AttributeContainerRemoveSimpleAttribute(AC, type);
        public unsafe MbAttribute DetachSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerDetachSimpleAttribute(AC, type));
        public unsafe void AttributesChange() => Module1.AttributeContainerAttributesChange(AC);
        public unsafe void AttributesConvert(MbAttributeContainer other) => Module1.AttributeContainerAttributesConvert(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// The transform, move and rotate members accept a null iReg through ItemHalves.P.
        /// </summary>
        public unsafe void AttributesTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.AttributeContainerAttributesTransform(AC, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void AttributesMove(MbVector3D to, MbRegTransform iReg) => Module1.AttributeContainerAttributesMove(AC, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void AttributesRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.AttributeContainerAttributesRotate(AC, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe void AttributesCopy(MbAttributeContainer other, MbRegDuplicate iReg) => Module1.AttributeContainerAttributesCopy(AC, Module1.GetAttributeContainerPointer(other), ItemHalves.P(iReg));
        public unsafe void AttributesMerge(MbAttributeContainer other) => Module1.AttributeContainerAttributesMerge(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe void AttributesReplace(MbAttributeContainer other) => Module1.AttributeContainerAttributesReplace(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// One kernel call per element of others, and none for an empty sequence.
        /// </summary>
        public unsafe void AttributesSplit(IEnumerable<MbAttributeContainer> others) { foreach (var o in others) Module1.AttributeContainerAttributesSplit(AC, Module1.GetAttributeContainerPointer(o)); }
        public unsafe void AttributesDelete() => Module1.AttributeContainerAttributesDelete(AC);
        public unsafe void SetDensity(double density) => Module1.AttributeContainerSetDensity(AC, density);
        public unsafe double GetDensity() => Module1.AttributeContainerGetDensity(AC);
        /// <summary>
        /// The order of the six visual values matches GetVisual.
        /// </summary>
        public unsafe void SetVisual(float a, float d, float sp, float sh, float t, float e) => Module1.AttributeContainerSetVisual(AC, a, d, sp, sh, t, e);
        public unsafe bool GetVisual(ref float a, ref float d, ref float sp, ref float sh, ref float t, ref float e) => Module1.AttributeContainerGetVisual(AC, ref a, ref d, ref sp, ref sh, ref t, ref e);
        public unsafe bool IsColored() => Module1.AttributeContainerIsColored(AC);
        public unsafe void SetColor(int R, int G, int B) => Module1.AttributeContainerSetColor(AC, R, G, B);
        public unsafe void SetColor(uint color) => Module1.AttributeContainerSetColor(AC, color);
        public unsafe uint GetColor() => Module1.AttributeContainerGetColor(AC);
        public unsafe void SetWidth(int width) => Module1.AttributeContainerSetWidth(AC, width);
        public unsafe int GetWidth() => Module1.AttributeContainerGetWidth(AC);
        public unsafe void SetStyle(int style) => Module1.AttributeContainerSetStyle(AC, style);
        public unsafe int GetStyle() => Module1.AttributeContainerGetStyle(AC);
        /// <summary>
        /// An omitted or null argument counts as true.
        /// </summary>
        public unsafe void SetSelected([Optional] bool? s) => Module1.AttributeContainerSetSelected(AC, s ?? true);
        public unsafe bool IsSelected() => Module1.AttributeContainerIsSelected(AC);
        public unsafe bool ReverseSelected() => Module1.AttributeContainerReverseSelected(AC);
        /// <summary>
        /// An omitted or null argument marks the primitive changed.
        /// </summary>
        public unsafe void SetChanged([Optional] bool? c) => Module1.AttributeContainerSetChanged(AC, c ?? true);
        public unsafe bool IsChanged() => Module1.AttributeContainerIsChanged(AC);
        public unsafe void SetVisible(bool visible) => Module1.AttributeContainerSetVisible(AC, visible);
        public unsafe bool IsVisible() => Module1.AttributeContainerIsVisible(AC);
    }

    public partial class MbTopologyItem
    {
        /// <summary>
        /// Like MbPrimitive, a topology item has only the attribute view, fetched again from
        /// RootNPtr on each use.
        /// </summary>
        private unsafe global::MbAttributeContainer* AC => Module1.ItemAttributeContainer(RootNPtr);
        public unsafe MbeImplicationType ImplicationType() => Module1.AttributeContainerImplicationType(AC);
        public unsafe void AttributesAssign(MbAttributeContainer other) => Module1.AttributeContainerAttributesAssign(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe uint AttributesCount() => Module1.AttributeContainerAttributesCount(AC);
        public unsafe bool RemoveAttributes(MbeAttributeType type, MbeAttributeType subType) => Module1.AttributeContainerRemoveAttributes(AC, type, subType);
        public unsafe void RemoveAttributes() => Module1.AttributeContainerRemoveAttributes(AC);
        /// <summary>
        /// attr must not be null, because its RootNPtr is read before the call.
        /// </summary>
        public unsafe bool AddAttribute(MbAttribute attr, bool checkSame) => Module1.AttributeContainerAddAttribute(AC, (global::MbAttribute*)attr.RootNPtr, checkSame);
        public unsafe void GetAttributes(ICollection<MbAttribute> attrs, MbeAttributeType type, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetAttributes(AC, type, subType), attrs);
        public unsafe void GetCommonAttributes(ICollection<MbAttribute> attrs, string samplePrompt, MbeAttributeType subType) => Module1.CopyAttributes(Module1.AttributeContainerGetCommonAttributes(AC, samplePrompt, subType), attrs);
        public unsafe void GetStringAttributes(ICollection<MbAttribute> attrs, string sampleContent) => Module1.CopyAttributes(Module1.AttributeContainerGetStringAttributes(AC, sampleContent), attrs);
        public unsafe bool RemoveAttribute(MbAttribute attr) => Module1.AttributeContainerRemoveAttribute(AC, (global::MbAttribute*)attr.RootNPtr);
        /// <summary>
        /// Through ItemHalves.Attr, a null native attribute comes back as null.
        /// </summary>
        public unsafe MbAttribute GetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerGetSimpleAttribute(AC, type));
        public unsafe MbAttribute SetSimpleAttribute(MbAttribute simpAttr) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttribute(AC, (global::MbAttribute*)simpAttr.RootNPtr));
        public unsafe MbAttribute SetSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerSetSimpleAttributeOfType(AC, type));
        public unsafe void RemoveSimpleAttribute(MbeAttributeType type) => Module1.AttributeContainerRemoveSimpleAttribute(AC, type);
        public unsafe MbAttribute DetachSimpleAttribute(MbeAttributeType type) => ItemHalves.Attr(Module1.AttributeContainerDetachSimpleAttribute(AC, type));
        public unsafe void AttributesChange() => Module1.AttributeContainerAttributesChange(AC);
        public unsafe void AttributesConvert(MbAttributeContainer other) => Module1.AttributeContainerAttributesConvert(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// A null iReg is allowed, as it is for every register passed through ItemHalves.P.
        /// </summary>
        public unsafe void AttributesTransform(MbMatrix3D matr, MbRegTransform iReg) => Module1.AttributeContainerAttributesTransform(AC, Module1.GetMatrix3DPointer(matr), ItemHalves.P(iReg));
        public unsafe void AttributesMove(MbVector3D to, MbRegTransform iReg) => Module1.AttributeContainerAttributesMove(AC, Module1.GetVector3DPointer(to), ItemHalves.P(iReg));
        public unsafe void AttributesRotate(MbAxis3D axis, double angle, MbRegTransform iReg) => Module1.AttributeContainerAttributesRotate(AC, Module1.GetAxis3DPointer(axis), angle, ItemHalves.P(iReg));
        public unsafe void AttributesCopy(MbAttributeContainer other, MbRegDuplicate iReg) => Module1.AttributeContainerAttributesCopy(AC, Module1.GetAttributeContainerPointer(other), ItemHalves.P(iReg));
        public unsafe void AttributesMerge(MbAttributeContainer other) => Module1.AttributeContainerAttributesMerge(AC, Module1.GetAttributeContainerPointer(other));
        public unsafe void AttributesReplace(MbAttributeContainer other) => Module1.AttributeContainerAttributesReplace(AC, Module1.GetAttributeContainerPointer(other));
        /// <summary>
        /// Makes one kernel call per container, in the order others yields them.
        /// </summary>
        public unsafe void AttributesSplit(IEnumerable<MbAttributeContainer> others) { foreach (var o in others) Module1.AttributeContainerAttributesSplit(AC, Module1.GetAttributeContainerPointer(o)); }
        public unsafe void AttributesDelete() => Module1.AttributeContainerAttributesDelete(AC);
        public unsafe void SetDensity(double density) => Module1.AttributeContainerSetDensity(AC, density);
        public unsafe double GetDensity() => Module1.AttributeContainerGetDensity(AC);
        public unsafe void SetVisual(float a, float d, float sp, float sh, float t, float e) => Module1.AttributeContainerSetVisual(AC, a, d, sp, sh, t, e);
        public unsafe bool GetVisual(ref float a, ref float d, ref float sp, ref float sh, ref float t, ref float e) => Module1.AttributeContainerGetVisual(AC, ref a, ref d, ref sp, ref sh, ref t, ref e);
        public unsafe bool IsColored() => Module1.AttributeContainerIsColored(AC);
        /// <summary>
        /// The three channels go to the kernel unchecked. The uint overload below takes one packed
        /// value instead.
        /// </summary>
        public unsafe void SetColor(int R, int G, int B) => Module1.AttributeContainerSetColor(AC, R, G, B);
        public unsafe void SetColor(uint color) => Module1.AttributeContainerSetColor(AC, color);
        public unsafe uint GetColor() => Module1.AttributeContainerGetColor(AC);
        public unsafe void SetWidth(int width) => Module1.AttributeContainerSetWidth(AC, width);
        public unsafe int GetWidth() => Module1.AttributeContainerGetWidth(AC);
        public unsafe void SetStyle(int style) => Module1.AttributeContainerSetStyle(AC, style);
        public unsafe int GetStyle() => Module1.AttributeContainerGetStyle(AC);
        /// <summary>
        /// Calling with no argument or null selects the topology item.
        /// </summary>
        public unsafe void SetSelected([Optional] bool? s) => Module1.AttributeContainerSetSelected(AC, s ?? true);
        public unsafe bool IsSelected() => Module1.AttributeContainerIsSelected(AC);
        public unsafe bool ReverseSelected() => Module1.AttributeContainerReverseSelected(AC);
        /// <summary>
        /// Calling with no argument or null marks the topology item changed.
        /// </summary>
        public unsafe void SetChanged([Optional] bool? c) => Module1.AttributeContainerSetChanged(AC, c ?? true);
        public unsafe bool IsChanged() => Module1.AttributeContainerIsChanged(AC);
        public unsafe void SetVisible(bool visible) => Module1.AttributeContainerSetVisible(AC, visible);
        public unsafe bool IsVisible() => Module1.AttributeContainerIsVisible(AC);
    }
}
