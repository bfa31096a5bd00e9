// Stand-in for the Xbim BCF library's XML nodes (Xbim.BCF.XMLNodes), which NuGet does not serve:
// header, topic, comment, viewpoint reference, components and cameras of the BCF XML files, with
// the members 027_BcfWpf's XbimBcfAdapter calls and their reading/writing as XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Xbim.BCF.XMLNodes
{
    internal static class Xml
    {
        /// <summary>An element for a value, none for null (XElement formats dates, numbers and bools as XML).</summary>
        public static XElement El(string name, object value) => value == null ? null : new XElement(name, value);
        public static XAttribute Attr(string name, object value) => value == null ? null : new XAttribute(name, value);
        public static DateTime? Date(XElement x) => x == null ? (DateTime?)null : XmlConvert.ToDateTime(x.Value, XmlDateTimeSerializationMode.RoundtripKind);
        public static Guid GuidAttr(XElement x) => x?.Attribute("Guid") == null ? Guid.Empty : Guid.Parse((string)x.Attribute("Guid"));
    }

    public class BCFHeader
    {
        public List<BCFFile> Files { get; set; }
    }

    public class BCFFile
    {
        public string Filename { get; set; }
        public bool isExternal { get; set; }

        internal XElement ToXml() => new XElement("File", new XAttribute("isExternal", isExternal), Xml.El("Filename", Filename));
        internal static BCFFile FromXml(XElement x) => new BCFFile { Filename = (string)x.Element("Filename"), isExternal = (bool?)x.Attribute("isExternal") ?? true };
    }

    /// <summary>A reference by Guid (comment to topic, comment to viewpoint).</summary>
    public class AttrIDNode
    {
        public Guid ID { get; set; }

        public AttrIDNode(Guid id) { ID = id; }

        internal XElement ToXml(string name) => new XElement(name, new XAttribute("Guid", ID));
    }

    public class BCFTopic
    {
        public Guid Guid { get; set; }
        public string Title { get; set; }
        public string TopicType { get; set; }
        public string TopicStatus { get; set; }
        public string TopicType_attr { get; set; }
        public string TopicStatus_attr { get; set; }
        public string ReferenceLink { get; set; }
        public string Priority { get; set; }
        public int? Index { get; set; }
        public List<string> Labels { get; set; }
        public DateTime? CreationDate { get; set; }
        public string CreationAuthor { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string ModifiedAuthor { get; set; }
        public DateTime? DueDate { get; set; }
        public string AssignedTo { get; set; }
        public string Stage { get; set; }
        public string Description { get; set; }

        public BCFTopic(Guid guid, string title) { Guid = guid; Title = title; }

        internal XElement ToXml() => new XElement("Topic", new XAttribute("Guid", Guid),
            Xml.Attr("TopicType", TopicType_attr), Xml.Attr("TopicStatus", TopicStatus_attr),
            Xml.El("ReferenceLink", ReferenceLink), Xml.El("Title", Title), Xml.El("Priority", Priority), Xml.El("Index", Index),
            Labels?.Select(l => new XElement("Labels", l)), Xml.El("CreationDate", CreationDate), Xml.El("CreationAuthor", CreationAuthor),
            Xml.El("ModifiedDate", ModifiedDate), Xml.El("ModifiedAuthor", ModifiedAuthor), Xml.El("DueDate", DueDate),
            Xml.El("AssignedTo", AssignedTo), Xml.El("Stage", Stage), Xml.El("Description", Description),
            Xml.El("TopicType", TopicType), Xml.El("TopicStatus", TopicStatus));

        internal static BCFTopic FromXml(XElement x) => new BCFTopic(Xml.GuidAttr(x), (string)x.Element("Title"))
        {
            TopicType_attr = (string)x.Attribute("TopicType"),
            TopicStatus_attr = (string)x.Attribute("TopicStatus"),
            TopicType = (string)x.Element("TopicType"),
            TopicStatus = (string)x.Element("TopicStatus"),
            ReferenceLink = (string)x.Element("ReferenceLink"),
            Priority = (string)x.Element("Priority"),
            Index = (int?)x.Element("Index"),
            Labels = x.Elements("Labels").Any() ? x.Elements("Labels").Select(l => l.Value).ToList() : null,
            CreationDate = Xml.Date(x.Element("CreationDate")),
            CreationAuthor = (string)x.Element("CreationAuthor"),
            ModifiedDate = Xml.Date(x.Element("ModifiedDate")),
            ModifiedAuthor = (string)x.Element("ModifiedAuthor"),
            DueDate = Xml.Date(x.Element("DueDate")),
            AssignedTo = (string)x.Element("AssignedTo"),
            Stage = (string)x.Element("Stage"),
            Description = (string)x.Element("Description")
        };
    }

    public class BCFComment
    {
        public Guid Guid { get; set; }
        public DateTime Date { get; set; }
        public string Author { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public string VerbalStatus { get; set; }
        public AttrIDNode Topic { get; set; }
        public AttrIDNode Viewpoint { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string ModifiedAuthor { get; set; }

        public BCFComment() { }

        public BCFComment(Guid guid, Guid? topicGuid, string status, DateTime date, string author, string comment)
        {
            Guid = guid;
            Topic = topicGuid.HasValue ? new AttrIDNode(topicGuid.Value) : null;
            Status = status;
            Date = date;
            Author = author;
            Comment = comment;
        }

        internal XElement ToXml() => new XElement("Comment", new XAttribute("Guid", Guid),
            Xml.El("VerbalStatus", VerbalStatus), Xml.El("Status", Status), new XElement("Date", Date), Xml.El("Author", Author),
            Xml.El("Comment", Comment), Topic?.ToXml("Topic"), Viewpoint?.ToXml("Viewpoint"),
            Xml.El("ModifiedDate", ModifiedDate), Xml.El("ModifiedAuthor", ModifiedAuthor));

        /// <summary>A comment without a Topic reference (BCF 2.1) belongs to the topic of its markup.</summary>
        internal static BCFComment FromXml(XElement x, Guid topicGuid) => new BCFComment(Xml.GuidAttr(x),
            x.Element("Topic") == null ? topicGuid : Xml.GuidAttr(x.Element("Topic")), (string)x.Element("Status"),
            Xml.Date(x.Element("Date")) ?? DateTime.MinValue, (string)x.Element("Author"), (string)x.Element("Comment"))
        {
            VerbalStatus = (string)x.Element("VerbalStatus"),
            Viewpoint = x.Element("Viewpoint") == null ? null : new AttrIDNode(Xml.GuidAttr(x.Element("Viewpoint"))),
            ModifiedDate = Xml.Date(x.Element("ModifiedDate")),
            ModifiedAuthor = (string)x.Element("ModifiedAuthor")
        };
    }

    /// <summary>A markup's reference to a viewpoint file and its snapshot.</summary>
    public class BCFViewpoint
    {
        public Guid ID { get; set; }
        public string Viewpoint { get; set; }
        public string Snapshot { get; set; }
        public int? Index { get; set; }

        public BCFViewpoint(Guid id) { ID = id; }

        internal XElement ToXml() => new XElement("Viewpoints", new XAttribute("Guid", ID),
            Xml.El("Viewpoint", Viewpoint), Xml.El("Snapshot", Snapshot), Xml.El("Index", Index));

        internal static BCFViewpoint FromXml(XElement x) => new BCFViewpoint(Xml.GuidAttr(x))
        {
            Viewpoint = (string)x.Element("Viewpoint"),
            Snapshot = (string)x.Element("Snapshot"),
            Index = (int?)x.Element("Index")
        };
    }

    /// <summary>A component of a BCF 2.1 viewpoint.</summary>
    public class BCFComponent_2_1
    {
        public string IfcGuid { get; set; }
        public string OriginatingSystem { get; set; }
        public string AuthoringToolId { get; set; }

        internal virtual XElement ToXml() => new XElement("Component", Xml.Attr("IfcGuid", IfcGuid),
            Xml.El("OriginatingSystem", OriginatingSystem), Xml.El("AuthoringToolId", AuthoringToolId));

        internal static BCFComponent_2_1 FromXml(XElement x) => Fill(new BCFComponent_2_1(), x);

        protected static T Fill<T>(T c, XElement x) where T : BCFComponent_2_1
        {
            c.IfcGuid = (string)x.Attribute("IfcGuid");
            c.OriginatingSystem = (string)x.Element("OriginatingSystem");
            c.AuthoringToolId = (string)x.Element("AuthoringToolId");
            return c;
        }
    }

    /// <summary>A component of a BCF 1.0/2.0 viewpoint, with its own selection, visibility and colour.</summary>
    public class BCFComponent : BCFComponent_2_1
    {
        public string Selected { get; set; }
        public string Visible { get; set; }
        public string Color { get; set; }

        internal override XElement ToXml()
        {
            XElement x = base.ToXml();
            x.Add(Xml.Attr("Selected", Selected), Xml.Attr("Visible", Visible), Xml.Attr("Color", Color));
            return x;
        }

        internal static new BCFComponent FromXml(XElement x)
        {
            BCFComponent c = Fill(new BCFComponent(), x);
            c.Selected = (string)x.Attribute("Selected");
            c.Visible = (string)x.Attribute("Visible");
            c.Color = (string)x.Attribute("Color");
            return c;
        }
    }

    /// <summary>The Components node of a BCF 2.1 viewpoint.</summary>
    public class BCFComponents_2_1
    {
        public BCFViewSetupHints ViewSetupHints { get; set; }
        public BCFSelection Selection { get; set; } = new BCFSelection();
        public BCFVisibility Visibility { get; set; } = new BCFVisibility();
        public List<BCFComponentColoringColor> Colorings { get; set; } = new List<BCFComponentColoringColor>();

        internal XElement ToXml() => new XElement("Components",
            ViewSetupHints == null ? null : new XElement("ViewSetupHints", new XAttribute("SpacesVisible", ViewSetupHints.SpacesVisible),
                new XAttribute("SpaceBoundariesVisible", ViewSetupHints.SpaceBoundariesVisible), new XAttribute("OpeningsVisible", ViewSetupHints.OpeningsVisible)),
            Selection?.Components == null ? null : new XElement("Selection", Selection.Components.Select(c => c.ToXml())),
            new XElement("Visibility", new XAttribute("DefaultVisibility", Visibility.DefaultVisibility),
                Visibility.Exceptions == null ? null : new XElement("Exceptions", Visibility.Exceptions.Select(c => c.ToXml()))),
            Colorings == null ? null : new XElement("Coloring", Colorings.Select(c => new XElement("Color", new XAttribute("Color", c.Color), c.Components.Select(x => x.ToXml())))));

        internal static BCFComponents_2_1 FromXml(XElement x)
        {
            XElement hints = x.Element("ViewSetupHints"), visibility = x.Element("Visibility");
            return new BCFComponents_2_1
            {
                ViewSetupHints = hints == null ? null : new BCFViewSetupHints
                {
                    SpacesVisible = (bool?)hints.Attribute("SpacesVisible") ?? false,
                    SpaceBoundariesVisible = (bool?)hints.Attribute("SpaceBoundariesVisible") ?? false,
                    OpeningsVisible = (bool?)hints.Attribute("OpeningsVisible") ?? false
                },
                Selection = x.Element("Selection") == null ? null : new BCFSelection { Components = x.Element("Selection").Elements("Component").Select(BCFComponent_2_1.FromXml).ToList() },
                Visibility = new BCFVisibility
                {
                    DefaultVisibility = (bool?)visibility?.Attribute("DefaultVisibility") ?? true,
                    Exceptions = x.Elements("Visibility").Elements("Exceptions").Elements("Component").Select(BCFComponent_2_1.FromXml).ToList()
                },
                Colorings = x.Elements("Coloring").Elements("Color").Select(c => new BCFComponentColoringColor((string)c.Attribute("Color"))
                {
                    Components = c.Elements("Component").Select(BCFComponent_2_1.FromXml).ToList()
                }).ToList()
            };
        }
    }

    public class BCFSelection
    {
        public List<BCFComponent_2_1> Components { get; set; } = new List<BCFComponent_2_1>();
    }

    public class BCFVisibility
    {
        public bool DefaultVisibility { get; set; }
        public List<BCFComponent_2_1> Exceptions { get; set; } = new List<BCFComponent_2_1>();
    }

    public class BCFComponentColoringColor
    {
        public string Color { get; set; }
        public List<BCFComponent_2_1> Components { get; set; } = new List<BCFComponent_2_1>();

        public BCFComponentColoringColor(string color) { Color = color; }
    }

    public class BCFViewSetupHints
    {
        public bool SpacesVisible { get; set; }
        public bool SpaceBoundariesVisible { get; set; }
        public bool OpeningsVisible { get; set; }
    }

    public class Vector
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector(double x, double y, double z) { X = x; Y = y; Z = z; }

        internal XElement ToXml(string name) => new XElement(name, new XElement("X", X), new XElement("Y", Y), new XElement("Z", Z));
        internal static Vector FromXml(XElement x) => new Vector((double)x.Element("X"), (double)x.Element("Y"), (double)x.Element("Z"));
    }

    public class BCFOrthogonalCamera
    {
        public Vector CameraViewPoint { get; set; }
        public Vector CameraDirection { get; set; }
        public Vector CameraUpVector { get; set; }
        public double ViewToWorldScale { get; set; }

        public BCFOrthogonalCamera(Vector cameraViewPoint, Vector cameraDirection, Vector cameraUpVector, double viewToWorldScale)
        {
            CameraViewPoint = cameraViewPoint; CameraDirection = cameraDirection; CameraUpVector = cameraUpVector; ViewToWorldScale = viewToWorldScale;
        }

        internal object[] VectorsToXml() => new object[] { CameraViewPoint.ToXml("CameraViewPoint"), CameraDirection.ToXml("CameraDirection"), CameraUpVector.ToXml("CameraUpVector") };
    }

    public class BCFPerspectiveCamera
    {
        public Vector CameraViewPoint { get; set; }
        public Vector CameraDirection { get; set; }
        public Vector CameraUpVector { get; set; }
        public double FieldOfView { get; set; }

        public BCFPerspectiveCamera(Vector cameraViewPoint, Vector cameraDirection, Vector cameraUpVector, double fieldOfView)
        {
            CameraViewPoint = cameraViewPoint; CameraDirection = cameraDirection; CameraUpVector = cameraUpVector; FieldOfView = fieldOfView;
        }

        internal object[] VectorsToXml() => new object[] { CameraViewPoint.ToXml("CameraViewPoint"), CameraDirection.ToXml("CameraDirection"), CameraUpVector.ToXml("CameraUpVector") };
    }

    /// <summary>Markup nodes of a viewpoint that the panel keeps as empty lists only.</summary>
    public class BCFBitmap { }
    /// <summary>
    /// Empty in this stub, like the bitmap and line nodes around it. In Xbim.BCF these nodes hold
    /// the data of the BCF clipping plane, bitmap and line elements.
    /// </summary>
    public class BCFClippingPlane { }
    public class BCFLine { }
}
