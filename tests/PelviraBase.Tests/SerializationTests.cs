/*
 * Writes values into McSerializationInfo and McStream and reads them back. Version blocks let an
 * older reader skip data that a newer writer added. Reads must follow the order and type of the
 * writes: a read of the wrong type fails without moving the stream on. A failed read returns
 * false, and a failed enum read also leaves the default value.
 */
using Pelvira;
using Pelvira.Geometry;
using Xunit;

namespace PelviraBase.Tests
{
    public class SerializationTests
    {
        [Fact]
        public void SerializationInfo_WritesAndReadsBack()
        {
            using (var info = new McSerializationInfo(typeof(object), null))
            {
                Assert.True(info.Add("len", 2.5));
                Assert.True(info.Add("pnt", new Point3d(1, 2, 3)));
                Assert.True(info.Add("tol", new Tolerance(0.01, 0.001)));

                Assert.True(info.GetValue("len", out double len));
                Assert.Equal(2.5, len);
                Assert.True(info.GetValue("pnt", out Point3d p));
                Assert.Equal(new Point3d(1, 2, 3), p);
                // GetObject fills the object it is given. The boxed reference is therefore kept
                // and read back at 160, instead of the local tol.
                var tol = new Tolerance();
                object boxed = tol;
                Assert.True(info.GetObject("tol", (IMcSerializable)boxed));
                Assert.Equal(0.01, ((Tolerance)boxed).EqualPoint);
                // A key that was never added reads as false.
                Assert.False(info.GetValue("missing", out double _));
            }
        }

        [Fact]
        public void McStream_WritesAndReadsBackThroughRawData()
        {
            var s = new McStream();
            Assert.True(s.WriteVersionBlockStart(2, 1));
            // The block holds, in order, an enumerable, a double and an int.
            Assert.True(s.PutEnumerable(SerializationMode.Cloning));
            s.PutDouble(2.5);
            s.PutInt(7); // written by a newer version: an older reader skips it
            Assert.True(s.WriteVersionBlockEnd());
            s.PutString("tail");
            // The raw bytes are the only link between writer and reader, so the test covers the
            // full round trip through FromRawData.
            Assert.True(s.GetRawData(out byte[] raw));

            McStream r = McStream.FromRawData(raw);
            Assert.True(r.ReadVersionBlockStart(out short major, out short minor));
            Assert.Equal((2, 1), (major, minor));
            // The failed double read does not consume the enumerable, so GetEnumerable still
            // succeeds on the next line.
            Assert.False(r.GetDouble(out double _)); // the enumerable comes first
            Assert.True(r.GetEnumerable(out SerializationMode mode));
            Assert.Equal(SerializationMode.Cloning, mode);
            Assert.True(r.GetDouble(out double d));
            Assert.Equal(2.5, d);
            // Closing the block skips the unread int. SomeDataSkippedOnReading reports this, and
            // reading then resumes after the block with "tail".
            Assert.True(r.ReadVersionBlockEnd());
            Assert.True(r.SomeDataSkippedOnReading);
            string tail = null;
            Assert.True(r.GetString(ref tail));
            Assert.Equal("tail", tail);
            // Nothing follows "tail", so a further read fails.
            Assert.False(r.GetString(ref tail));
        }

        [Fact]
        public void McStream_GetEnumerable_RejectsUndefinedValue()
        {
            var s = new McStream();
            s.PutInt(42);
            // 42 is not a defined SerializationMode value, so the read fails and mode keeps its
            // default.
            Assert.False(McStream.FromRawData(s.ToByteArray()).GetEnumerable(out SerializationMode mode));
            Assert.Equal(default(SerializationMode), mode);
        }
    }
}
