// Stand-in for Microsoft Outlook under Mono on Linux; not part of OPH.
// Built with mcs to OUTLOOK.EXE, with the product version that the Makefile gives it (OUTLOOK_VERSION).
//   OUTLOOK.EXE /register     writes the registry keys of an installed Outlook: Outlook.Application\CurVer,
//                             its CLSID and LocalServer32 (this file's path), and the keys a Windows PC with
//                             a mail client has: SOFTWARE\Clients\Mail, mailto\shell\open\command (naming
//                             another client where they are new) and the HKCU MAPI Profiles key.
//   OUTLOOK.EXE /unregister   removes the Outlook.Application keys.
//   OUTLOOK.EXE               runs until killed, as an open mail client; started with out/OUTLOOK, a copy of
//                             the Mono runtime, its process is named OUTLOOK as Outlook's is on Windows.
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

class Outlook
{
	const string Clsid = "{0006F03A-0000-0000-C000-000000000046}";

	static void Main(string[] args)
	{
		string progid = "Outlook.Application." + Assembly.GetExecutingAssembly().GetName().Version.Major;
		string serverkey = @"SOFTWARE\Classes\CLSID\" + Clsid;
		string command = args.Length > 0 ? args[0] : string.Empty;

		if (command == "/register")
		{
			SetDefault(Registry.ClassesRoot, @"Outlook.Application\CurVer", progid, true);
			SetDefault(Registry.ClassesRoot, progid + @"\CLSID", Clsid, true);
			SetDefault(Registry.LocalMachine, serverkey + @"\LocalServer32", Assembly.GetExecutingAssembly().Location, true);
			SetDefault(Registry.LocalMachine, @"SOFTWARE\Clients\Mail", "Outlook Express", false);
			SetDefault(Registry.ClassesRoot, @"mailto\shell\open\command", "\"C:\\Program Files\\Outlook Express\\msimn.exe\" /mailurl:%1", false);
			Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles").Close();
		}
		else if (command == "/unregister")
		{
			Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
			Registry.ClassesRoot.DeleteSubKeyTree(progid, false);
			Registry.LocalMachine.DeleteSubKeyTree(serverkey, false);
		}
		else
		{
			Thread.Sleep(Timeout.Infinite);
		}
	}

	// Writes the default value of the key, making the key where it is missing; overwrite false
	// keeps a value that is already there.
	static void SetDefault(RegistryKey root, string path, string value, bool overwrite)
	{
		using (RegistryKey key = root.CreateSubKey(path))
		{
			if (overwrite || key.GetValue("") == null)
				key.SetValue("", value);
		}
	}
}
