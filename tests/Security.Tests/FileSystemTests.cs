/*
 * Exercises the static FileSystem helpers inside a fresh temporary folder. The cases are copy,
 * rename, delete and open; the exact strError text each failure leaves; path trimming at nested
 * folders and at the drive root; whole-file byte round trips; and free-space lookup.
 */
using System.IO;
using System.Text;
using com.lorrelor.pocketdisk;
using Xunit;

namespace Security.Tests
{
    public class FileSystemTests : TempFolderTest
    {
        /// <summary>
        /// Builds a path under the test folder from any number of name parts.
        /// </summary>
        private string In(params string[] names)
        {
            return Path.Combine(dir, Path.Combine(names));
        }

        [Fact]
        public void FileAndFolderHelpersDoTheirWork()
        {
            string src = In("src"), file = In("src", "a.txt");
            Assert.True(FileSystem.CreateDirectory(src));
            Assert.True(FileSystem.IsDirectoryEmpty(src));
            Assert.True(FileSystem.CreateFile(file));
            File.WriteAllText(file, "abc");
            Assert.False(FileSystem.IsDirectoryEmpty(src));
            Assert.Equal(3, FileSystem.GetFileSize(file));

            // CopyFile takes a destination folder, not a file name. It creates "copy" and keeps
            // the name a.txt.
            Assert.True(FileSystem.CopyFile(file, In("copy"), false));
            Assert.Equal("abc", File.ReadAllText(In("copy", "a.txt")));
            Assert.True(FileSystem.CopyFileWithNewName(file, In("copy"), "b.txt", false));
            Assert.Equal("abc", File.ReadAllText(In("copy", "b.txt")));
            Directory.CreateDirectory(In("src", "sub"));
            File.WriteAllText(In("src", "sub", "c.txt"), "c");
            // The copy is recursive, so the file in sub arrives as tree/sub/c.txt.
            Assert.True(FileSystem.CopyDirectory(src, In("tree"), true));
            Assert.Equal("c", File.ReadAllText(In("tree", "sub", "c.txt")));

            Assert.True(FileSystem.RenameFile(file, In("src", "d.txt")));
            Assert.True(FileSystem.IsFileExist(In("src", "d.txt")));
            // Renaming a folder moves its whole subtree, sub included.
            Assert.True(FileSystem.RenameDirectory(src, In("moved")));
            Assert.True(FileSystem.IsDirectoryExist(In("moved", "sub")));

            FileStream fs;
            // The file did not exist, so OpenFile creates it and returns it through the out
            // stream. The stream must be closed before the delete can succeed.
            Assert.True(FileSystem.OpenFile(In("new.txt"), out fs));
            fs.Close();
            Assert.True(FileSystem.DeleteFile(In("new.txt")));
            Assert.False(File.Exists(In("new.txt")));
            Assert.True(FileSystem.DeleteDirectory(In("moved")));
            Assert.False(Directory.Exists(In("moved")));
        }

        [Fact]
        public void MissingSourceOrExistingTargetFails()
        {
            string missing = In("missing");
            File.WriteAllText(In("a.txt"), "a");
            File.WriteAllText(In("b.txt"), "b");
            Directory.CreateDirectory(In("sub"));

            // Each failure returns false and leaves a fixed message in the static strError; the
            // exact text differs from call to call.
            Assert.False(FileSystem.CopyFile(missing, dir, true));
            Assert.Equal("source file not exist", FileSystem.strError);
            Assert.False(FileSystem.CopyDirectory(missing, In("copy"), true));
            Assert.Equal("source path not exist", FileSystem.strError);
            Assert.False(FileSystem.RenameDirectory(missing, In("x")));
            Assert.Equal("source path not exist!", FileSystem.strError);
            // Renaming onto dir fails because that folder already exists.
            Assert.False(FileSystem.RenameDirectory(In("sub"), dir));
            Assert.Equal("destine path already exist!", FileSystem.strError);
            Assert.False(FileSystem.RenameFile(In("a.txt"), In("b.txt")));
            Assert.Equal("destine file already exist", FileSystem.strError);
            // With overwrite false and b.txt already present, strError carries the exception text,
            // not a fixed message.
            Assert.False(FileSystem.CopyFileWithNewName(In("a.txt"), dir, "b.txt", false));
            Assert.Contains("IOException", FileSystem.strError);
            Assert.Equal(-1, FileSystem.GetFileSize(missing));
            // None of the failed calls touched the existing target.
            Assert.Equal("b", File.ReadAllText(In("b.txt")));
        }

        [Fact]
        public void PathHelpersHandleNestedFolderAndRoot()
        {
            string nested = In("a", "b");
            Directory.CreateDirectory(nested);
            string root = Path.GetPathRoot(dir);
            Assert.Equal(In("a"), FileSystem.ParentPath(nested));
            // At the drive root, ParentPath returns the root itself and GetFileNameFromPath
            // returns an empty string.
            Assert.Equal(root, FileSystem.ParentPath(root));
            Assert.Equal("b", FileSystem.GetFileNameFromPath(nested));
            Assert.Equal("", FileSystem.GetFileNameFromPath(root));

            // RemoveLastSlash trims the trailing separator in place through ref.
            string withSlash = nested + Path.DirectorySeparatorChar;
            FileSystem.RemoveLastSlash(ref withSlash);
            Assert.Equal(nested, withSlash);
        }

        [Fact]
        public void WholeFileBytesRoundTrip()
        {
            byte[] data = { 1, 2, 3, 0, 255 };
            // The "new" folder does not exist, so StoreFile must create it.
            string file = In("new", "data.bin");
            Assert.True(FileSystem.StoreFile(data, file));
            // Both readers return the same bytes, including 0 and 255.
            Assert.Equal(data, FileSystem.GetStreamFromFile(file));
            Assert.Equal(data, FileSystem.RetrieveFile(file));
        }

        [Fact]
        public void MissingFileGivesNullAndRetrieveLogsIt()
        {
            ErrorAccess.SetOutPutFileAndType(dir + "\\err.txt", ErrorAccess.OUTPUTTYPE.TXT);
            // GetStreamFromFile returns null for a missing file without logging, so no log file
            // appears. RetrieveFile also returns null, but logs the exception through ErrorAccess.
            Assert.Null(FileSystem.GetStreamFromFile(In("missing")));
            Assert.False(File.Exists(In("err.txt")));
            Assert.Null(FileSystem.RetrieveFile(In("missing")));
            Assert.Contains("FileNotFoundException", File.ReadAllText(In("err.txt"), Encoding.GetEncoding("GB2312")));
        }

        [Fact]
        public void DiskFreeSpaceIsCountedForAnExistingFolder()
        {
            // The free space must lie between 1 and the drive's total size. A missing folder gives
            // -1.
            Assert.InRange(FileSystem.GetDiskFreeSpace(dir), 1, new DriveInfo(dir).TotalSize);
            Assert.Equal(-1, FileSystem.GetDiskFreeSpace(In("missing")));
        }
    }
}
