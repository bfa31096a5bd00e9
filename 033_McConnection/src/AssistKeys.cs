/*
 * Shared constants for the connection model: default values and ranges for ids, tags and markers;
 * the string keys that name object fields; text templates for building node queries; and bit flags
 * for the state of the model and its objects. None of these classes holds state or runs code.
 * Other code reads the values, so changing a value changes every place it is used.
 */
namespace McConnection
{
    /// <summary>
    /// Ids run from FirstId (1) to LastId (0xFFFFFFFF, the largest uint), so DefaultId 0 lies
    /// outside that range. DefaultId and DefaultType both have the value 0.
    /// </summary>
    public static class NetValues
    {
        public const uint DefaultId = 0; // Default Id value for .
        public const uint DefaultType = 0; // Default Type value for .
        public const uint FirstId = 1; // First Id .
        public const uint LastId = 0xFFFFFFFF; // Last Id .
        public const int DefaultGSMarker = 0;
        /// <summary>
        /// System tags start at 1 and user tags at 1001, so the values 1 to 1000 come before the
        /// first user tag. ExtraLargeTag sits far above both starting values.
        /// </summary>
        public const long FirstSystemTag = 1; // First Tag for system object.
        public const long FirstUserTag = 1001; // First Tag for User object.
        public const long ExtraLargeTag = 1000000; // Tag for large object.
    }
    /// <summary>
    /// Several constant names differ from their string values, and the value is what appears in
    /// use: PtStart is "Start", PtEnd is "End", CustomLinetype is "CustomLT" and TemplateTraceUId
    /// is "TemplateTraceUid".
    /// </summary>
    public static class NetKeys
    {
        public const string Connection = "Connection";
        public const string Network = "Network";
        public const string System = "System";
        public const string ConnectorList = "ConnectorList";
        public const string TraceList = "TraceList";
        public const string ConLinkList = "ConLinkList";
        public const string RegistryList = "RegistryList";
        public const string Connector = "Connector";
        public const string Trace = "Trace";
        public const string Equipment = "Equipment";
        public const string EquipmentList = "EquipmentList";
        public const string ObjID = "ObjID";
        public const string ObjNetId = "ObjNetId";
        public const string StartNetId = "StartNetId";
        public const string EndNetId = "EndNetId";
        public const string ParentNetId = "ParentNetId";
        public const string NetNetId = "NetNetId";
        public const string NetType = "NetType";
        public const string Name = "Name";
        public const string FreeId = "FreeId";
        public const string State = "State";
        public const string Geometry = "Geometry";
        public const string HasDirection = "HasDirection";
        public const string ucsOrigin = "ucsOrigin";
        public const string ucsX = "ucsX";
        public const string ucsY = "ucsY";
        public const string InsertPoint = "InsertPoint";
        public const string AssocParam = "AssocParam";
        public const string AssocGSMarker = "AssocGSMarker";
        public const string AssocData = "AssocData";
        public const string AssocFreeXAngle = "AssocFreeXAngle";
        public const string AssocFreeNAngle = "AssocFreeNAngle";
        public const string Segment = "Segment";
        public const string SegType = "SegType";
        public const string Count = "Count";
        public const string PtStart = "Start";
        public const string PtEnd = "End";
        public const string Center = "Center";
        public const string Normal = "Normal";
        public const string ArcAngle = "ArcAngle";
        public const string Order = "Order";
        public const string CustomId = "CustomId";
        public const string CustomName = "CustomName";
        public const string CustomLinetype = "CustomLT";
        public const string TemplateName = "TemplateName";
        public const string TemplateUId = "TemplateUId";
        public const string TemplateGraphics = "TemplateGraphics";
        public const string TemplateCmd = "TemplateCmd";
        public const string TemplateTrace = "TemplateTrace";
        public const string TemplateTraceUId = "TemplateTraceUid";
        public const string ExistedLinks = "ExistedLinks";
        public const string ConLink = "ConLink";
        public const string RegItem = "RegItem";
        public const string ActiveNetwork = "ActiveNetwork";
        /// <summary>
        /// This is the only key here that ends with a colon.
        /// </summary>
        public const string docId = "docId:";
        public const string IdFrom = "IdFrom";
        public const string IdTo = "IdTo";
        public const string Flags = "Flags";
        public const string Debug = "Debug";
        public const string NetState = "NetState";
        public const string Length = "Length";
        public const string LinksObject = "LinksObject";
        public const string OffsetStep = "OffsetStep";
        public const string ConnectType = "ConnectType";
        public const string ChildrenCount = "ChildrenCount";
        public const string CheckType = "CheckType";
        public const string CheckTemplate = "CheckTemplate";
        public const string Directional = "Directional";
        public const string AttachToTrace = "AttachToTrace";
        /// <summary>
        /// QueryType is a string.Format template: string.Format(QueryType, "Trace") gives
        /// [node-type="Trace"].
        /// </summary>
        public const string QueryType = "[node-type=\"{0}\"]";
        /// <summary>
        /// QueryAnd and QueryOr have a space on each side, so they can be placed directly between
        /// two bracketed conditions.
        /// </summary>
        public const string QueryAnd = " and ";
        public const string QueryOr = " or ";
        /// <summary>
        /// QueryAttrTValue writes the value bare and QueryAttrSValue wraps it in double quotes.
        /// With Name and Main, the first gives [Name=Main] and the second gives [Name="Main"].
        /// </summary>
        public const string QueryAttrTValue = "[{0}={1}]";
        public const string QueryAttrSValue = "[{0}=\"{1}\"]";
    }

    /// <summary>
    /// Each non-zero value is a separate bit, so states combine with | and are tested with &amp;.
    /// EmptyState 0 has no bits set. Example: ObjectAdded | ChangedGeometry is 0x08 | 0x20 = 0x28.
    /// </summary>
    public static class NetStates
    {
        public const uint EmptyState = 0;

        /// <summary>
        /// The three model flags use the lowest bits, 0x1 to 0x4. The object change and error flags
        /// follow from 0x8 to 0x400 without overlapping them.
        /// </summary>
        public const uint ModelNeedUpdate = 0x00000001;
        public const uint ModelReady = 0x00000002;
        public const uint ModelError = 0x00000004;

        public const uint ObjectAdded = 0x00000008;
        public const uint ObjectRemoved = 0x00000010;
        public const uint ChangedGeometry = 0x00000020;
        public const uint ChangedData = 0x00000040;
        public const uint ChangedLogic = 0x00000080;
        public const uint ErrorGeometry = 0x00000100;
        public const uint ErrorData = 0x00000200;
        public const uint ErrorLogic = 0x00000400;
    }
}
