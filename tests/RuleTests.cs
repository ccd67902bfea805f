/*
 * xUnit tests that run the wizard as a user would and check its rules through page controls, error
 * icons, the registry, MAPI store files and the trace log. Every test but the last calls
 * StandIns.Outlook first; that call registers an Outlook build, or unregisters it with null, and
 * empties the MAPI store. Each Wizard then starts like a fresh run. The credential checks reach
 * the server on localhost:8443, which the collection's Webmail fixture runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;
using WELVILIA.Pages;
using Xunit;

namespace OPH.Tests
{
    [Collection("webmail")]
    public class RuleTests
    {
        private const string MailClient = @"SOFTWARE\Clients\Mail";
        private const string MailtoCommand = @"mailto\shell\open\command";

        [Fact]
        public void CredentialsPageChecksTheAddressAndThePassword()
        {
            StandIns.Outlook("12.0");
            using (Wizard wizard = new Wizard())
            {
                TextBox email = wizard.Control<TextBox>("textBoxEmail");
                TextBox password = wizard.Control<TextBox>("textBoxPassword");
                ErrorProvider errors = wizard.Errors;

                // Four malformed addresses: one has no @, one an undotted domain, one a space and
                // one nothing before the @. Each must keep the user on the page with the address
                // error.
                foreach (string wrong in new[] { "jdoe", "jdoe@example", "j doe@example.com", "@example.com" })
                {
                    wizard.SignIn(wrong, "Secret-123", false);
                    Assert.IsType<EnterCredentialsPage>(wizard.Page);
                    Assert.StartsWith("It appears as if the e-mail address you entered", errors.GetError(email));
                }

                // A valid address with a plus sign and a subdomain clears the address error, so
                // the empty password is the only fault shown.
                wizard.SignIn("j.doe+oph@mail.example.com", "", false);
                Assert.Equal("", errors.GetError(email));
                Assert.Equal("Please enter your password.", errors.GetError(password));

                // 128 characters is one over the stated limit. 127 passes validation and reaches
                // the server, which refuses the password, so the wizard lands on ErrorPage.
                wizard.SignIn("j.doe+oph@mail.example.com", new string('p', 128), false);
                Assert.IsType<EnterCredentialsPage>(wizard.Page);
                Assert.Equal("Password too long. Maximum 127 characters.", errors.GetError(password));

                wizard.SignIn("j.doe+oph@mail.example.com", new string('p', 127), false);
                Assert.IsType<ErrorPage>(wizard.Page);
                Assert.Equal("User name and/or password are incorrect.", BusinessLogic.Error);
            }
        }

        [Fact]
        public void RememberedPasswordIsSavedOnceForEachTarget()
        {
            StandIns.Outlook("12.0");
            // The trace log is captured to count the saves. The listener is removed in finally so
            // that later tests do not write into it.
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                using (Wizard wizard = new Wizard())
                {
                    wizard.SignIn("jdoe@example.com", "Secret-123", true);
                    Assert.IsType<SuccessPage>(wizard.Page);
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            // Each target is logged once, in this order, and becomes one file under the store's
            // credentials folder. The files are compared sorted.
            string[] targets = { "*.exchange.localdomain", "localhost:8443", "mbx01.exchange.localdomain", "localhost" };
            // Substring(30) skips the 30-character prefix "Saving credential for target: ". The
            // trim drops a trailing carriage return, period or space.
            Assert.Equal(targets, log.ToString().Split('\n').Where(l => l.StartsWith("Saving credential for target: ")).Select(l => l.Substring(30).TrimEnd('\r', '.', ' ')));
            Assert.Equal(targets.OrderBy(t => t), Directory.GetFiles(Path.Combine(StandIns.MapiStore, "credentials")).Select(Path.GetFileName).OrderBy(t => t));
            Assert.Equal("UserName=jdoe@example.com\nPassword=Secret-123\nSessionOnly=0\n", StandIns.Store("credentials", "*.exchange.localdomain"));
        }

        [Fact]
        public void RememberPasswordStaysHiddenWhereNoPasswordCanBeSaved()
        {
            // With null, Outlook is unregistered; the password box still shows, but the remember
            // box and its link are hidden.
            StandIns.Outlook(null);
            using (Wizard wizard = new Wizard())
            {
                wizard.Container.ShowPage(typeof(EnterCredentialsPage));
                Assert.True(wizard.Control<TextBox>("textBoxPassword").Visible);
                Assert.False(wizard.Control<CheckBox>("checkBoxRememberPassword").Visible);
                Assert.False(wizard.Control<LinkLabel>("linkLabelRememberPassword").Visible);
            }
        }

        [Fact]
        public void ProfileCheckMakesOutlookTheDefaultMailClient()
        {
            string outlook = StandIns.OutlookExe("12.0");
            // The command expected after a rewrite is the quoted path, then -c IPM.Note, then /m
            // and a quoted %1.
            string written = "\"" + outlook + "\" -c IPM.Note /m \"%1\"";
            StandIns.Outlook("12.0");

            // Another client is the default: both values are written.
            Assert.Equal(written, MailtoAfterProfileCheck("Outlook Express", "\"C:\\Program Files\\Outlook Express\\msimn.exe\" /mailurl:%1"));
            using (RegistryKey mail = Registry.LocalMachine.OpenSubKey(MailClient))
                Assert.Equal("Microsoft Outlook", mail.GetValue(""));

            // Outlook is the default and the command runs this Outlook: it is kept.
            Assert.Equal("\"" + outlook + "\" /c ipm.note", MailtoAfterProfileCheck("Microsoft Outlook", "\"" + outlook + "\" /c ipm.note"));
            // Unquoted, with leading spaces and only -c, the command still counts as running this
            // Outlook and is kept.
            Assert.Equal("  " + outlook + " -c", MailtoAfterProfileCheck("Microsoft Outlook", "  " + outlook + " -c"));

            // Outlook is the default but the command runs another program: it is written.
            Assert.Equal(written, MailtoAfterProfileCheck("Microsoft Outlook", "\"/opt/old/OUTLOOK.EXE\" -c IPM.Note /m \"%1\""));
        }

        /// <summary>
        /// Sets the default mail client and the mailto command, opens a wizard, which is enough to
        /// rewrite them, and returns the command that is left afterwards.
        /// </summary>
        private static string MailtoAfterProfileCheck(string client, string command)
        {
            using (RegistryKey mail = Registry.LocalMachine.CreateSubKey(MailClient))
                mail.SetValue("", client);
            using (RegistryKey mailto = Registry.ClassesRoot.CreateSubKey(MailtoCommand))
                mailto.SetValue("", command);

            using (Wizard wizard = new Wizard())
                Assert.IsType<EnterCredentialsPage>(wizard.Page);

            using (RegistryKey mailto = Registry.ClassesRoot.OpenSubKey(MailtoCommand))
                return (string)mailto.GetValue("");
        }

        [Fact]
        public void WebmailAcceptsRefusesOrCannotBeReached()
        {
            TimeSpan timeout = TimeSpan.FromSeconds(20);
            // A wrong-case password and an unknown user both give false. Port 1 has no listener,
            // so the failure is thrown with status ConnectFailure.
            Assert.True(WELVILIA.Helper.Environment.IsCredentialValid("localhost:8443", new NetworkCredential("jdoe@example.com", "Secret-123"), timeout));
            Assert.False(WELVILIA.Helper.Environment.IsCredentialValid("localhost:8443", new NetworkCredential("jdoe@example.com", "secret-123"), timeout));
            Assert.False(WELVILIA.Helper.Environment.IsCredentialValid("localhost:8443", new NetworkCredential("nobody@example.com", "Secret-123"), timeout));
            WebException unreachable = Assert.Throws<WebException>(() => WELVILIA.Helper.Environment.IsCredentialValid("localhost:1", new NetworkCredential("jdoe@example.com", "Secret-123"), timeout));
            Assert.Equal(WebExceptionStatus.ConnectFailure, unreachable.Status);
        }
    }
}
