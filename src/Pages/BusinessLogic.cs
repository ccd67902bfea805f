/*
 * Holds the wizard's shared settings as static fields and decides which page the PageContainer
 * shows next. The static constructor seeds the settings from MapiAdminTest.SettingsManager, and
 * the pages then read and write them through the properties, most of which log each change.
 * FromCheckAuthentication hands the work to CreateProfileThread on a separate thread. That thread
 * writes its outcome to Error and then signals ThreadEvent, so a waiter must read Error only after
 * the event fires. Because the event is auto-reset, each Set releases a single waiter.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using WELVILIA.Framework;
using MapiAdminTest;

namespace WELVILIA.Pages
{
	public class BusinessLogic
	{
		public enum UpgradeAction 
		{
			None,
			Upgrade,
			Hotfix
		}

		#region "Static Members"

		static private bool enablecachedmode;
		static private string password;
		static private string profilename;
		static private string profiletype;
		static private bool rememberpassword;
		static private bool setDefaultProfile;
		static private string username;
		static private string error;
		static private UpgradeAction action;
		/// <summary>
		/// Created unsignalled in the static constructor, and set once at the end of every
		/// CreateProfileThread run.
		/// </summary>
		static private AutoResetEvent threadevent;

		//ez createprofile miatt kell
		static private PageContainer myContainer;

		// Prevent instantiation of static classes.
		private BusinessLogic()
		{
		}

		public static  bool CacheModeAvailable
		{
			get { return WELVILIA.Helper.Environment.IsOutlookVersionGreaterThan2003(); }
		}

		public static  bool EnableCachedMode
		{
			// The stored choice is ANDed with availability, so a stored true still reads false
			// when the version check fails.
			get { return enablecachedmode && CacheModeAvailable; }
			set 
			{ 
				enablecachedmode = value;
				Helper.Logging.WriteLine("Enable-cached-mode set to: " + value.ToString());
			}
		}
		public static  string Password
		{
			get { return password; }
			set { password = value; }
		}
		public static  string ProfileName
		{
			get { return profilename; }
			set 
			{
				profilename = value;
				Helper.Logging.WriteLine("Profile name set to: " + value);
			}
		}
		public static  string ProfileType
		{
			get { return profiletype; }
			set 
			{
				profiletype = value; 
				Helper.Logging.WriteLine("Profile type set to: " + value); 
			}
		}
		public static  bool RememberPassword
		{
			get { return rememberpassword; }
			set 
			{
				rememberpassword = value;

				Helper.Logging.WriteLine("Remember-password set to: " + value.ToString());
			}
		}
		public static  bool SetDefaultProfile
		{
			get { return setDefaultProfile; }
			set
			{
				setDefaultProfile = value;
				Helper.Logging.WriteLine("SetDefaultProfile set to: " + setDefaultProfile);
			}
		}
		public static  string UserName
		{
			get { return username; }
			set { username = value; }
		}
		public static  string Error
		{
			get { return error; }
			set
			{
				error = value;
                // Only non-empty values are logged, so the reset to string.Empty at the start of
                // each profile run leaves no log line.
                if (error != string.Empty) Helper.Logging.WriteLine("Error: " + error); 
			}
		}
		public static  AutoResetEvent ThreadEvent
		{
			get { return threadevent; }
		}
		public static  UpgradeAction Action
		{
			get { return action; }
			set
			{
				action = value;
				Helper.Logging.WriteLine("Upgrade-action set to: " + value.ToString()); 
			}
		}

		/// <summary>
		/// The defaults are written straight to the fields, so they are not logged. The four
		/// settings below go through the property setters afterwards, so their values are logged.
		/// </summary>
		static BusinessLogic()
		{
			enablecachedmode = true;
			password = string.Empty;
			profilename = string.Empty;
			profiletype = string.Empty;
			rememberpassword = false;
			username = string.Empty;
			error = string.Empty;
			action = UpgradeAction.None;
			threadevent = new AutoResetEvent(false);

			// The settings flag defaults to true when absent, but it only counts if the version
			// check also passes.
			EnableCachedMode = Helper.Environment.IsOutlookVersionGreaterThan2003() 
							&& MapiAdminTest.SettingsManager.Instance.GetSettingBool(MapiAdminTest.SettingType.EnableCachedMode, true);
			ProfileName = MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.ProfileName];
            UserName = MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.UserPrincipalName];
			SetDefaultProfile = MapiAdminTest.SettingsManager.Instance.GetSettingBool(MapiAdminTest.SettingType.SetProfileDefault, true);
		}


		/// <summary>
		/// Pages are chosen in this order: open mail clients lead to CloseMailClientPage, whose OK
		/// button calls this method again. If RPC/HTTPS is not possible, UpgradeDirectRPCPage is
		/// shown. If the version check fails, UpgradeOL2003Page is shown. Otherwise the flow moves
		/// on to the profile-existence check.
		/// </summary>
		public static  void FromCheckIfOutlookClosed(PageContainer container)
		{
			if (Helper.Environment.IsMailClientsClosed())
			{
                if (Helper.Environment.IsAbleCreateRPCHTTPS())
				{
					// Must be set before profile creation, which turns this string into its
					// RPC/HTTPS flag.
					ProfileType = "RPC/HTTPS";
					if (Helper.Environment.IsOutlookVersionGreaterThan2007())
					{
						FromCheckProfileExist(container);	//no show password page
					}
					else
					{
						container.ShowPage(typeof(UpgradeOL2003Page));
					}
				}
				else
				{
					container.ShowPage(typeof(UpgradeDirectRPCPage));
				}
			}
			else
			{
				container.ShowPage(typeof(CloseMailClientPage));
			}
		}

		public static  void FromCheckProfileExist(PageContainer container)
		{
			// Uses the ProfileName loaded from settings or set later, to choose between
			// overwriting a profile and entering new credentials.
			if (Helper.Environment.IsProfileExists(ProfileName)) // Existing profile found
			{
				container.ShowPage(typeof(OverwriteProfilePage));
			}
			else
			{
				container.ShowPage(typeof(EnterCredentialsPage));
			}
		}

		public static  void FromCheckAuthentication(PageContainer container)
		{
            // Kept in a single static field, so overlapping runs would share it.
            myContainer = container;

			Thread thread = new Thread(new ThreadStart(CreateProfileThread));
			thread.ApartmentState = ApartmentState.STA; //the AutoCreateProfile function not launches without this statement.

			thread.Start();
		}
		/// <summary>
		/// Credentials are first tested against the RPC/HTTPS server with a one-minute timeout, and
		/// the profile is created only if they pass. Every path, including an exception, ends with
		/// Error set and ThreadEvent signalled.
		/// </summary>
		private static void CreateProfileThread ()
		{
			string errormessage = string.Empty;

            // Clears any previous run's message so the waiter never reads a stale result.
            Error = string.Empty;

			try
			{
				//start the creation process:
				//test credentials
				if (Helper.Environment.IsCredentialValid(MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.RpcHttpsServerFqdn],
                    new System.Net.NetworkCredential(UserName, Password),
						TimeSpan.FromMinutes(1.0))) 
				{
					// For example, an internal domain setting of "Corp.Local" becomes
					// "*.corp.local" once the ToLower call below is applied.
					string domainonly = "*." + MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.InternalDomainFqdn];
					if (Helper.Mapi.CreateProfile(
						ProfileName,
						domainonly.ToLower(),
						MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.MailboxServerFqdn].ToLower(),
						MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.RpcHttpsServerFqdn].ToLower(),
                        MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.RpcHttpsCertSubjName].ToLower(),
						UserName,
						UserName,
						Password,
						Helper.Environment.IsSupportSaveCredential(),
						EnableCachedMode,
						RememberPassword,
						(ProfileType == "RPC/HTTPS"),
						ref errormessage ))
					{
						// Succes
						Error = errormessage;
					}
					else
					{
						// Failed
						Error = errormessage;
					}
				}
				else
				{
					// Login failed
					Error = "User name and/or password are incorrect.";
				}
			}
			catch (Exception ex)
			{
				// Catching the exception here lets execution still reach ThreadEvent.Set, so the
				// waiting side is not left blocked.
				Error = ex.Message;
                Helper.Logging.WriteException(ex);
			}

			//notify UI thread
			ThreadEvent.Set();
		}

		public static  void LaunchesOWAandClose(PageContainer container)
		{
			// The https flag makes a scheme-less OWA address open over HTTPS.
			LaunchUrl(MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.OwaUrl], true);
			container.Exit(false);
		}

		public static void LaunchesHotfixPage()
		{
			LaunchUrl("http://support.microsoft.com/kb/331320");
		}

		public static void LaunchUrl(string url)
		{
			LaunchUrl(url, false);
		}

		public static void LaunchUrl(string url, bool https)
		{
			// Launch the url with an automatic prefix
			string returl = url.TrimStart(' ');

			if (!returl.ToLower().StartsWith("http://") && !returl.ToLower().StartsWith("https://"))
			{
				returl = string.Format("http{0}://{1}", https ? "s" : "", returl); 
			}

			Helper.Logging.WriteLine(returl);

			// Starting a URL string makes the shell open it in the default handler.
			Process.Start(returl);
		}
		#endregion

        delegate void DelegateShowPage(Type type);
	}
}
