/*
 * Checks where ErrorAccess writes. TXT entries are written in GB2312 to a file whose folder need
 * not exist yet. XML entries are appended as child elements of one root element, with markup
 * characters escaped on the way in and restored on reading.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using com.lorrelor.pocketdisk;
using Xunit;

namespace Security.Tests
{
    public class ErrorAccessTests : TempFolderTest
    {
        [Fact]
        public void TxtEntryLandsInGb2312()
        {
            // The logs folder does not exist yet, so the write must create it.
            ErrorAccess.SetOutPutFileAndType(dir + "\\logs\\err.txt", ErrorAccess.OUTPUTTYPE.TXT);
            ErrorAccess.WriteError("磁盘已满");
            string text = File.ReadAllText(Path.Combine(dir, "logs", "err.txt"), Encoding.GetEncoding("GB2312"));
            Assert.Contains("磁盘已满", text);
        }

        [Fact]
        public void XmlEntriesLandInOneDocument()
        {
            ErrorAccess.SetOutPutFileAndType(dir + "\\err.xml", ErrorAccess.OUTPUTTYPE.XML);
            ErrorAccess.WriteError("disk <full> & more");
            ErrorAccess.WriteError("second");
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "err.xml"));
            // Each entry comes back as one child of the root, in the order it was written.
            Assert.Equal(new[] { "disk <full> & more", "second" }, doc.DocumentElement.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText));
        }
    }
}
