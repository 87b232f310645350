/*
 * Resolves the SQL Server instance that a local installation points at by reading HKLM registry
 * values. It returns the instance as a "\name" suffix, optionally with ",port", or an empty string
 * for the default instance or any failure. The public getters build a registry path and hand it to
 * paired helpers: a plain OpenSubKey read, and a SpecialRegistry read used on 64-bit systems,
 * including for the WOW6432Node path. Each helper normalises the raw value the same way. The port
 * lookup maps the instance through the SQL Server Instance Names key, then reads TcpPort, falling
 * back to TcpDynamicPorts. Two results are cached in static fields guarded by one-shot flags.
 */
using Microsoft.Win32;
using System;
namespace Kingdee.DRAVEZA.Mobile.Helper
{
    /// <summary>
    /// 获取SQL实例名
    /// </summary>
    public class SqlInstanceDAL
    {
        //静态变量实现一个仅加载一次的属性
        static string sqlInstance = string.Empty;
        /// <summary>
        /// Cached result of GetUESQLInstanceAndPort; it stays empty until that method has run once
        /// without reaching its outer catch.
        /// </summary>
        static string ueSqlInstance = string.Empty;
        /// <summary>
        /// Raised at the start of the first GetUESQLInstanceAndPort call, before any registry read,
        /// so every later call returns ueSqlInstance as it stands, even when empty; only that
        /// method's outer catch lowers it again.
        /// </summary>
        static bool m_IsUEInitia = false;
        /// <summary>
        /// The same one-shot flag, serving GetSQLDefultInstance and sqlInstance.
        /// </summary>
        static bool m_IsInitia = false;
        /// <summary>
        /// 通过注册表获取UE服务器的SQL实例名(带端口号)
        /// \instance, port
        /// </summary>
        /// <returns></returns>
        public static string GetUESQLInstanceAndPort()
        {
            try
            {
                // The flag is raised before the lookup rather than after it, so a lookup that
                // finds nothing still counts as done and is not repeated.
                if (!m_IsUEInitia)
                {
                    m_IsUEInitia = true;
                }
                else
                {
                    return ueSqlInstance;
                }

                const string UEREG_SQLINSTANCE = @"SOFTWARE\{0}KINGDEE\KDPRODUCT\KEE";
                string strInstance = string.Empty;
                // With an empty placeholder the path is SOFTWARE\KINGDEE\KDPRODUCT\KEE; the
                // WOW6432Node form is built only for the fallback below.
                string regKey = string.Format(UEREG_SQLINSTANCE, "");
                // On a 64-bit OS the WOW6432Node path is tried only when the plain path reports
                // false. A plain read that finds the default instance returns true with an empty
                // name, so the search stops there.
                if (Environment.Is64BitOperatingSystem)
                {
                    //先取32位的值
                    if (GetUESQLInstanceCommon(regKey, out strInstance) == false)
                    {
                        regKey = string.Format(UEREG_SQLINSTANCE, @"WOW6432Node\");
                        GetUE64MSSQLInstanceCommon(regKey, out strInstance);
                    }
                }
                else
                {
                    GetUESQLInstanceCommon(regKey, out strInstance);
                }

                string strInstancePort;
                // An empty name means either the default instance or nothing found; in both cases
                // no port is looked up and the result is "".
                if (strInstance.Length > 0)
                {
                    // For example, "\KDSQL" with TcpPort 1433 under the instance's IPALL key gives
                    // "\KDSQL,1433"; if no port value is found, the name is kept without a comma.
                    strInstancePort = GetUESqlInstancePort(strInstance);
                    if (!string.IsNullOrEmpty(strInstancePort))
                    {
                        strInstance = strInstance + "," + strInstancePort;
                    }
                }
                else
                {
                    strInstance = "";
                }
                // Stored so that later calls return it straight from the cache.
                ueSqlInstance = strInstance;
                return ueSqlInstance;
            }
            catch
            {
                // Lowering the flag lets the next call run the lookup again instead of returning
                // the cache.
                m_IsUEInitia = false;
                return "";
            }
        }
        /// <summary>
        /// 通过注册表获取UE服务器的SQL实例名(没有端口号)
        /// \instance
        /// </summary>
        /// <returns></returns>
        public static string GetUESQLInstance()
        {
            try
            {
                // Same registry search as GetUESQLInstanceAndPort, but uncached and without the
                // port, so each call reads the registry again.
                const string UEREG_SQLINSTANCE = @"SOFTWARE\{0}KINGDEE\KDPRODUCT\KEE";

                string strInstance = string.Empty;
                string regKey = string.Format(UEREG_SQLINSTANCE, "");
                if (Environment.Is64BitOperatingSystem)
                {
                    if (GetUESQLInstanceCommon(regKey, out strInstance) == false)
                    {
                        regKey = string.Format(UEREG_SQLINSTANCE, @"WOW6432Node\");
                        GetUE64MSSQLInstanceCommon(regKey, out strInstance);
                    }
                }
                else
                {
                    GetUESQLInstanceCommon(regKey, out strInstance);
                }
                // Empty here means the default instance or no value at all; callers cannot tell
                // the two apart.
                if (String.IsNullOrEmpty(strInstance))
                {
                    return "";
                }
                return strInstance;
            }
            catch
            {

                return "";
            }
        }
        /// <summary>
        /// UE服务器获取SQL实例名(子程序)
        /// </summary>
        /// <param name="regPath"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        static bool GetUESQLInstanceCommon(string regPath, out string instance)
        {
            instance = string.Empty;
            try
            {
                // A missing key or value returns false, which lets the caller try the WOW6432Node
                // path; OpenSubKey reads the registry view that matches the running process's
                // bitness.
                RegistryKey regV = Registry.LocalMachine.OpenSubKey(regPath);
                if (regV == null)
                {
                    instance = "";
                    return false;
                }
                object oInstance = regV.GetValue("SQLInstance");
                if (oInstance == null)
                {
                    instance = "";
                    return false;
                }
                // A value that is not a string makes strTempInstance null, so the following
                // ToUpper throws into the catch, which returns false.
                string strTempInstance = oInstance as string;
                // Any name containing MSSQLSERVER, in any case, is treated as the default
                // instance. The result is an empty name but true, which tells the caller the
                // lookup succeeded and stops any fallback.
                if (strTempInstance.ToUpper().IndexOf("MSSQLSERVER") >= 0)
                {
                    instance = "";
                    return true;
                }
                else if (strTempInstance.Length > 0)
                {
                    // A named instance such as "KDSQL" becomes "\KDSQL", ready to append to a
                    // server name.
                    instance = "\\" + strTempInstance;
                    return true;
                }
                else
                {
                    instance = "";
                    return false;
                }
            }
            catch
            {
                instance = "";
                return false;
            }
        }
        /// <summary>
        /// 获取64位机上UE的数据库实例名(子程序)
        /// </summary>
        /// <param name="regPath"></param>
        /// <param name="instance"></param>
        static void GetUE64MSSQLInstanceCommon(string regPath, out string instance)
        {
            instance = string.Empty;
            try
            {
                // Unlike the plain helper, this one reports nothing back. If the call throws or
                // returns null, the empty catch leaves instance as string.Empty.
                string oInstance = SpecialRegistry.Get64BitRegistryKey(Registry.LocalMachine.ToString(), regPath, "SQLInstance");
                if (oInstance.ToUpper().IndexOf("MSSQLSERVER") >= 0)
                {
                    instance = "";
                }
                else if (oInstance.Length > 0)
                {
                    instance = "\\" + oInstance;
                }
                else
                {
                    instance = "";
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 从MSSQL注册表中获取数据库实例的真正值（不准的）
        /// </summary>
        /// <param name="instanceName"></param>
        /// <returns></returns>
        static string GetUESQLInstanceRealName(string instanceName)
        {
            // Reads the value named by the bare instance name under Instance Names\SQL; that data,
            // not the name itself, is what the port key path is built from.
            const string UE_SQL_INSTANCE_REG = @"SOFTWARE\{0}Microsoft\Microsoft SQL Server\Instance Names\SQL";
            string strInstanceName = string.Empty;
            if (Environment.Is64BitOperatingSystem)
            {
                // On 64-bit the plain path is read through SpecialRegistry first, and the
                // WOW6432Node path only if that gives nothing; on 32-bit a normal OpenSubKey read
                // is used. An empty result passes straight through to the caller.
                strInstanceName = GetUESQLRegValueCommon(true, string.Format(UE_SQL_INSTANCE_REG, ""), instanceName);
                if (string.IsNullOrEmpty(strInstanceName))
                {
                    strInstanceName = GetUE64MSSQLRegValueCommon(string.Format(UE_SQL_INSTANCE_REG, @"WOW6432Node\"), instanceName);
                }
            }
            else
            {
                strInstanceName = GetUESQLRegValueCommon(false, string.Format(UE_SQL_INSTANCE_REG, ""), instanceName);
            }
            return strInstanceName;
        }
        /// <summary>
        /// 获取UE服务器SQL的实例名（带端口号）
        /// </summary>
        /// <param name="instanceStr"></param>
        /// <returns></returns>
        public static string GetUESqlInstancePort(string instanceStr)
        {
            string instancePort = string.Empty;
            // Drops the leading backslash added by the instance helpers, so "\KDSQL" is looked up
            // as "KDSQL".
            instanceStr = instanceStr.Replace(@"\", "");
            instanceStr = GetUESQLInstanceRealName(instanceStr);
            // {0} takes the optional WOW6432Node\ segment and {1} the mapped instance name; IPALL
            // holds the TCP settings that apply to all IP addresses.
            const string UE_SQL_PORT_REG = @"SOFTWARE\{0}Microsoft\Microsoft SQL Server\{1}\MSSQLServer\SuperSocketNetLib\Tcp\IPALL";
            if (Environment.Is64BitOperatingSystem)
            {
                instancePort = GetUESQLRegValueCommon(true, string.Format(UE_SQL_PORT_REG, "", instanceStr), "TcpPort");
                if (string.IsNullOrEmpty(instancePort))
                {
                    instancePort = GetUE64MSSQLRegValueCommon(string.Format(UE_SQL_PORT_REG, "WOW6432Node\\", instanceStr), "TcpPort");
                }
                // A static TcpPort wins; TcpDynamicPorts is read only when neither registry view
                // held a TcpPort.
                if (string.IsNullOrEmpty(instancePort))
                {
                    instancePort = GetUESQLRegValueCommon(true, string.Format(UE_SQL_PORT_REG, "", instanceStr), "TcpDynamicPorts");
                    if (string.IsNullOrEmpty(instancePort))
                    {
                        instancePort = GetUE64MSSQLRegValueCommon(string.Format(UE_SQL_PORT_REG, "WOW6432Node\\", instanceStr), "TcpDynamicPorts");
                    }
                }
            }
            else
            {
                instancePort = GetUESQLRegValueCommon(false, string.Format(UE_SQL_PORT_REG, "", instanceStr), "TcpPort");
                if (string.IsNullOrEmpty(instancePort))
                {
                    instancePort = GetUESQLRegValueCommon(false, string.Format(UE_SQL_PORT_REG, "", instanceStr), "TcpDynamicPorts");
                }
            }
            // Each helper already returns "" rather than null, so this step only normalises the
            // result.
            if (string.IsNullOrEmpty(instancePort))
            {
                return "";
            }
            return instancePort;
        }
        /// <summary>
        /// 通用获取UE中的注册表中的值(子程序)
        /// </summary>
        /// <param name="is64Bit"></param>
        /// <param name="regPath"></param>
        /// <param name="regKey"></param>
        /// <returns></returns>
        static string GetUESQLRegValueCommon(bool is64Bit, string regPath, string regKey)
        {
            try
            {
                object oValue = null;
                // The is64Bit flag chooses SpecialRegistry over OpenSubKey. The path is passed as
                // given, so callers put any WOW6432Node segment into it themselves.
                if (is64Bit)
                {
                    oValue = SpecialRegistry.Get64BitRegistryKey(Registry.LocalMachine.ToString(), regPath, regKey);
                }
                else
                {
                    RegistryKey regV = Registry.LocalMachine.OpenSubKey(regPath);
                    if (regV == null)
                    {
                        return "";
                    }
                    oValue = regV.GetValue(regKey);
                }
                if (oValue == null)
                {
                    return "";
                }
                // Non-string values, such as DWORDs, become null here and are reported as "", the
                // same as a missing value.
                string strValue = oValue as string;
                if (string.IsNullOrEmpty(strValue))
                {
                    return "";
                }
                return strValue;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取64位机中UE的注册表中的值(子程序
        /// </summary>
        /// <param name="regPath"></param>
        /// <param name="regKey"></param>
        /// <returns></returns>
        static string GetUE64MSSQLRegValueCommon(string regPath, string regKey)
        {
            try
            {
                // The SpecialRegistry result is returned as is unless it is null or empty; that
                // case, and any exception, gives "".
                string oValue = SpecialRegistry.Get64BitRegistryKey(Registry.LocalMachine.ToString(), regPath, regKey);
                if (string.IsNullOrEmpty(oValue))
                {
                    return "";
                }
                return oValue;
            }
            catch
            {
                return "";
            }
        }
        #region 获取MSSQL数据库实例（UE用不上被弃用）

        /// <summary>
        /// 通过注册表获取SQL实例名
        /// </summary>
        /// <returns></returns>
        public static string GetSQLDefultInstance()
        {
            try
            {
                // Same one-shot caching as GetUESQLInstanceAndPort: the flag is raised before the
                // read, and only the outer catch lowers it.
                if (!m_IsInitia)
                {
                    m_IsInitia = true;
                }
                else
                {
                    return sqlInstance;
                }

                const string UEREG_SQLINSTANCE = @"SOFTWARE\{0}Microsoft\Microsoft SQL Server";
                string strInstance = string.Empty;
                string regKey;
                if (Environment.Is64BitOperatingSystem)
                {
                    //先取32位的值
                    regKey = string.Format(UEREG_SQLINSTANCE, "");
                    // A true result ends the search on the plain path, including the
                    // default-instance case with an empty name. Otherwise the WOW6432Node path is
                    // read, and its result is cached even when empty.
                    if (GetMSSQLInstanceCommon(true, regKey, out strInstance))
                    {
                        sqlInstance = strInstance;
                    }
                    else  //再取64位的值
                    {
                        regKey = string.Format(UEREG_SQLINSTANCE, @"WOW6432Node\");
                        Get64MSSQLInstanceCommon(regKey, out strInstance);
                        sqlInstance = strInstance;
                    }
                }
                else
                {
                    regKey = string.Format(UEREG_SQLINSTANCE, "");
                    GetMSSQLInstanceCommon(false, regKey, out strInstance);
                    sqlInstance = strInstance;
                }
                return sqlInstance;
            }
            catch
            {
                m_IsInitia = false;
                return "";
            }
        }
        /// <summary>
        /// 获取MSSQL的实例名（子程序）
        /// </summary>
        /// <param name="is64Bit"></param>
        /// <param name="regPath"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        static bool GetMSSQLInstanceCommon(bool is64Bit, string regPath, out string instance)
        {
            instance = string.Empty;
            try
            {
                object oValue = null;
                if (is64Bit)
                {
                    oValue = SpecialRegistry.Get64BitRegistryKey(Registry.LocalMachine.ToString(), regPath, "InstalledInstances");
                }
                else
                {
                    RegistryKey regV = Registry.LocalMachine.OpenSubKey(regPath);
                    if (regV == null)
                    {
                        instance = "";
                        return false;
                    }
                    oValue = regV.GetValue("InstalledInstances");
                }
                if (oValue == null)
                {
                    instance = "";
                    return false;
                }
                // InstalledInstances is normally a multi-string and arrives as string[]; a single
                // string value is wrapped into a one-element array so both forms are handled
                // alike.
                string[] strs = oValue as string[] ?? new string[] { oValue as string };
                // Only the first listed instance is used. An empty array makes this index throw,
                // and the catch returns false.
                string strTempInstance = strs[0];
                if (strTempInstance.ToUpper().IndexOf("MSSQLSERVER") >= 0)
                {
                    instance = "";
                    return true;
                }
                else if (strTempInstance.Length > 0)
                {
                    instance = "\\" + strTempInstance;
                    return true;
                }
                else
                {
                    instance = "";
                    return false;
                }
            }
            catch
            {
                instance = "";
                return false;
            }
        }
        /// <summary>
        /// Reads InstalledInstances through SpecialRegistry as one string and applies the same
        /// MSSQLSERVER and backslash rules as GetMSSQLInstanceCommon, but reports no success flag.
        /// Any exception leaves instance as string.Empty.
        /// </summary>
        static void Get64MSSQLInstanceCommon(string regPath, out string instance)
        {
            instance = string.Empty;
            try
            {
                string oValue = SpecialRegistry.Get64BitRegistryKey(Registry.LocalMachine.ToString(), regPath, "InstalledInstances");
                if (oValue.ToUpper().IndexOf("MSSQLSERVER") >= 0)
                {
                    instance = "";
                }
                else if (oValue.Length > 0)
                {
                    instance = "\\" + oValue;
                }
                else
                {
                    instance = "";
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
