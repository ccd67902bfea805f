/*
 * Checks the wizard's start-up and shared plumbing: the first page when StandIns.Outlook is given
 * null, the close confirmation, the page container's caching and button layout, and how
 * SettingsManager reads app settings. The close test answers the modal popup from a Windows Forms
 * timer. The settings test reads a throwaway config file in a separate application domain and
 * passes the values back through that domain's data.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MapiAdminTest;
using WELVILIA;
using WELVILIA.Framework;
using WELVILIA.Pages;
using Xunit;

namespace OPH.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWithoutOutlookShowsTheNotInstalledPage()
        {
            StandIns.Outlook(null);
            using (Wizard wizard = new Wizard())
            {
                Assert.IsType<EXCHcapableOLnotInstalledPage>(wizard.Page);
                Assert.Equal(new[] { "WEBMAIL", "CLOSE" }, wizard.Page.Buttons.Select(b => b.Name));
            }
        }

        [Fact]
        public void CloseAsksBeforeTheProgramEnds()
        {
            StandIns.Outlook(null);
            using (Wizard wizard = new Wizard())
            {
                DialogResult answer = DialogResult.No;
                int asked = 0;
                // A Windows Forms timer ticks on the UI thread, so it still fires while the
                // confirmation popup runs its own modal loop; every 100 ms it looks for an open
                // ConfirmClosePopup and answers it by setting DialogResult, which closes the
                // popup.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    ConfirmClosePopup popup = Application.OpenForms.OfType<ConfirmClosePopup>().FirstOrDefault();
                    if (popup != null)
                    {
                        asked++;
                        // The delegate captures the variable answer, not its value, so switching
                        // it to Yes later changes what the next popup receives.
                        popup.DialogResult = answer;
                    }
                };
                timer.Start();

                // Answering No must leave the form alive, and asked shows the popup came up
                // exactly once.
                wizard.Click("CLOSE");
                Assert.Equal(1, asked);
                Assert.False(wizard.Form.IsDisposed);

                answer = DialogResult.Yes;
                wizard.Click("CLOSE");
                timer.Stop();
                Assert.Equal(2, asked);
                Assert.True(wizard.Form.IsDisposed);
            }
        }

        [Fact]
        public void PageContainerReusesPagesAndRightAlignsVisibleButtons()
        {
            SettingsManager.Initialize();
            using (Form form = new Form())
            {
                PageContainer container = new PageContainer();
                form.Controls.Add(container);
                form.Show();

                container.ShowPage(typeof(CloseMailClientPage));
                Page page = container.CurrentPage;
                Button[] buttons = page.Buttons;
                // The two buttons sit 85 pixels apart; when the first is hidden the second keeps
                // its left of 467, so the layout is anchored on the right edge.
                Assert.Equal(new[] { 382, 467 }, buttons.Select(b => b.Left));

                buttons[0].Visible = false;
                Assert.Equal(467, buttons[1].Left);
                buttons[0].Visible = true;

                container.ShowPage(typeof(EXCHcapableOLnotInstalledPage));
                Assert.False(page.Visible);
                // Switching pages hides the old page and detaches its buttons, so they have no
                // parent until that page is shown again.
                Assert.All(buttons, b => Assert.Null(b.Parent));

                container.ShowPage(typeof(CloseMailClientPage));
                // Pages are cached by type: showing the same type again returns the same instance,
                // and its buttons are laid out again.
                Assert.Same(page, container.CurrentPage);
                Assert.Equal(new[] { 382, 467 }, buttons.Select(b => b.Left));
            }
        }

        [Fact]
        public void SettingsMissingKeyIsEmptyAndBoolFallsBackToItsDefault()
        {
            // Mono reads the configuration file once a process, so the settings are read in an
            // application domain of their own.
            string config = Path.GetTempFileName();
            File.WriteAllText(config, "<configuration><appSettings><add key='EnableCachedMode' value='false' /><add key='SetProfileDefault' value='not a bool' /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // ReadSettings is static, so the cross-domain delegate carries no test instance;
                // its results come back as an object array of a string and bools.
                domain.DoCallBack(ReadSettings);
                // The missing ProfileName reads as empty, GetSettingBool on it returns whichever
                // default is passed, the unparsable SetProfileDefault falls back to true, and the
                // stored false for EnableCachedMode wins over the default true.
                Assert.Equal(new object[] { string.Empty, true, false, true, false }, (object[])domain.GetData("settings"));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
            }
        }

        private static void ReadSettings()
        {
            SettingsManager.Initialize();
            SettingsManager settings = SettingsManager.Instance;
            AppDomain.CurrentDomain.SetData("settings", new object[] {
                settings[SettingType.ProfileName],
                settings.GetSettingBool(SettingType.ProfileName, true),
                settings.GetSettingBool(SettingType.ProfileName, false),
                settings.GetSettingBool(SettingType.SetProfileDefault, true),
                settings.GetSettingBool(SettingType.EnableCachedMode, true) });
        }
    }
}
