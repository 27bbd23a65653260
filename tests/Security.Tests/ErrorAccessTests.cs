using System;
using System.IO;
using System.Text;
using com.lorrelor.pocketdisk;
using Xunit;

namespace Security.Tests
{
    public class ErrorAccessTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TxtEntryLandsInGb2312()
        {
            ErrorAccess.SetOutPutFileAndType(dir + "\\logs\\err.txt", ErrorAccess.OUTPUTTYPE.TXT);
            ErrorAccess.WriteError("磁盘已满");
            string text = File.ReadAllText(Path.Combine(dir, "logs", "err.txt"), Encoding.GetEncoding("GB2312"));
            Assert.Contains("磁盘已满", text);
        }
    }
}
