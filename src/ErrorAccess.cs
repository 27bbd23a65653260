/*
 * Appends error text to one log file whose path and format are held in static state.
 * SetOutPutFileAndType stores the path and format, creates the folder when its check fails, and
 * removes an oversized existing file. WriteError then routes each message to the plain-text or XML
 * writer. Both writers swallow every exception, so a failed write is silently lost. If WriteError
 * runs before any setup, the format is TXT and the path is empty, so the FileStream constructor
 * throws and nothing is written.
 */
using System;
using System.Text;
using System.IO;

using com.lorrelor.pocketdisk;

namespace com.lorrelor.pocketdisk
{
    public class ErrorAccess
    {
        public enum OUTPUTTYPE
        {
            TXT = 0,
            XML = 1
        }

        /// <summary>
        /// Defaults to TXT (value 0) until SetOutPutFileAndType is called; being static, it is
        /// shared by all callers.
        /// </summary>
        private static ErrorAccess.OUTPUTTYPE OutPutType;
        /// <summary>
        /// Every write opens this path again, so setting a new path redirects all later writes.
        /// </summary>
        private static string strOutPutFile = "";

        /// <summary>
        /// 该方法用于指定要输出的文件和格式 
        /// </summary>
        /// <param name="strPathFile">输出文件路径</param>
        /// <param name="outPutType">输出文件格式</param>
        public static void SetOutPutFileAndType(string strPathFile, ErrorAccess.OUTPUTTYPE outPutType)
        {
            ErrorAccess.strOutPutFile = strPathFile;
            // Only a backslash counts as a separator, so a path without one uses the current
            // directory; "errors\\app.log" gives "errors".
            int i = strPathFile.LastIndexOf("\\");
            string strPath = i < 0 ? "." : strPathFile.Substring(0, i);

            // The size check sits in the else branch, so it only runs when the folder already
            // existed.
            if (!FileSystem.IsDirectoryExist(strPath))
            {
                FileSystem.CreateDirectory(strPath);
            }
            else
            {
                //如果带输出文件大于100M则先删除
                if (FileSystem.IsFileExist(ErrorAccess.strOutPutFile) &&
                    (FileSystem.GetFileSize(ErrorAccess.strOutPutFile) > 100000000))
                {
                    FileSystem.DeleteFile(ErrorAccess.strOutPutFile);                }
            }

            ErrorAccess.OutPutType = outPutType;
        }

        /// <summary>
        /// 输出异常方法
        /// </summary>
        /// <param name="strError">异常综合</param>
        public static void WriteError(string strError)
        {
            switch (ErrorAccess.OutPutType)
            {
                case OUTPUTTYPE.TXT:
                    ErrorAccess.WriteErrorForTxt(strError);
                    break;
                case OUTPUTTYPE.XML:
                    ErrorAccess.WriteErrorForXML(strError);
                    break;
                // Covers any other integer cast to the enum.
                default:
                    ErrorAccess.WriteErrorForTxt(strError);
                    break;
            }
        }

        /// <summary>
        /// 将信息输出到Txt文件
        /// </summary>
        /// <param name="strError">异常信息</param>
        private static void WriteErrorForTxt(string strError)
        {
            FileStream fs = null;

            try
            {
                // Append mode creates the file if needed and writes at its end. FileShare.Write
                // lets other writers open the file at the same time.
                fs = new FileStream(ErrorAccess.strOutPutFile, FileMode.Append, FileAccess.Write, FileShare.Write);
                StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.GetEncoding("GB2312"));
                sw.WriteLine("时间:【" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "】内容描述如下");
                sw.WriteLine("--------------------------------------------------------------------");
                sw.WriteLine(strError);
                sw.WriteLine("--------------------------------------------------------------------");
                sw.WriteLine(" ");
                sw.Flush();
                // Closing the writer also closes fs, so the catch only has to close fs when
                // something fails.
                sw.Close();
            }
            catch
            {
                // Any failure, such as an empty or invalid path, is dropped without being
                // reported.
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 将信息输出到XML文件
        /// </summary>
        /// <param name="strError">异常信息</param>
        private static void WriteErrorForXML(string strError)
        {
            FileStream fs = null;

            try
            {
                // OpenOrCreate with ReadWrite lets the existing document be read and then
                // rewritten through the same stream.
                fs = new FileStream(ErrorAccess.strOutPutFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Write);
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                if (fs.Length > 0)
                {
                    // A file that is not well-formed XML makes Load throw, and the catch then
                    // discards the new entry.
                    doc.Load(fs);
                }
                else
                {
                    // A new or empty file gets an Errors root so the entry has a parent element.
                    doc.AppendChild(doc.CreateElement("Errors"));
                }
                // Each entry stores its time as an attribute and the message as element text,
                // which XmlDocument escapes as needed.
                System.Xml.XmlElement error = doc.CreateElement("Error");
                error.SetAttribute("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                error.InnerText = strError;
                doc.DocumentElement.AppendChild(error);
                // Load leaves the position at the end. Truncating to zero also moves the position
                // to 0, so Save rewrites the whole document from the start instead of appending a
                // second copy.
                fs.SetLength(0);
                doc.Save(fs);
                fs.Close();
            }
            catch
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
    }
}
