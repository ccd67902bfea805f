/*
 * Probes the local machine for what an Exchange profile setup needs: the Outlook executable and
 * major version from the registry and file version info, the Windows version and service pack,
 * running mail processes, MAPI profiles and credentials. Most Is... checks compute a local
 * condition and pass it to Testing.Answer.Ask with a question and two answer labels, returning
 * what that call gives. Several checks chain others, so the registry is read again each time a
 * version is needed. IsProfileExists first tries to register Outlook as the default mail client
 * and only logs a failure from that.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Net;
using System.Runtime.InteropServices;

using MapiAdminTest;

namespace WELVILIA.Helper
{
    /// <summary>
    /// Summary description for Environment.
    /// </summary>
    public class Environment
    {
        /// <summary>
        /// Static members only; the class is never instantiated.
        /// </summary>
        private Environment()
        {
        }

        /// <summary>
        /// Native GetVersionEx fills the OSVERSIONINFO passed by reference; it is used only to read
        /// the service pack string.
        /// </summary>
        [DllImport("kernel32.Dll")]
        private static extern short GetVersionEx(ref OSVERSIONINFO o);

        //  OSVERSIONINFO
        //      Contains OS version information (no longer supports Win95/98, so don't need
        //      to use the Ex version of this structure)
        //
        struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            /// <summary>
            /// Marshalled as a fixed 128-character inline buffer, matching the native structure
            /// layout so the size computed in GetServicePack is correct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
            public string szCSDVersion;
        }

        /// <summary>
        //  GetOutlookExecutable
        //      Reads the registry to retrieve the fully qualified path of outlook.exe.
        /// </summary>
        /// <returns></returns>
        public static string GetOutlookExecutable()
        {
            // Stays empty when any key in the chain is missing, and callers treat empty as not
            // installed.
            string outlookExecutable = string.Empty;

            // check registry entry for Outlook.Application (usually HKEY_CLASSES_ROOT\Outlook.Application\CurVer)
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer");
            if (key != null)
            {
                string appreg = key.GetValue("") as string;	// entry will be Outlook.Application.{version}
                // check the entry (usually HKEY_CLASSES_ROOT\Outlook.Application.{version}\CLSID)
                RegistryKey classkey = Registry.ClassesRoot.OpenSubKey(appreg + @"\CLSID");
                if (classkey != null)
                {
                    string ID = classkey.GetValue("") as string; //retrieve the GUID for the application class
                    // retrieve the server executable information (usually HKEY_LOCAL_MACHINE\SOFTWARE\Classes\CLSID\{GUID}\LocalServer32) 
                    // consider it corrupted if this value does not exist - we will not check for outlook.exe existance as we can't avoid COM errors if it's missing
                    RegistryKey serverkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\CLSID\" + ID + @"\LocalServer32");
                    if (serverkey != null)
                    {
                        outlookExecutable = serverkey.GetValue("") as string;		// value is a reference to the outlook.exe location
                        Logging.WriteLine("Outlook executable: " + outlookExecutable);
                        serverkey.Close();
                    }
                    else
                    {
                        Logging.WriteRegistryKeyNotFound("HKEY_LOCAL_MACHINE", @"SOFTWARE\Classes\CLSID\" + ID + @"\LocalServer32");
                    }

                    classkey.Close();
                }
                else
                {
                    Logging.WriteRegistryKeyNotFound("HKEY_CLASSES_ROOT", appreg + @"\CLSID");
                }

                // Each key is closed in reverse order of opening, on both the found and the
                // not-found paths.
                key.Close();
            }
            else
            {
                Logging.WriteRegistryKeyNotFound("HKEY_CLASSES_ROOT", @"Outlook.Application\CurVer");
            }

            return outlookExecutable;
        }

        /// <summary>
        //  GetOutlookVersion
        //      Determines Outlook Executable Version based on the binary version release info 
        //      which is buried in the executable
        /// </summary>
        /// <returns>
        //		0	- Outlook not installed or executable not available
        //		9	- Outlook 2000
        //		10	- Outlook 2002 (XP)
        //		11	- Outlook 2003
        /// </returns>
        public static int GetOutlookVersion()
        {
            FileVersionInfo fileversion;
            string executable = GetOutlookExecutable();

            // An empty path from GetOutlookExecutable fails File.Exists, so a missing registry
            // chain yields 0.
            if (File.Exists(executable) == true)
            {
                fileversion = FileVersionInfo.GetVersionInfo(executable);

                // Only the major part of the product version is returned, for example 11 for a
                // file whose product version starts with 11.
                return fileversion.ProductMajorPart;
            }
            else
            {
                Logging.WriteLine(string.Format("Outlook executable ({0}) not found.", executable));
                return 0;
            }
        }

        public static Version GetWindowsVersion()
        {
            return System.Environment.OSVersion.Version;
        }

        public static string GetServicePack()
        {
            OSVERSIONINFO osVersionInfo = new OSVERSIONINFO();
            // The native call requires the structure size to be set before the call.
            osVersionInfo.dwOSVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OSVERSIONINFO));
            GetVersionEx(ref osVersionInfo);
            return osVersionInfo.szCSDVersion;
        }

        public static string GetWindowsVersionName()
        {
            // The outer Trim removes the trailing space left when the service pack part is empty.
            return (OSInfo.GetOSName() + OSInfo.GetOSProductType() + " " + OSInfo.GetOSServicePack().Trim()).Trim();
        }

        public static string GetOutlookVersionName()
        {
            string strReturn = "Outlook ";

            // Any version not listed, including 0 when Outlook is not found, leaves the result as
            // "Outlook " with a trailing space.
            switch (Environment.GetOutlookVersion())
            {
                case 12:
                    strReturn += "2007";
                    break;
                case 11:
                    strReturn += "2003";
                    break;
                case 10:
                    strReturn += "2002";
                    break;
                case 9:
                    strReturn += "2000";
                    break;
                case 8:
                    strReturn += "97/98";
                    break;
                default:
                    break;
            }

            Logging.WriteLine("Outlook Version: " + strReturn);

            return strReturn;
        }

        public static bool IsAbleCreateRPCHTTPS()
        {
            // Short-circuit evaluation means the Outlook check, and its question, only runs when
            // the Windows check returns true.
            return IsWindowsVersionXPGreater() && IsOutlookVersionGreaterThan2003();
        }

        public static bool IsMailClientsClosed()
        {
            return Testing.Answer.Ask("Mail Clients Closed?", "Yes", "No", 
                Processes.GetProcessByName("OUTLOOK").Count == 0, false);
        }

        public static bool IsDirectRPCEnabled()
        {
            return Testing.Answer.Ask("Direct RPC-enabled?", "Yes", "No", 
                IsWindowsVersionXPGreater() || IsOutlookVersionGreaterThan2007(), false);
        }

        public static bool IsEXCHcapableOLKinstalled()
        {
            return Environment.IsOutlookInstalled();
        }

        public static bool IsOutlookInstalled()
        {
            // True when GetOutlookVersion finds an executable with a non-zero major version.
            return Testing.Answer.Ask("Outlook installed?", "Yes", "No", Environment.GetOutlookVersion() > 0);
        }

        public static bool IsOutlookVersionGreaterThan2003()
        {
            if (!Environment.IsOutlookInstalled())
                return false;

            // The threshold is major version 11 or above, and it is asked only after the installed
            // check passes.
            return Testing.Answer.Ask("Outlook version?", ">= 2003", "< 2003", GetOutlookVersion() >= 11);
        }

        public static bool IsOutlookVersionGreaterThan2007()
        {
			// Chains through the 2003 check, which in turn chains through the installed check, so
			// up to three questions are asked in sequence and the registry is read at each step.
			if (!Environment.IsOutlookVersionGreaterThan2003())
                return false;

            return Testing.Answer.Ask("Outlook version?", ">= 2007", "< 2007", GetOutlookVersion() >= 12);
        }

        public static bool IsOutlookHotfixInstalled()
        {
            // Only the presence of the registry key named by the resource string is tested; its
            // values are not read.
            return Testing.Answer.Ask("Outlook hotfix installed?", "Yes", "No", Registry.LocalMachine.OpenSubKey(Resource.GetString("IDS_OUTLOOKHOTFIXREG")) != null);
        }

        private static void SetOutlookDefaultMailClient()
        {
            string regclasspath = @"mailto\shell\open\command";
            string regmailclientpath = @"SOFTWARE\Clients\Mail";
            string outlookname = @"Microsoft Outlook";
            // Windows puts the address where the command holds %1.
            string regvalueentry = "\"{0}\" -c IPM.Note /m \"%1\"";
            string sexeoutlook = Environment.GetOutlookExecutable();

            bool checkdefaultclient = false;
            RegistryKey keymailclient;
            string sdefaultclientname;
            RegistryKey keymailto;

            keymailclient = Registry.LocalMachine.OpenSubKey(regmailclientpath);
            if (keymailclient != null)
            {
                sdefaultclientname = keymailclient.GetValue("") as string;
                Logging.WriteLine("Mail client name: " + sdefaultclientname);
                // The mailto command is compared only when the registered mail client name matches
                // exactly; otherwise checkdefaultclient stays false and the write path below runs.
                if (outlookname.CompareTo(sdefaultclientname) == 0)
                {
                    keymailto = Registry.ClassesRoot.OpenSubKey(regclasspath);
                    if (keymailto != null)
                    {
                        string existvalue = keymailto.GetValue("") as string;

                        Logging.WriteLine("Default mail client: " + existvalue);

                        if (existvalue != null && existvalue != string.Empty)
                        {
                            existvalue = existvalue.TrimStart();
                            // Extracts the executable from the command line. For
                            // "\"C:\Office\OUTLOOK.EXE\" -c IPM.Note", startIndex is 1, the first
                            // space after it ends the slice at "C:\Office\OUTLOOK.EXE\"", and Trim
                            // removes the closing quote.
                            int startIndex = existvalue.StartsWith("\"") ? 1 : 0;
                            int endIndex = existvalue.IndexOf(" ", startIndex);
                            if (endIndex == -1)
                                endIndex = existvalue.Length;
                            existvalue = existvalue.Substring(startIndex, endIndex - startIndex);
                            existvalue = existvalue.Trim('\"');

                            // An exact string comparison with the path found by
                            // GetOutlookExecutable.
                            checkdefaultclient = sexeoutlook == existvalue;

                        }

                        keymailto.Close();
                    }
                    else
                    {
                        Logging.WriteRegistryKeyNotFound("HKEY_CLASSES_ROOT", regclasspath);
                    }
                }

                keymailclient.Close();
            }
            else
            {
                Logging.WriteRegistryKeyNotFound("HKEY_LOCAL_MACHINE", regmailclientpath);
            }

            if (!checkdefaultclient)
            {
                // The keys are reopened with write access, which can fail or throw without
                // administrative rights; IsProfileExists catches and logs that.
                keymailclient = Registry.LocalMachine.OpenSubKey(regmailclientpath, true);
                if (keymailclient == null)
                {
                    Logging.WriteRegistryKeyNotFound("HKEY_LOCAL_MACHINE", regmailclientpath);
                }

                keymailto = Registry.ClassesRoot.OpenSubKey(regclasspath, true);
                if (keymailto == null)
                {
                    Logging.WriteRegistryKeyNotFound("HKEY_CLASSES_ROOT", regclasspath);
                }

                // Both values are written only when both keys opened, so the mail client name and
                // the mailto command change together or not at all.
                if (keymailclient != null && keymailto != null)
                {
                    keymailto.SetValue("", String.Format(regvalueentry, sexeoutlook));
                    keymailclient.SetValue("", outlookname);
                }

                if (keymailclient != null)
                    keymailclient.Close();

                if (keymailto != null)
                    keymailto.Close();
            }
        }

        public static bool IsProfileExists(string profilename)
        {

            try
            {
                // Making Outlook the default client is a best-effort step; any exception is logged
                // and the profile check still runs.
                Environment.SetOutlookDefaultMailClient();
            }
            catch (Exception e)
            {
                Logging.WriteException(e);
            }

            return Testing.Answer.Ask("Profile exists?", "Yes", "No", Mapi.MapiProfileExists(profilename), false);
        }

        public static bool IsCredentialValid(string server, NetworkCredential credential, TimeSpan timeout)
        {
            return Testing.Answer.Ask("Credentials check succeed?", "Yes", "No", OwaAuth.IsCredentialValid(server, credential, timeout));
        }

        public static bool IsWindowsVersionXPGreater()
        {
            // The comparison uses Version ordering: 5.1.2600 is at least 5.1 and gives true, while
            // 5.0.2195 gives false.
            return Testing.Answer.Ask("Windows XP or above?", "Yes", "No", Environment.GetWindowsVersion() >= new Version(5, 1));
        }

        public static bool IsSupportSaveCredential()
        {
            // Excludes any Windows name that starts with "WINDOWS XP HOME" after uppercasing, even
            // when the version check passes.
            return IsWindowsVersionXPGreater() && !Environment.GetWindowsVersionName().ToUpper().StartsWith("WINDOWS XP HOME");
        }
    }
}
