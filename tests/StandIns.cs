using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MapiAdminTest;
using WELVILIA;
using WELVILIA.Framework;
using WELVILIA.Pages;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OPH.Tests
{
    /// <summary>
    /// The stand-ins of stubs/, which the test host loads (see OPH.Tests.csproj).
    /// </summary>
    internal static class StandIns
    {
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        public static readonly string MapiStore = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mapiadmin");

        public static string OutlookExe(string version)
        {
            return Path.Combine(Stubs, "out", version, "OUTLOOK.EXE");
        }

        /// <summary>
        /// Registers the Outlook stand-in of that version, or with null none, and empties the MAPI store.
        /// The stand-in runs in this process, which holds Mono's registry keys it has opened.
        /// </summary>
        public static void Outlook(string version)
        {
            Assembly outlook = Assembly.LoadFile(OutlookExe(version ?? "12.0"));
            outlook.EntryPoint.Invoke(null, new object[] { new[] { version == null ? "/unregister" : "/register" } });
            if (Directory.Exists(MapiStore))
                Directory.Delete(MapiStore, true);
        }

        public static Process Run(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
        }

        /// <summary>A file of the MAPI store, or null where there is none.</summary>
        public static string Store(string folder, string name)
        {
            string path = Path.Combine(MapiStore, folder, name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }

    /// <summary>
    /// The webmail stand-in on the port of the RpcHttpsServerFqdn setting, with stubs/owa/users.txt.
    /// </summary>
    public sealed class Webmail : IDisposable
    {
        private Process server;

        public Webmail()
        {
            Start();
        }

        public void Start()
        {
            server = StandIns.Run("python3", "\"" + Path.Combine(StandIns.Stubs, "owa", "server.py") + "\" 8443");
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", 8443).Close();
                    return;
                }
                catch (SocketException)
                {
                    if (tries == 100)
                        throw;
                    Thread.Sleep(200);
                }
            }
        }

        public void Stop()
        {
            server.Kill();
            server.WaitForExit();
        }

        public void Dispose()
        {
            Stop();
        }
    }

    [CollectionDefinition("webmail")]
    public class WebmailCollection : ICollectionFixture<Webmail>
    {
    }

    /// <summary>
    /// OPH started as Main starts it, its window shown: each one stands for a new run of the program,
    /// so BusinessLogic's values start again from the settings.
    /// </summary>
    internal sealed class Wizard : IDisposable
    {
        public readonly MainForm Form;
        public readonly PageContainer Container;

        public Wizard()
        {
            SettingsManager.Initialize();
            BusinessLogic.ProfileName = SettingsManager.Instance[SettingType.ProfileName];
            BusinessLogic.ProfileType = string.Empty;
            BusinessLogic.RememberPassword = false;
            BusinessLogic.EnableCachedMode = SettingsManager.Instance.GetSettingBool(SettingType.EnableCachedMode, true);
            Form = new MainForm();
            Form.Show();
            Container = Form.Controls.OfType<PageContainer>().Single();
        }

        public Page Page
        {
            get { return Container.CurrentPage; }
        }

        public void Click(string button)
        {
            Page.Buttons.Single(b => b.Name == button).PerformClick();
        }

        public T Control<T>(string name) where T : Control
        {
            return (T)Page.Controls[name];
        }

        /// <summary>The error icons of the current page, which keeps them in its field errorProvider.</summary>
        public ErrorProvider Errors
        {
            get { return (ErrorProvider)Page.GetType().GetField("errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Page); }
        }

        /// <summary>Fills in the credentials page and selects NEXT, which returns once the check is done.</summary>
        public void SignIn(string email, string password, bool remember)
        {
            Control<TextBox>("textBoxEmail").Text = email;
            Control<TextBox>("textBoxPassword").Text = password;
            Control<CheckBox>("checkBoxRememberPassword").Checked = remember;
            Click("NEXT");
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Form.Close();
        }
    }
}
