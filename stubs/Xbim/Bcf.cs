// Stand-in for the Xbim BCF library (Xbim.BCF), which NuGet does not serve: the BCF container and
// its XML files with the members 027_BcfWpf's XbimBcfAdapter calls. Reads and writes the BCF zip
// (.bcf/.bcfzip): bcf.version, and per topic folder markup.bcf, *.bcfv visualizations, *.png snapshots.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xbim.BCF.XMLNodes;

namespace Xbim.BCF
{
    public class BCF
    {
        public VersionXMLFile Version { get; set; }
        public List<Topic> Topics { get; set; } = new List<Topic>();

        /// <summary>Writes the BCF zip into a new stream positioned at its start.</summary>
        public Stream Serialize()
        {
            var result = new MemoryStream();
            using (var zip = new ZipArchive(result, ZipArchiveMode.Create, true))
            {
                if (Version != null)
                    Save(zip, "bcf.version", Version.ToXml());
                foreach (Topic topic in Topics)
                {
                    string dir = topic.Markup.Topic.Guid + "/";
                    Save(zip, dir + "markup.bcf", topic.Markup.ToXml());
                    foreach (var vis in topic.Visualizations)
                        Save(zip, dir + WithExtension(vis.Key, ".bcfv"), vis.Value.ToXml());
                    foreach (var snapshot in topic.Snapshots.Where(s => s.Value != null))
                        using (Stream s = zip.CreateEntry(dir + WithExtension(snapshot.Key, ".png")).Open())
                            s.Write(snapshot.Value, 0, snapshot.Value.Length);
                }
            }
            result.Position = 0;
            return result;
        }

        /// <summary>Reads a BCF zip. Throws InvalidDataException for a file that is not one.</summary>
        public static BCF Deserialize(Stream stream)
        {
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
            {
                var bcf = new BCF();
                ZipArchiveEntry versionEntry = zip.GetEntry("bcf.version");
                var markups = zip.Entries.Where(e => e.Name.Equals("markup.bcf", StringComparison.OrdinalIgnoreCase)).ToList();
                if (versionEntry == null && markups.Count == 0)
                    throw new InvalidDataException("Not a BCF file: neither bcf.version nor markup.bcf found.");
                // A file without bcf.version is a BCF 1.0 file.
                bcf.Version = new VersionXMLFile(versionEntry == null ? "1.0" : (string)Load(versionEntry).Attribute("VersionId") ?? "1.0");
                bool lower_2_1 = string.CompareOrdinal(bcf.Version.VersionId, "2.1") < 0;
                foreach (ZipArchiveEntry markup in markups)
                {
                    string dir = markup.FullName.Substring(0, markup.FullName.Length - markup.Name.Length);
                    var topic = new Topic { Markup = MarkupXMLFile.FromXml(Load(markup)) };
                    foreach (ZipArchiveEntry e in zip.Entries.Where(x => x.FullName.StartsWith(dir) && x.FullName.Length - x.Name.Length == dir.Length))
                    {
                        string ext = Path.GetExtension(e.Name).ToLowerInvariant(), key = Path.GetFileNameWithoutExtension(e.Name);
                        if (ext == ".bcfv")
                            topic.Visualizations.Add(new KeyValuePair<string, VisualizationXMLFile>(key, VisualizationXMLFile.FromXml(Load(e), lower_2_1)));
                        else if (ext == ".png" || ext == ".jpg")
                            using (var ms = new MemoryStream())
                            {
                                using (Stream s = e.Open()) s.CopyTo(ms);
                                topic.Snapshots.Add(new KeyValuePair<string, byte[]>(key, ms.ToArray()));
                            }
                    }
                    bcf.Topics.Add(topic);
                }
                return bcf;
            }
        }

        private static string WithExtension(string name, string ext) => Path.HasExtension(name) ? name : name + ext;

        private static XElement Load(ZipArchiveEntry entry)
        {
            using (Stream s = entry.Open()) return XDocument.Load(s).Root;
        }

        private static void Save(ZipArchive zip, string name, XElement root)
        {
            using (Stream s = zip.CreateEntry(name).Open()) new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(s);
        }
    }

    public class Topic
    {
        public MarkupXMLFile Markup { get; set; }
        public List<KeyValuePair<string, byte[]>> Snapshots { get; set; } = new List<KeyValuePair<string, byte[]>>();
        public List<KeyValuePair<string, VisualizationXMLFile>> Visualizations { get; set; } = new List<KeyValuePair<string, VisualizationXMLFile>>();
    }

    /// <summary>bcf.version</summary>
    public class VersionXMLFile
    {
        public string VersionId { get; set; }

        public VersionXMLFile(string versionId) { VersionId = versionId; }

        internal XElement ToXml() => new XElement("Version", new XAttribute("VersionId", VersionId), new XElement("DetailedVersion", VersionId));
    }

    /// <summary>markup.bcf</summary>
    public class MarkupXMLFile
    {
        public BCFHeader Header { get; set; }
        public BCFTopic Topic { get; set; }
        public List<BCFComment> Comments { get; set; } = new List<BCFComment>();
        public List<BCFViewpoint> Viewpoints { get; set; } = new List<BCFViewpoint>();

        internal XElement ToXml() => new XElement("Markup",
            Header?.Files == null ? null : new XElement("Header", Header.Files.Select(f => f.ToXml())),
            Topic.ToXml(), Comments.Select(c => c.ToXml()), Viewpoints.Select(v => v.ToXml()));

        internal static MarkupXMLFile FromXml(XElement x)
        {
            var topic = BCFTopic.FromXml(x.Element("Topic"));
            return new MarkupXMLFile
            {
                Header = new BCFHeader { Files = x.Elements("Header").Elements("File").Select(BCFFile.FromXml).ToList() },
                Topic = topic,
                Comments = x.Elements("Comment").Select(c => BCFComment.FromXml(c, topic.Guid)).ToList(),
                Viewpoints = x.Elements("Viewpoints").Select(BCFViewpoint.FromXml).ToList()
            };
        }
    }

    /// <summary>A viewpoint file (.bcfv): cameras and sheet name; the components differ by BCF version.</summary>
    public abstract class VisualizationXMLFile
    {
        public BCFOrthogonalCamera OrthogonalCamera { get; set; }
        public BCFPerspectiveCamera PerspectiveCamera { get; set; }
        public string SheetName { get; set; }
        public List<BCFBitmap> Bitmaps { get; set; }
        public List<BCFClippingPlane> ClippingPlanes { get; set; }
        public List<BCFLine> Lines { get; set; }

        public BCFOrthogonalCamera GetOrthogonalCamera() => OrthogonalCamera;
        public void SetOrthogonalCamera(BCFOrthogonalCamera camera) => OrthogonalCamera = camera;
        public BCFPerspectiveCamera GetPerspectiveCamera() => PerspectiveCamera;
        public void SetPerspectiveCamera(BCFPerspectiveCamera camera) => PerspectiveCamera = camera;
        public string GetSheetName() => SheetName;
        public void SetSheetName(string sheetName) => SheetName = sheetName;
        public List<BCFBitmap> GetBitmaps() => Bitmaps;
        public void SetBitmaps(List<BCFBitmap> bitmaps) => Bitmaps = bitmaps;
        public List<BCFClippingPlane> GetClippingPlanes() => ClippingPlanes;
        public void SetClippingPlanes(List<BCFClippingPlane> planes) => ClippingPlanes = planes;
        public List<BCFLine> GetLines() => Lines;
        public void SetLines(List<BCFLine> lines) => Lines = lines;

        protected abstract XElement ComponentsToXml();
        protected abstract void ComponentsFromXml(XElement components);

        /// <summary>
        /// Bitmaps, ClippingPlanes and Lines are not written here, and FromXml does not read them
        /// either, so in this stub they never survive a save and load. Xbim.BCF's visualization
        /// file keeps these BCF viewpoint elements.
        /// </summary>
        internal XElement ToXml() => new XElement("VisualizationInfo", ComponentsToXml(),
            OrthogonalCamera == null ? null : new XElement("OrthogonalCamera", OrthogonalCamera.VectorsToXml(), new XElement("ViewToWorldScale", OrthogonalCamera.ViewToWorldScale)),
            PerspectiveCamera == null ? null : new XElement("PerspectiveCamera", PerspectiveCamera.VectorsToXml(), new XElement("FieldOfView", PerspectiveCamera.FieldOfView)),
            SheetName == null ? null : new XElement("SheetName", SheetName));

        internal static VisualizationXMLFile FromXml(XElement x, bool lower_2_1)
        {
            VisualizationXMLFile vis = lower_2_1 ? new VisualizationXMLFile_lower_2_1() : new VisualizationXMLFile_2_1();
            vis.ComponentsFromXml(x.Element("Components") ?? new XElement("Components"));
            XElement ortho = x.Element("OrthogonalCamera"), persp = x.Element("PerspectiveCamera");
            if (ortho != null)
                vis.OrthogonalCamera = new BCFOrthogonalCamera(Vector.FromXml(ortho.Element("CameraViewPoint")), Vector.FromXml(ortho.Element("CameraDirection")),
                    Vector.FromXml(ortho.Element("CameraUpVector")), (double)ortho.Element("ViewToWorldScale"));
            if (persp != null)
                vis.PerspectiveCamera = new BCFPerspectiveCamera(Vector.FromXml(persp.Element("CameraViewPoint")), Vector.FromXml(persp.Element("CameraDirection")),
                    Vector.FromXml(persp.Element("CameraUpVector")), (double)persp.Element("FieldOfView"));
            vis.SheetName = (string)x.Element("SheetName");
            return vis;
        }
    }

    /// <summary>Visualization of BCF 1.0/2.0: each component carries Selected, Visible and Color.</summary>
    public class VisualizationXMLFile_lower_2_1 : VisualizationXMLFile
    {
        public List<BCFComponent> Components { get; set; } = new List<BCFComponent>();

        protected override XElement ComponentsToXml() => new XElement("Components", Components.Select(c => c.ToXml()));
        protected override void ComponentsFromXml(XElement x) => Components = x.Elements("Component").Select(BCFComponent.FromXml).ToList();
    }

    /// <summary>Visualization of BCF 2.1: selection, visibility exceptions and colorings.</summary>
    public class VisualizationXMLFile_2_1 : VisualizationXMLFile
    {
        public BCFComponents_2_1 Components_2_1 { get; set; } = new BCFComponents_2_1();

        protected override XElement ComponentsToXml() => Components_2_1.ToXml();
        protected override void ComponentsFromXml(XElement x) => Components_2_1 = BCFComponents_2_1.FromXml(x);
    }
}
