/*
 * Checks the generated array and map wrappers against the usual .NET collection rules: index
 * bounds, duplicate and missing keys, and key-order enumeration. Each wrapper is disposed after
 * its test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SwigPelviraAPI;
using Xunit;

namespace PelviraBase.Tests
{
    public class SwigContainerTests
    {
        [Fact]
        public void IntArray_AddInsertRemoveAndRange()
        {
            using (var a = new McIntArray())
            {
                a.Add(1); a.Add(3);
                // Inserting 2 at index 1 puts it between 1 and 3.
                a.Insert(1, 2);
                Assert.Equal(new[] { 1, 2, 3 }, a.ToArray());
                a.Remove(1);
                Assert.Equal(2, a.Count);
                // Reading past the end throws ArgumentOutOfRangeException.
                Assert.Throws<ArgumentOutOfRangeException>(() => a[5]);
            }
        }

        [Fact]
        public void IntToDoubleMap_StoresAndEnumeratesInKeyOrder()
        {
            using (var m = new McIntToDoubleMap())
            {
                m.Add(5, 0.5); m.Add(1, 0.1);
                // Setting through the indexer adds a missing key. The keys then enumerate sorted
                // as 1, 3, 5, whatever the order of insertion.
                m[3] = 0.3;
                Assert.Equal(new[] { 1, 3, 5 }, m.Keys.ToArray());
                Assert.Equal(0.3, m[3]);
                // Add refuses an existing key, while reading a missing one throws
                // KeyNotFoundException.
                Assert.Throws<ArgumentException>(() => m.Add(5, 1.0));
                Assert.Throws<KeyNotFoundException>(() => m[9]);
                Assert.True(m.Remove(5));
                Assert.Equal(2, m.Count);
            }
        }

        [Fact]
        public void IntToDoubleMap_PairOfMissingKeyIsNotContainedNorRemoved()
        {
            using (var m = new McIntToDoubleMap())
            {
                m.Add(1, 0.1);
                // The value 0.1 is stored, but under key 1. A pair with key 9 is therefore neither
                // found nor removed, and the count stays 1.
                Assert.False(m.Contains(new KeyValuePair<int, double>(9, 0.1)));
                Assert.False(m.Remove(new KeyValuePair<int, double>(9, 0.1)));
                Assert.Equal(1, m.Count);
            }
        }
    }
}
