/*
 * These xUnit tests exercise the Hash and DataSet wrappers against the native library. They check
 * that a key keeps one value whatever type it was added with, and that missing, null or
 * non-numeric values read back as null or Int32.MaxValue. They walk a dataset row by row, nest a
 * dataset and a hash inside a hash, and measure the working set to confirm that the per-call
 * unmanaged copies are released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PRILEREN.CCF;
using Xunit;

namespace HaspBss.Tests
{
    public class CcfTests
    {
        [Fact]
        public void OneKeyWhateverItsEncoding()
        {
            // "Count" is added as uint 5 and then as the string "7". The second add replaces the
            // first, so the count is 2, the int read parses "7" as 7, and "Name" stays at position
            // 1.
            Hash hash = new Hash();
            hash.Add("Count", (uint)5);
            hash.Add("Count", "7");
            hash.Add("Name", "Zoë");

            Assert.Equal(2u, hash.Count());
            Assert.Equal(7, hash.GetValueInt("Count"));
            Assert.Equal("7", hash.GetValueString("Count"));
            Assert.Equal("Zoë", hash.GetValueString("Name"));
            Assert.Equal("Name", hash.GetKey(1));
        }

        [Fact]
        public void MissingValues()
        {
            Hash hash = new Hash();
            // A null string reads back as null, the same as a key that was never added.
            hash.Add("Description", (string)null);
            hash.Add("Name", "x");

            Assert.Null(hash.GetValueString("Missing"));
            Assert.Null(hash.GetValueString("Description"));
            Assert.Equal(Int32.MaxValue, hash.GetValueInt("Missing"));
            // "x" is not a number, so the int read gives Int32.MaxValue, just as the missing key
            // does.
            Assert.Equal(Int32.MaxValue, hash.GetValueInt("Name"));
            Assert.Null(hash.GetValueDataSet("Name"));
            Assert.Null(hash.GetKey(2));
        }

        [Fact]
        public void DataSetWalkedRowByRow()
        {
            Hash cols = new Hash();
            cols.Add("ID", (uint)0);
            cols.Add("Name", (uint)1);
            // Cells are given row after row, giving the rows (1, "first") and (2, null). Clearing
            // cols right after construction checks that the dataset kept its own copy of the
            // columns.
            DataSet ds = new DataSet(cols, new ArrayList { "1", "first", "2", null });
            cols.Clear();

            Assert.Equal(2u, ds.Rows());
            Assert.Equal(2u, ds.Cols());
            Assert.Equal("Name", ds.FetchCols().GetKey(1));
            Assert.Equal(1, ds.FetchCols().GetValueInt("Name"));
            int sum = 0;
            string names = "";
            // Both bounds stop the walk. The IDs add up to 1 + 2 = 3, and the null cell in row two
            // appears as "<null>".
            for (int i = 0; i < ds.Rows() && ds.Eof() == 0; i++)
            {
                sum += ds.GetValueInt("ID");
                names += ds.GetValueString("Name") ?? "<null>";
                ds.MoveNext();
            }
            Assert.Equal(3, sum);
            Assert.Equal("first<null>", names);
            Assert.NotEqual(0, ds.Eof());
            // Once the cursor is past the last row, an int read returns Int32.MaxValue.
            Assert.Equal(Int32.MaxValue, ds.GetValueInt("ID"));

            // cols is empty by now, so a dataset with no columns and no cells is at its end at
            // once.
            Assert.NotEqual(0, new DataSet(cols, new ArrayList()).Eof());
        }

        [Fact]
        public void DataSetAndHashInsideAHash()
        {
            Hash cols = new Hash();
            cols.Add("VendorID", (uint)0);
            Hash inner = new Hash();
            inner.Add("Key", "value");
            Hash outer = new Hash();
            // Nothing else references the temporary DataSet. Forcing collection and finalizers
            // before the reads shows that the outer hash holds its own reference. With one column,
            // the two values make two rows, the first holding 37515.
            outer.Add("VendorsDS", new DataSet(cols, new ArrayList { "37515", "42" }));
            outer.Add("Summery", inner);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            DataSet ds = outer.GetValueDataSet("VendorsDS");
            Assert.Equal(2u, ds.Rows());
            Assert.Equal(37515, ds.GetValueInt("VendorID"));
            Assert.Equal("value", outer.GetValueHash("Summery").GetValueString("Key"));
            Assert.Equal(Hash.ValueType.dataSet, outer.GetValueType("VendorsDS"));
        }

        /// <summary>
        /// The copies of keys and values made for the native side are freed after each call: 64
        /// more calls with a 16 KB key leave the process no larger.
        /// </summary>
        [Fact]
        public void NativeCopiesFreedAfterEachCall()
        {
            Hash hash = new Hash(), inner = new Hash();
            DataSet ds = new DataSet(new Hash(), new ArrayList());
            string key = new string('k', 16 * 1024);
            byte[] data = new byte[16 * 1024];
            Dictionary<string, Action> calls = new Dictionary<string, Action> {
                { "Add binary", () => hash.Add(key, data, data.Length) },
                { "Add hash", () => hash.Add(key, inner) },
                { "Add dataset", () => hash.Add(key, ds) },
                { "Add int", () => hash.Add(key, 1) },
                { "Add uint", () => hash.Add(key, 1u) },
                { "Add string", () => hash.Add(key, key) },
                { "Exists", () => hash.Exists(key) },
                { "GetValueType", () => hash.GetValueType(key) },
                { "GetValueHash", () => hash.GetValueHash(key) },
                { "GetValueDataSet", () => hash.GetValueDataSet(key) },
            };
            Process process = Process.GetCurrentProcess();
            foreach (KeyValuePair<string, Action> call in calls)
            {
                long growth = 0;
                // The first round fills the runtime's own buffers; the second is measured.
                for (int round = 0; round < 2; round++)
                {
                    GC.Collect();
                    process.Refresh();
                    long before = process.WorkingSet64;
                    for (int i = 0; i < 64; i++)
                    {
                        call.Value();
                    }
                    GC.Collect();
                    process.Refresh();
                    growth = process.WorkingSet64 - before;
                }
                // 64 calls with a 16 KB key total 1 MB, so keeping one key copy per call would
                // exceed this 512 KB limit.
                Assert.True(growth < 512 * 1024, call.Key + " grew by " + growth);
            }
        }
    }
}
