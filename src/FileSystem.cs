/*
 * Wraps common file and directory operations as static helpers that report failure by return value
 * (false, -1, null or an empty string) rather than by exception. Every helper that catches an
 * error or rejects its input writes the reason to the shared static strError, so a caller checks
 * the return value first and then reads strError or strErrorDesc. The copy helpers check the
 * source, create the destination directory when needed and add a trailing separator so file names
 * can be appended by concatenation. Reads load a whole file into one byte array, and StoreFile
 * writes such an array back, creating the parent directory first.
 */
using System;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;

namespace com.lorrelor.pocketdisk{
/// <summary>
/// FileSystem
/// </summary>
public class FileSystem
{
	/// <summary>
	/// Static and shared by every method and every instance, so it holds only the most recent
	/// failure; it is not cleared on success, so it may still hold an earlier message.
	/// </summary>
	public static string strError = string.Empty;
	/// <summary>
	/// Instance view of the static strError, so every instance returns the same text.
	/// </summary>
	public string strErrorDesc
	{
		get{return strError;}
	}
	[DllImport("kernel32.dll",CharSet=CharSet.Auto)]
	private static extern bool GetDiskFreeSpaceEx(
		[MarshalAs(UnmanagedType.LPTStr)]string pszDriver,
		ref long freeByteToCaller,
		ref long totalBytes,
		ref long freeBytes
		);

	/// <summary>
	/// GetDiskFreeSpace
	/// </summary>
	public static long GetDiskFreeSpace(string filePath)
	{
		long freeCaller = 0;
		long totalDisk = 0;
		long freeDisk = 0;
		try
		{
			bool r = GetDiskFreeSpaceEx(filePath,ref freeCaller,ref totalDisk,ref freeDisk);
			if(r == false)
			{
				return -1;
			}
			return freeCaller;
		}
		catch(Exception e)
		{
			System.Console.WriteLine("Error:{0}",e.ToString());
			return -1;
		}
	}
	/// <summary>
	/// CopyFile
	/// </summary>
	public static bool CopyFile(string srcFilePathAndName,string desFilePath,bool overWrite )
	{
		string[] destFiles = null;
		try
		{
			
			if(!FileSystem.IsFileExist(srcFilePathAndName))
			{
				strError = "source file not exist";
				return false;
			}
			if(!FileSystem.IsDirectoryExist(desFilePath))
			{
				FileSystem.CreateDirectory(desFilePath);
			}
			// Appends the separator so that names can be joined by concatenation, e.g. "D:\out"
			// and "a.txt" become "D:\out\a.txt".
			if(desFilePath[desFilePath.Length-1] != Path.DirectorySeparatorChar)
			{
				desFilePath = desFilePath + Path.DirectorySeparatorChar;
			}
			string srcFilePath = Path.GetDirectoryName(Path.GetFullPath(srcFilePathAndName));
			string filename = Path.GetFileName(srcFilePathAndName);
			destFiles = Directory.GetFiles(srcFilePath,filename);
			foreach(string file in destFiles)
			{
				File.Copy(file,desFilePath+Path.GetFileName(file),overWrite);
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// CopyFileWithNewName
	/// </summary>
	public static bool CopyFileWithNewName(string srcFilePathAndName,string desFilePath,string desFileName,bool overWrite )
	{
		try
		{
			if(!FileSystem.IsFileExist(srcFilePathAndName))
			{
				strError = "source file not exist";
				return false;
			}
			if(!FileSystem.IsDirectoryExist(desFilePath))
			{
				FileSystem.CreateDirectory(desFilePath);
			}
			if(desFilePath[desFilePath.Length-1] != Path.DirectorySeparatorChar)
			{
				desFilePath = desFilePath + Path.DirectorySeparatorChar;
			}
			File.Copy(srcFilePathAndName,desFilePath+desFileName,overWrite);
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// CopyDirectory
	/// </summary>
	public static bool CopyDirectory(string srcFilePath,string desFilePath,bool includeSub )
	{
		string[] destFiles = null;
		try
		{
			if(!Directory.Exists(srcFilePath))
			{
				strError = "source path not exist";
				return false;
			}
			if(desFilePath[desFilePath.Length-1] != Path.DirectorySeparatorChar)
			{
				desFilePath = desFilePath+ Path.DirectorySeparatorChar;
			}
			if(!Directory.Exists(desFilePath))
			{
				Directory.CreateDirectory(desFilePath);
			}
			if(!includeSub)
			{
				destFiles = Directory.GetFiles(srcFilePath);
			}
			else
			{
				destFiles = Directory.GetFileSystemEntries(srcFilePath);
			}
			foreach(string file in destFiles)
			{
				if(Directory.Exists(file))
				{
					// The recursive call adds its own trailing separator and creates the
					// subdirectory.
					CopyDirectory(file,desFilePath+ Path.GetFileName(file),includeSub);
				}
				else
				{
					File.Copy(file,desFilePath+ Path.GetFileName(file),true);
				}
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// CreateDirectory
	/// </summary>
	public static bool  CreateDirectory(string filePath)
	{
		try
		{
			if(!Directory.Exists(filePath))
			{
				Directory.CreateDirectory(filePath);
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// CreateFile
	/// </summary>
	public static bool  CreateFile(string filePathAndName)
	{
		try
		{
			if(!File.Exists(filePathAndName))
			{
				FileStream fi = new FileStream(filePathAndName,FileMode.Create);
				fi.Close();
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// DeleteDirectory
	/// </summary>
	public static bool DeleteDirectory(string filePath)
	{
		try
		{
			if(Directory.Exists(filePath))
			{
				Directory.Delete(filePath,true);
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// DeleteFile
	/// </summary>
	public static bool  DeleteFile(string filePathAndName)
	{
		try
		{
			if(File.Exists(filePathAndName))
			{
				File.Delete(filePathAndName);
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// GetFileNameFromPath
	/// </summary>
	public static string  GetFileNameFromPath(string filePath)
	{
		try{
			return Path.GetFileName(filePath);
		}
		catch(Exception e)
		{
			strError = e.ToString();
		}
		return "";
	}
	/// <summary>
	/// GetFileSize
	/// </summary>
	public static long GetFileSize(string filePathAndName)
	{
		try
		{
			if(!File.Exists(filePathAndName))
			{
				return -1;
			}
			FileInfo fileInfo = new FileInfo(filePathAndName);
			return fileInfo.Length;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return -1;
		}
	}
	/// <summary>
	/// GetStreamFromFile
	/// </summary>
	public static byte[]  GetStreamFromFile(string strPathAndFile)
	{
		FileStream lFileStream = null;
		try
		{
			if(!FileSystem.IsFileExist(strPathAndFile))
			{
				strError = "source file not exist";
				return null;
			}
			lFileStream = new FileStream(strPathAndFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			byte[] lBuffer = new byte[lFileStream.Length];
			// Read from the file
			lFileStream.Read(lBuffer, 0, lBuffer.Length);
			// Close
			lFileStream.Close();
			return lBuffer;
		}
		catch(Exception e)
		{
			if(lFileStream!=null)
			{
				lFileStream.Close();
			}
			strError = e.ToString();
			return null;
		}	
	}
	/// <summary>
	/// IsDirectoryEmpty
	/// </summary>
	public static bool IsDirectoryEmpty(string filePath)
	{
		if(FileSystem.IsDirectoryExist(filePath))
		{
			if(Directory.GetFiles(filePath).Length>0)
			{
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// IsDirectoryExist
	/// </summary>
	public static bool  IsDirectoryExist(string filePath)
	{
		return Directory.Exists(filePath);
	}
	/// <summary>
	/// IsFileExist
	/// </summary>
	public static bool  IsFileExist(string filePathAndName)
	{
		return File.Exists(filePathAndName);
	}
	/// <summary>
	/// OpenFile
	/// </summary>
	public static bool  OpenFile(string filePathAndName,out FileStream fs)
	{
		try
		{
			if(!File.Exists(filePathAndName))
			{
				fs = new FileStream(filePathAndName,FileMode.Create);
			}
			else
			{
				fs = new FileStream(filePathAndName,FileMode.Open);
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			fs = null;
			return false;
		}
	}
	/// <summary>
	/// ParentPath
	/// </summary>
	public static string ParentPath(string strPath)
	{
		string rt;
		try
		{
			if(!Directory.Exists(strPath))
			{
				strError = "source path not exist";
				return "";
			}
			string strFullName = Path.GetFullPath(strPath);
			// Compared case-insensitively so that "c:\" matches the root "C:\".
			if(strFullName.ToUpper() ==Path.GetPathRoot(strFullName).ToUpper() )
			{
				rt = strFullName;
			}
			else
			{
				rt = strFullName.Substring(0,strFullName.LastIndexOf(Path.DirectorySeparatorChar));
			}
			return rt;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return "";
		}

	}
	/// <summary>
	/// RemoveLastSlash
	/// </summary>
	public static void RemoveLastSlash(ref string filePath)
	{
		if (filePath[filePath.Length - 1] == Path.DirectorySeparatorChar)
			filePath = filePath.Substring(0, filePath.Length - 1);
	}

	/// <summary>
	/// RenameDirectory
	/// </summary>
	public static bool  RenameDirectory(string oldFilePath,string newFilePath)
	{
		try
		{
			if(!Directory.Exists(oldFilePath))
			{
				strError = "source path not exist!";
				return false;
			}

			if(Directory.Exists(newFilePath))
			{
				strError = "destine path already exist!";
				return false;
			}
			Directory.Move(oldFilePath,newFilePath);
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// RenameFile
	/// </summary>
	public static bool  RenameFile(string oldFilePathAndName,string newFilePathAndName)
	{
		try
		{
			if(!File.Exists(oldFilePathAndName))
			{
				strError = "source file not exist";
				return false;
			}
			if(File.Exists(newFilePathAndName))
			{
				strError = "destine file already exist";
				return false;
			}
			File.Move(oldFilePathAndName,newFilePathAndName);
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
	/// <summary>
	/// RetrieveFile
	/// </summary>
	public static byte[] RetrieveFile(string filePathAndName)
	{
		FileStream reads = null;
		try
		{
			reads = new FileStream(filePathAndName,FileMode.Open,FileAccess.Read, FileShare.Read);
			byte[] file = new byte[reads.Length];
			reads.Read(file,0,(int)reads.Length);
			reads.Close();
			return file;
		}
		catch(Exception e)
		{
			if(reads!=null)
			{
				reads.Close();
			}
			strError = e.ToString();
			ErrorAccess.WriteError(strError);
			return null;
		}
	}
	/// <summary>
	/// StoreFile
	/// </summary>
	public static bool StoreFile(byte[] file,string filePathAndName)
	{
		try
		{
			if(!Directory.Exists(filePathAndName))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePathAndName)));
			}
			if(file!=null && file.Length>0)
			{
				FileStream fs = new FileStream(filePathAndName,FileMode.Create);
				fs.Write(file,0,file.Length);
				fs.Flush();
				fs.Close();
			}
			return true;
		}
		catch(Exception e)
		{
			strError = e.ToString();
			return false;
		}
	}
}
}
