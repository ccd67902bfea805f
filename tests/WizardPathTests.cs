/*
 * Walks the wizard through whole paths, one test per Outlook version given to StandIns and per
 * outcome: a running Outlook process, the 2000 and 2003 upgrade pages, a plain 2007 profile, a
 * wrong password, a stopped webmail server and an existing profile. Each test builds a Wizard,
 * clicks buttons by name and signs in, then checks the page type and the profile text from
 * StandIns.Store, which is null when no profile was written. All tests share one Webmail instance,
 * so a test that stops it starts it again before leaving.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using WELVILIA.Pages;
using Xunit;

namespace OPH.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel and receive the same Webmail
    /// fixture through the constructor.
    /// </summary>
    [Collection("webmail")]
    public class WizardPathTests
    {
        private const string User = "jdoe@example.com";
        private const string Password = "Secret-123";
        private const string ProfileName = "Hosted Exchange";

        private readonly Webmail webmail;

        public WizardPathTests(Webmail webmail)
        {
            this.webmail = webmail;
        }

        [Fact]
        public void OpenOutlookHoldsTheWizardUntilItIsClosed()
        {
            StandIns.Outlook("12.0");
            Process outlook = StandIns.Run(System.IO.Path.Combine(StandIns.Stubs, "out", "OUTLOOK"), "\"" + StandIns.OutlookExe("12.0") + "\"");
            try
            {
                // Waits up to 100 times 100 ms, about ten seconds, for the started process to show
                // up as OUTLOOK; if it never does, the page check below fails.
                for (int wait = 0; wait < 100 && Process.GetProcessesByName("OUTLOOK").Length == 0; wait++)
                    System.Threading.Thread.Sleep(100);
                using (Wizard wizard = new Wizard())
                {
                    Assert.IsType<CloseMailClientPage>(wizard.Page);
                    wizard.Click("OK");
                    Assert.IsType<CloseMailClientPage>(wizard.Page);

                    outlook.Kill();
                    // Waiting for exit makes sure the process is gone before the next OK checks
                    // for it again.
                    outlook.WaitForExit();
                    wizard.Click("OK");
                    Assert.IsType<EnterCredentialsPage>(wizard.Page);
                }
            }
            finally
            {
                // Kills the process if an assertion failed before the test did so itself.
                if (!outlook.HasExited)
                    outlook.Kill();
            }
        }

        [Fact]
        public void Outlook2000MakesAProfileWithoutRpcOverHttp()
        {
            StandIns.Outlook("9.0");
            using (Wizard wizard = new Wizard())
            {
                Assert.IsType<UpgradeDirectRPCPage>(wizard.Page);
                Assert.Equal(new[] { "WEBMAIL", "CLOSE", "NEXT" }, wizard.Page.Buttons.Select(b => b.Name));
                wizard.Click("NEXT");
                wizard.SignIn(User, Password, false);

                Assert.IsType<SuccessPage>(wizard.Page);
                string profile = StandIns.Store("profiles", ProfileName);
                // With version 9.0 the profile is written with RPC over HTTP and cached mode both
                // off, unlike the 12.0 path.
                Assert.Contains("EnableRpcOverHttp=0\n", profile);
                Assert.Contains("EnableCachedExchangeMode=0\n", profile);
            }
        }

        [Fact]
        public void Outlook2003GoesOnOnlyWithTheHotfix()
        {
            const string hotfix = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Hotfix\Q331320";
            StandIns.Outlook("11.0");
            using (Wizard wizard = new Wizard())
            {
                Assert.IsType<UpgradeOL2003Page>(wizard.Page);
                wizard.Click("NEXT");
                Assert.IsType<UpgradeOL2003Page>(wizard.Page);
                // Without the hotfix key, NEXT stays on the page and shows the not-installed
                // label.
                Assert.True(wizard.Control<Label>("labelNotInstalled").Visible);

                Registry.LocalMachine.CreateSubKey(hotfix).Close();
                try
                {
                    wizard.Click("NEXT");
                    Assert.IsType<EnterCredentialsPage>(wizard.Page);
                }
                finally
                {
                    // The key is removed even on failure, so other tests start without it.
                    Registry.LocalMachine.DeleteSubKeyTree(hotfix);
                }
            }
        }

        [Fact]
        public void Outlook2007MakesTheProfileAndFinishesWithoutAsking()
        {
            StandIns.Outlook("12.0");
            using (Wizard wizard = new Wizard())
            {
                Assert.IsType<EnterCredentialsPage>(wizard.Page);
                wizard.SignIn(User, Password, false);

                Assert.IsType<SuccessPage>(wizard.Page);
                // The whole profile text is compared, with RPC over HTTP and cached mode both
                // switched on.
                Assert.Equal("HomeServer=mbx01.exchange.localdomain\nMailboxName=jdoe@example.com\nUserName=jdoe@example.com\n" +
                    "EnableRpcOverHttp=1\nRpcHttpProxyServerName=localhost:8443\nRpcHttpProxyPrincipalName=msstd:localhost\n" +
                    "EnableCachedExchangeMode=1\n", StandIns.Store("profiles", ProfileName));
                // The credentials folder under StandIns.MapiStore must stay empty after a
                // successful sign-in.
                Assert.Empty(System.IO.Directory.GetFiles(System.IO.Path.Combine(StandIns.MapiStore, "credentials")));
                using (RegistryKey profiles = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles"))
                    Assert.Equal(ProfileName, profiles.GetValue("DefaultProfile"));

                wizard.Click("FINISH");
                Assert.True(wizard.Form.IsDisposed);
            }
        }

        [Fact]
        public void WrongPasswordShowsTheErrorAndBackTriesAgain()
        {
            StandIns.Outlook("12.0");
            using (Wizard wizard = new Wizard())
            {
                wizard.SignIn(User, "wrong", false);
                Assert.IsType<ErrorPage>(wizard.Page);
                Assert.Contains("User name and/or password are incorrect.", wizard.Control<Label>("label1").Text);
                // A failed sign-in shows the message and writes no profile.
                Assert.Null(StandIns.Store("profiles", ProfileName));

                wizard.Click("BACK");
                Assert.IsType<EnterCredentialsPage>(wizard.Page);
                // BACK returns to the credentials page with the password box shown, and the same
                // wizard can sign in again.
                Assert.True(wizard.Control<TextBox>("textBoxPassword").Visible);
                wizard.SignIn(User, Password, false);
                Assert.IsType<SuccessPage>(wizard.Page);
            }
        }

        [Fact]
        public void WebmailDownShowsTheFailure()
        {
            StandIns.Outlook("12.0");
            webmail.Stop();
            try
            {
                using (Wizard wizard = new Wizard())
                {
                    wizard.SignIn(User, Password, false);
                    Assert.IsType<ErrorPage>(wizard.Page);
                    Assert.Contains("Connection refused", BusinessLogic.Error);
                    // The error recorded in BusinessLogic.Error appears within the error page's
                    // label.
                    Assert.Contains(BusinessLogic.Error, wizard.Control<Label>("label1").Text);
                    Assert.Null(StandIns.Store("profiles", ProfileName));
                }
            }
            finally
            {
                // Started again in finally because later tests in the collection use the same
                // server.
                webmail.Start();
            }
        }

        [Fact]
        public void ExistingProfileAsksToOverwriteOrForANewName()
        {
            StandIns.Outlook("12.0");
            using (Wizard first = new Wizard())
                first.SignIn(User, Password, false);

            using (Wizard wizard = new Wizard())
            {
                Assert.IsType<OverwriteProfilePage>(wizard.Page);
                wizard.Click("NEW NAME");
                Assert.IsType<EnterProfileNamePage>(wizard.Page);
                TextBox name = wizard.Control<TextBox>("textBoxProfileName");
                ErrorProvider errors = wizard.Errors;

                // A name of only a space counts as empty; 64 characters is one over the limit of
                // 63.
                name.Text = " ";
                wizard.Click("PROCEED");
                Assert.IsType<EnterProfileNamePage>(wizard.Page);
                Assert.Equal("Please enter a profile name.", errors.GetError(name));

                name.Text = new string('x', 64);
                wizard.Click("PROCEED");
                Assert.IsType<EnterProfileNamePage>(wizard.Page);
                Assert.Equal("Profile name too long. Maximum 63 characters.", errors.GetError(name));

                // The note follows the typed name without a click: the 38-character name is cut to
                // its first 32 characters plus three dots.
                name.Text = "Mail of " + new string('x', 30);
                Assert.Equal("This will create a completely new profile for you in Outlook entitled, “Mail of " + new string('x', 24) + "...”.",
                    wizard.Control<Label>("labelNote").Text);

                wizard.Click("CANCEL");
                Assert.IsType<OverwriteProfilePage>(wizard.Page);
                wizard.Click("NEW NAME");
                // The TextBox taken earlier still drives the page after CANCEL and NEW NAME, since
                // the same page instance is shown again.
                name.Text = "Second";
                wizard.Click("PROCEED");
                Assert.IsType<EnterCredentialsPage>(wizard.Page);
                // The chosen name is kept in BusinessLogic.ProfileName for the sign-in that
                // follows.
                Assert.Equal("Second", BusinessLogic.ProfileName);
            }

            using (Wizard wizard = new Wizard())
            {
                wizard.Click("NEW NAME");
                // Cached mode is unchecked and then cancelled, yet the overwritten profile still
                // has it off, so the choice carries into the overwrite path.
                wizard.Control<CheckBox>("checkBoxCachedExchangeMode").Checked = false;
                wizard.Click("CANCEL");
                wizard.Click("OVERWRITE");
                wizard.SignIn(User, Password, false);
                Assert.IsType<SuccessPage>(wizard.Page);
                Assert.Contains("EnableCachedExchangeMode=0\n", StandIns.Store("profiles", ProfileName));
            }
        }
    }
}
