/*
 * Wraps native MAPI administration routines exported by MapiAdmin.dll and drives them in a fixed
 * order to build an Exchange profile. CreateProfile impersonates the current identity, initializes
 * MAPI, optionally stores credentials for several target names, sets login prompt defaults,
 * creates the profile and may mark it as default. Cleanup uninitializes MAPI, removes session
 * credentials and undoes the impersonation, whether or not creation succeeded. Imports declared
 * with PreserveSig = false turn a failing HRESULT into a .NET exception, and CreateProfile
 * converts those into a false result plus an error message.
 */
using System;
using System.Security.Principal;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Collections;
using System.Text.RegularExpressions;

namespace WELVILIA.Helper
{
    /// <summary>
    /// Summary description for Mapi.
    /// </summary>
    internal sealed class Mapi
    {
        [DllImport("MapiAdmin.dll")]
        private static extern bool IsMapiInitialized();

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void InitializeMapi();

        [DllImport("MapiAdmin.dll")]
        private static extern void UninitializeMapi();

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void DeleteMapiProfile([MarshalAs(UnmanagedType.LPTStr)] string profileName);

        /// <summary>
        /// Public and used by Environment.IsProfileExists; it returns the native result directly
        /// with no MAPI initialization here.
        /// </summary>
        [DllImport("MapiAdmin.dll")]
        public static extern bool MapiProfileExists([MarshalAs(UnmanagedType.LPTStr)] string profileName);

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void CreateMapiProfile([MarshalAs(UnmanagedType.LPTStr)] string profileName, [MarshalAs(UnmanagedType.LPTStr)] string homeServer, [MarshalAs(UnmanagedType.LPTStr)] string mailboxName, [MarshalAs(UnmanagedType.LPTStr)] string userName, bool enableRpcOverHttp, [MarshalAs(UnmanagedType.LPTStr)] string rpcHttpProxyServerName, [MarshalAs(UnmanagedType.LPTStr)] string rpcHttpProxyPrincipalName, bool enableCachedExchangeMode, bool replaceExisting);

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void SaveDomainCredential([MarshalAs(UnmanagedType.LPTStr)] string targetName, [MarshalAs(UnmanagedType.LPTStr)] string userName, [MarshalAs(UnmanagedType.LPTStr)] string password, bool sessionOnly);

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void DeleteSavedCredential([MarshalAs(UnmanagedType.LPTStr)] string targetName);

        [DllImport("MapiAdmin.dll", PreserveSig = false)]
        private static extern void SetLoginPromptDefaults([MarshalAs(UnmanagedType.LPTStr)] string userName, [MarshalAs(UnmanagedType.LPTStr)] string domainName);

        private Mapi()
        {
        }

        public static bool CreateProfile(string profilename,
                                         string casserver, string homeserver,
                                         string rpchttpproxyservername, string RpcHttpsCertSubjName,
                                         string mailbox,
                                         string username,
                                         string password,
                                         bool supportsavecredential,
                                         bool enablecachemode,
                                         bool rememberpassword,
                                         bool enablerpchttp,
                                         ref string error)
        {
            // Impersonation is undone in the finally block, so it is held for the whole sequence,
            // including the cleanup.
            WindowsImpersonationContext wic = WindowsIdentity.GetCurrent().Impersonate();

            // The regex replaces everything up to and including the first dot with "*.", so
            // "mbx.example.com" becomes "*.example.com". A name without a dot is left unchanged.
            string wildcarddomain = System.Text.RegularExpressions.Regex.Replace(homeserver, "^.*?\\.", "*.");

            // These entries may repeat, for example when the proxy and the access server are the
            // same host; the save and delete helpers skip duplicates.
            string[] domains = new string[] { wildcarddomain, rpchttpproxyservername, casserver, homeserver, RpcHttpsCertSubjName };

            try
            {
                Logging.WriteLine("Initializing MAPI ...");
                Mapi.InitializeMapi();

                Logging.WriteLine(String.Format("Creating profile '{0}' ...", profilename));

                // Credential and prompt-default failures are only logged, so profile creation
                // still goes ahead without them.
                try
                {
                    if (supportsavecredential)
                    {
                        // Credentials are kept for the session only when the user chose not to
                        // remember the password; the finally block removes them in that case as
                        // well.
                        Mapi.SaveDomainsCredential(domains, username, password, !rememberpassword);

                        Logging.WriteLine(string.Format("Set Login Prompt Defaults: {0} ...", username));
                        Mapi.SetLoginPromptDefaults(username, "");
                    }
                    else
                    {
                        Logging.WriteLine(string.Format("Set Login Prompt Defaults on Windows 2000 and Outlook 2000/2002: {0}/{1} ...", MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.UserSamAccountName], MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.DomainNetbiosName]));
                        // Without saved credentials, the prompt is prefilled from the account and
                        // NetBIOS domain held by SettingsManager.
                        Mapi.SetLoginPromptDefaults(MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.UserSamAccountName], MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.DomainNetbiosName]);
                    }
                }
                catch (Exception exThis)
                {
                    Logging.WriteException(exThis);
                }

                // The certificate subject name is passed to MAPI with the "msstd:" prefix.
                string SpecificSubjectNameString = String.Format("msstd:{0}", RpcHttpsCertSubjName);

                Logging.WriteLine("Create Profile:");
                Logging.WriteLine(String.Format("Profile Name: {0}", profilename));
                Logging.WriteLine(String.Format("Home Server: {0}", homeserver));
                Logging.WriteLine(String.Format("Mailbox Name: {0}", mailbox));
                Logging.WriteLine(String.Format("User Name: {0}", username));
                Logging.WriteLine(String.Format("Enable RPC/HTTP: {0}", enablerpchttp));
                Logging.WriteLine(String.Format("RPC/HTTP Proxy Server Name: {0}", rpchttpproxyservername));
                Logging.WriteLine(String.Format("RPC/HTTPS Certificate Subject Name: {0}", SpecificSubjectNameString));
                Logging.WriteLine(String.Format("Enable Cache Mode: {0}", enablecachemode));

                // The final true asks the native routine to replace an existing profile with the
                // same name.
                Mapi.CreateMapiProfile(profilename, homeserver, mailbox, username, enablerpchttp, rpchttpproxyservername, SpecificSubjectNameString, enablecachemode, true);

                // Runs only when the page logic's flag is set; the registry write happens after
                // the profile exists.
                if (Pages.BusinessLogic.SetDefaultProfile)
                {
                    Mapi.SetDefaultProfile(profilename);
                }
                return true;
            }
            catch (Exception ex)
            {
                Logging.WriteException(ex);
                // Errors reach the caller through the result and the error string. This method
                // never throws for failures inside the try.
                error = ex.Message;
            }
            finally
            {
                try
                {
                    // Uninitialize runs on every path. Its failure and a credential-deletion
                    // failure are logged so the impersonation undo below still happens.
                    Mapi.UninitializeMapi();

                    if (supportsavecredential && !rememberpassword)
                    {
                        Mapi.DeleteSavedCredentials(domains);
                    }
                }
                catch (Exception exThis)
                {
                    Logging.WriteException(exThis);
                }

                wic.Undo();
            }
            // Reached only after the catch block ran, since the success path returns true inside
            // the try.
            return false;
        }

        private static void SaveDomainsCredential(string[] domains, string username, string password, bool sessiononly)
        {
            if (domains != null && domains.Length > 0)
            {
                // Tracks targets already handled so each distinct name is saved once, in
                // first-seen order.
                ArrayList saveddomains = new ArrayList(domains.Length);

                foreach (string domain in domains)
                {
                    if (!saveddomains.Contains(domain))
                    {
                        saveddomains.Add(domain);
                        Logging.WriteLine(String.Format("Saving credential for target: {0} ...", domain));
                        Mapi.SaveDomainCredential(domain, username, password, sessiononly);
                    }
                }
            }
        }

        private static void DeleteSavedCredentials(string[] domains)
        {
            if (domains != null && domains.Length > 0)
            {
                // Same de-duplication as the save helper, so each distinct target is deleted once.
                ArrayList saveddomains = new ArrayList(domains.Length);

                foreach (string domain in domains)
                {
                    if (!saveddomains.Contains(domain))
                    {
                        saveddomains.Add(domain);
                        Logging.WriteLine(String.Format("Deleting saved credential for target: {0} ...", domain));
                        Mapi.DeleteSavedCredential(domain);
                    }
                }
            }
        }

        private static void SetDefaultProfile(string profileName)
        {
            // Writes DefaultProfile under the current user's MAPI profiles key; if the key is
            // absent, nothing is written and no error is raised.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles", true))
            {
                if (key != null)
                {
                    key.SetValue("DefaultProfile", profileName);
                }
            }
        }
    }
}
