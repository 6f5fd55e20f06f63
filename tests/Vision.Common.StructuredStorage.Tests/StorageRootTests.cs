/*
 * Exercises StorageRoot on in-memory LockBytes. The first test builds streams and a sub-storage,
 * saves them to a file, reopens those bytes and reads every element back. The second checks the
 * Win32Exception thrown for a missing element, an element of the wrong kind and bytes that hold no
 * storage. The second constructor argument is true where a new storage is built and false where
 * saved bytes are reopened.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Vision.Common.COM;
using Xunit;

namespace Vision.Common.StructuredStorage.Tests
{
    public class StorageRootTests
    {
        private static void Write(Stream stream, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            stream.Write(data, 0, data.Length);
        }

        private static string Read(Stream stream)
        {
            // StreamReader reads UTF-8 by default, which matches Write.
            return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void SavesToFileAndReadsBack()
        {
            string path = Path.GetTempFileName();
            using (StorageRoot root = new StorageRoot(new LockBytes(), true))
            {
                // Creating Body a second time replaces this first stream, so this text must not be
                // read back.
                using (Stream old = root.CreateStream("Body"))
                    Write(old, "replaced by the second CreateStream");
                using (Stream body = root.CreateStream("Body"))
                {
                    // A sibling made while Body is open must survive Body's write.
                    using (Storage sub = root.CreateStorage("Sub"))
                    using (Stream inner = sub.CreateStream("Inner"))
                        Write(inner, new string('x', 5000));
                    // Body is written after Sub was made and filled; the read-back checks that
                    // both kept their data.
                    Write(body, "body");
                }
                root.SaveToFile(path);
            }

            using (StorageRoot root = new StorageRoot(new LockBytes(new MemoryStream(File.ReadAllBytes(path))), false))
            {
                List<string> names = new List<string>();
                // Each entry reads name:type:size. In STATSTG a stream has type 2 and a storage
                // type 1, and the storage reports a size of 0.
                using (STATCollection stats = root.STATS)
                    foreach (STATSTG stat in stats)
                        names.Add(stat.pwcsName + ":" + stat.type + ":" + stat.cbSize);
                // The entries are sorted because the enumeration order is not part of what is
                // checked.
                names.Sort();
                // Body's size is 4, the length of "body", which shows the first, longer text was
                // replaced.
                Assert.Equal(new[] { "Body:2:4", "Sub:1:0" }, names);
                using (Stream body = root.OpenStream("Body", true))
                    Assert.Equal("body", Read(body));
                using (Storage sub = root.OpenStorage("Sub", true))
                using (Stream inner = sub.OpenStream("Inner", true))
                    Assert.Equal(new string('x', 5000), Read(inner));
            }
            File.Delete(path);
        }

        [Fact]
        public void MissingElementsAndForeignBytesThrow()
        {
            using (StorageRoot root = new StorageRoot(new LockBytes(), true))
            {
                root.CreateStream("Body").Dispose();
                Win32Exception e = Assert.Throws<Win32Exception>(() => root.OpenStream("Missing", true));
                Assert.Equal(unchecked((int)0x80030002), e.NativeErrorCode); // STG_E_FILENOTFOUND
                // Opening a stream as if it were a storage throws as well.
                Assert.Throws<Win32Exception>(() => root.OpenStorage("Body", false));
            }
            // A 512-byte buffer that holds no storage cannot be opened.
            Assert.Throws<Win32Exception>(() => new StorageRoot(new LockBytes(new MemoryStream(new byte[512])), false));
        }
    }
}
