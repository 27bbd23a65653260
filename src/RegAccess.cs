/*
 * Reads and writes string values under one registry key path in one hive, both held in static
 * state that every call shares. SetRegisterLocation changes the hive and key path for all later
 * calls; until it is called, the hive is LocalMachine. Failures return false and leave a message
 * readable through GetErrorInfo.
 */
using System;
using Microsoft.Win32;

namespace com.lorrelor.pocketdisk
{
	public class RegAccess
	{
		/// <summary>
		/// 用于指示访问注册表的分支
		/// </summary>
		public enum REG_LOCATION
		{
			/// <summary>
			/// Each member selects the matching Registry hive in SetRegisterLocation.
			/// </summary>
			ClassRoot,
			CurrentConfig,
			CurrentUser,
			LocalMachine,
			Users
		}
		
		private static string REG_CALTETIX = @"SOFTWARE\CALTETIX";
		private static RegistryKey RegKey = Registry.LocalMachine;
		private static string strErrorInfo="";

		public static string GetErrorInfo()
		{
			return strErrorInfo;
		}

		/// <summary>
		/// An enum value outside the listed cases leaves the hive unchanged, but the key path is
		/// still replaced.
		/// </summary>
		public static void SetRegisterLocation(RegAccess.REG_LOCATION regLocation,string regName)
		{
			switch(regLocation)
			{
				case(REG_LOCATION.ClassRoot):
				{
					RegKey = Registry.ClassesRoot;
					break;
				}
				case(REG_LOCATION.CurrentConfig):
				{
					RegKey = Registry.CurrentConfig;
					break;
				}
				case(REG_LOCATION.CurrentUser):
				{
					RegKey = Registry.CurrentUser;
					break;
				}
				case(REG_LOCATION.LocalMachine):
				{
					RegKey = Registry.LocalMachine;
					break;
				}
				case(REG_LOCATION.Users):
				{
					RegKey = Registry.Users;
					break;
				}

			}		
			REG_CALTETIX = regName;
		}

		/// <summary>
		/// Opens the key for writing and creates it when it is absent; the key is closed on both
		/// success and failure.
		/// </summary>
		public static bool SetRegisterValue(string subKey,string subValue)
		{
			bool rt=true;
			RegistryKey rKeySub=null;
			try
			{
				rKeySub=RegKey.OpenSubKey(REG_CALTETIX,true);
				if(rKeySub==null)
				{
					rKeySub=RegKey.CreateSubKey(REG_CALTETIX);
					rKeySub.SetValue(subKey,subValue);
				}
				else
				{
					rKeySub.SetValue(subKey,subValue);
				}
			}
			catch(Exception e)
			{
				strErrorInfo = "写入注册表失败:"+REG_CALTETIX+e.ToString();
				rt=false;
			}
			if(rKeySub!=null)
			{
				rKeySub.Close();
			}
			return rt;

		}

		/// <summary>
		/// A missing key returns true with an empty value, while a missing value makes GetValue
		/// return null, so ToString throws and the method returns false.
		/// </summary>
		public static bool GetRegisterValue(string subKey,out string subValue)
		{
			bool rt = true;
			RegistryKey rKeySub=null;
			subValue=String.Empty;
			try
			{
				rKeySub=RegKey.OpenSubKey(REG_CALTETIX);
				if(rKeySub!=null)
				{
					subValue=rKeySub.GetValue(subKey).ToString();
				}
			}
			catch(Exception e)
			{
				strErrorInfo="读取注册表失败:"+REG_CALTETIX+e.ToString();
				rt=false;
			}
			if(rKeySub!=null)
			{
				rKeySub.Close();
			}
			return rt;
		}

		/// <summary>
		/// Returns false when the branch cannot be read or written; the error shows through
		/// GetErrorInfo, and subValue then holds the default.
		/// </summary>
		public static bool GetRegisterValue(string subKey,string defaultSubValue,out string subValue)
		{
			bool rt = true;
			RegistryKey rKeySub=null;
			string rv=defaultSubValue;
			try
			{
				rKeySub=RegKey.OpenSubKey(REG_CALTETIX,true);
				if(rKeySub==null)
				{
					rKeySub = RegKey.CreateSubKey(REG_CALTETIX);
					rKeySub.SetValue(subKey,defaultSubValue);
					rv = defaultSubValue;
				}
				else
				{
					// When the stored value equals the default, including when the value is
					// absent, the default is written back so that it is stored in the registry.
					rv = rKeySub.GetValue(subKey,defaultSubValue).ToString();
					if(rv==defaultSubValue)
					{
						rKeySub.SetValue(subKey,defaultSubValue);
					}
				}

			}
			catch(Exception e)
			{
				strErrorInfo="读取注册表失败:"+REG_CALTETIX+e.ToString();
				rt=false;
			}
			subValue = rv;
			if(rKeySub!=null)
			{
				rKeySub.Close();
			}
		return rt;
		}


	}
}
