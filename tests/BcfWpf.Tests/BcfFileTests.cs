/*
 * Checks that the BCF adapter reads and writes BCF zips the way the panel's tree uses it.
 * WriteBcfZip builds a BCF 2.1 archive in a temp folder that belongs to one test. Read parses the
 * archive into CustomTopic objects, and the round-trip test edits the topic, writes it, then reads
 * the written file with a fresh adapter. Further tests export a newly created file as 1.0 and
 * check that input which is not BCF makes Read return false. xUnit builds a new instance for each
 * test, so the constructor and Dispose create and delete one folder per test.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using BcfAdapter;
using BcfElementClasses;
using Xunit;

namespace BcfWpf.Tests
{
    /// <summary>Import and export of BCF files the way the panel's tree does it (AddBcfToTreeView, AddComment, export dialog).</summary>
    public class BcfFileTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix keeps the folders of separate test instances from colliding in the
        /// shared temp path.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "bcfwpf-tests-" + Guid.NewGuid());

        /// <summary>
        /// The folder must exist before ZipFile.Open can create an archive inside it.
        /// </summary>
        public BcfFileTests() { Directory.CreateDirectory(m_dir); }

        /// <summary>
        /// The true flag deletes recursively, so the zips written by the test go with the folder.
        /// </summary>
        public void Dispose() { Directory.Delete(m_dir, true); }

        /// <summary>
        /// This value is both the topic's folder name inside the zip and its Guid attribute, so
        /// tests compare Guid.Parse(TopicGuid) with what is read back.
        /// </summary>
        private const string TopicGuid = "3ffb4df2-0187-49a9-8a4a-23992696bafd";
        /// <summary>
        /// This Guid is kept apart from TopicGuid so a comment's own Guid cannot be mistaken for
        /// its TopicGuid back-reference.
        /// </summary>
        private const string CommentGuid = "999b4df2-0187-49a9-8a4a-23992696bafd";

        /// <summary>A BCF 2.1 zip as another tool writes it: one topic with a comment and a viewpoint.</summary>
        private string WriteBcfZip()
        {
            // The name sits directly in m_dir, so Dispose removes it.
            string path = Path.Combine(m_dir, "issues.bcfzip");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // GetVersion is expected to report the VersionId declared in this entry, "2.1".
                Add(zip, "bcf.version", "<?xml version=\"1.0\"?><Version VersionId=\"2.1\"><DetailedVersion>2.1</DetailedVersion></Version>");
                // Markup goes under "<topic guid>/markup.bcf". The header's Filename becomes
                // "house" in GetIfcNamesWithoutExtension, and the two Labels elements are expected
                // to come back joined as "Structure, MEP".
                Add(zip, TopicGuid + "/markup.bcf",
                    "<?xml version=\"1.0\"?><Markup><Header><File isExternal=\"true\"><Filename>house.ifc</Filename></File></Header>" +
                    "<Topic Guid=\"" + TopicGuid + "\" TopicType=\"Error\" TopicStatus=\"Open\"><Title>Wall clashes with duct</Title>" +
                    "<Index>1</Index><Labels>Structure</Labels><Labels>MEP</Labels><CreationDate>2024-03-01T10:00:00Z</CreationDate>" +
                    "<CreationAuthor>anna</CreationAuthor><Description>Move the duct</Description></Topic>" +
                    "<Comment Guid=\"" + CommentGuid + "\"><Date>2024-03-02T09:30:00Z</Date><Author>ben</Author><Comment>Duct moved up</Comment></Comment>" +
                    "<Viewpoints Guid=\"5ffb4df2-0187-49a9-8a4a-23992696bafd\"><Viewpoint>viewpoint.bcfv</Viewpoint><Snapshot>snapshot.png</Snapshot></Viewpoints></Markup>");
                // This file is the one the markup's Viewpoint element names, and its single
                // selected component is what the test reads through topic.Viewpoints.
                Add(zip, TopicGuid + "/viewpoint.bcfv", "<VisualizationInfo><Components><Selection><Component IfcGuid=\"2O2Fr$t4X7Zf8NOew3FLOH\"/></Selection><Visibility DefaultVisibility=\"true\"/></Components>" +
                    "</VisualizationInfo>");
                Add(zip, TopicGuid + "/snapshot.png", "png");
            }
            return path;
        }

        /// <summary>
        /// Writes one UTF-8 text entry.
        /// </summary>
        private static void Add(ZipArchive zip, string name, string text)
        {
            // Disposing the writer closes the entry stream, which must happen before the next
            // CreateEntry, because a zip in Create mode allows only one open entry at a time.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8))
                writer.Write(text);
        }

        [Fact]
        public void ImportThenExport_KeepsTopicsAndComments()
        {
            var adapter = new XbimBcfAdapter(2.5);
            // Read reports success as a bool instead of throwing, so each step is asserted.
            Assert.True(adapter.Read(WriteBcfZip()));
            Assert.Equal("2.1", adapter.GetVersion());
            Assert.Equal(new[] { "house" }, adapter.GetIfcNamesWithoutExtension());

            CustomTopic topic = adapter.GetTopics().Single();
            Assert.Equal(Guid.Parse(TopicGuid), topic.Guid);
            Assert.Equal("Wall clashes with duct", topic.Title);
            Assert.Equal("Error", topic.TopicType);
            Assert.Equal("Open", topic.TopicStatus);
            // The two separate Labels elements arrive as one comma-separated string.
            Assert.Equal("Structure, MEP", topic.Labels);
            Assert.Equal("2O2Fr$t4X7Zf8NOew3FLOH", topic.Viewpoints.Single().SelectedComponents.Single().IfcGuid);
            CustomComment comment = topic.Comments.Single();
            Assert.Equal("ben", comment.Author);
            Assert.Equal("Duct moved up", comment.Comment);
            // Each comment carries a reference to its topic's Guid, filled from the markup it was
            // read from.
            Assert.Equal(Guid.Parse(TopicGuid), comment.TopicGuid);

            // A new comment as the panel adds it, then export.
            var added = new CustomComment(topic.Guid) { Author = "carl", Comment = "Checked", Date = new DateTime(2024, 3, 3, 0, 0, 0, DateTimeKind.Utc) };
            // The new comment is keyed by its own Guid, the same way the panel's AddComment adds
            // it.
            topic.Comments.ItemsAdd(added.Guid, added);
            topic.Title = "Wall clashes with ventilation duct";
            string exported = Path.Combine(m_dir, "exported.bcfzip");
            // The topic is written as version "2.1" to a separate file, so the source zip is not
            // overwritten.
            Assert.True(adapter.Write(new ObservableCollection<CustomTopic>(new[] { topic }), exported, "2.1"));

            // A fresh adapter ensures that the checks below see only what was written to the
            // exported file.
            var reread = new XbimBcfAdapter(2.5);
            Assert.True(reread.Read(exported));
            CustomTopic topicBack = reread.GetTopics().Single();
            Assert.Equal("Wall clashes with ventilation duct", topicBack.Title);
            Assert.Equal("Structure, MEP", topicBack.Labels);
            // Order is preserved: the comment read from the zip comes first and the added one
            // second.
            Assert.Equal(new[] { "Duct moved up", "Checked" }, topicBack.Comments.Select(c => c.Comment));
            // The added comment keeps its Guid through the write, so it is matched by identity and
            // not by text.
            Assert.Equal(added.Guid, topicBack.Comments[1].Guid);

        }

        [Fact]
        public void CreatedBcf_ExportsAsVersion10WithDefaultSnapshot()
        {
            string created = Path.Combine(m_dir, "created.bcf");
            var adapter = new XbimBcfAdapter(1);
            // CreateEmptyBCF writes a file that references one IFC path. Read then loads its
            // single topic.
            Assert.True(adapter.CreateEmptyBCF(created, new[] { @"C:\models\house.ifc" }.ToList()));
            Assert.True(adapter.Read(created));
            CustomTopic topic = adapter.GetTopics().Single();
            // The created topic's author comes from the current OS user.
            Assert.Equal(Environment.UserName, topic.CreationAuthor);

            string exported = Path.Combine(m_dir, "v1.bcf");
            // Export as "1.0" is expected to add "<topic guid>/snapshot.png" to the zip even
            // though the topic was created empty.
            Assert.True(adapter.Write(new ObservableCollection<CustomTopic>(new[] { topic }), exported, "1.0"));
            using (ZipArchive zip = ZipFile.OpenRead(exported))
                Assert.NotNull(zip.GetEntry(topic.Guid + "/snapshot.png"));

            var reread = new XbimBcfAdapter(1);
            Assert.True(reread.Read(exported));
            CustomTopic back = reread.GetTopics().Single();
            // An empty title is written as the resource text, and a 1.0 topic gets its default viewpoint.
            Assert.False(string.IsNullOrEmpty(back.Title));
            // Exactly one viewpoint is expected on the topic read back from the 1.0 file.
            Assert.Single(back.Viewpoints);
        }

        [Fact]
        public void Read_FileThatIsNotABcfZip_Fails()
        {
            string notZip = Path.Combine(m_dir, "notes.bcfzip");
            // Plain text behind a zip extension must make Read return false, not throw.
            File.WriteAllText(notZip, "just text");
            Assert.False(new XbimBcfAdapter(1).Read(notZip));

            // A valid zip with no markup entry must fail too, so Read checks the content and not
            // just the archive format.
            string zipWithoutMarkup = Path.Combine(m_dir, "other.bcfzip");
            using (ZipArchive zip = ZipFile.Open(zipWithoutMarkup, ZipArchiveMode.Create))
                Add(zip, "readme.txt", "no BCF here");
            Assert.False(new XbimBcfAdapter(1).Read(zipWithoutMarkup));
        }
    }
}
