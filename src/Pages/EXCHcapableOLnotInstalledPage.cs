/*
 * Dead-end page for a computer with no Exchange-capable Outlook. WEBMAIL is the default button and
 * passes the container to BusinessLogic.LaunchesOWAandClose. CLOSE uses OnCloseClicked, which this
 * class does not define and so takes from Page.
 */
using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shown when no Outlook that can connect to Exchange is installed.
	/// </summary>
	public class EXCHcapableOLnotInstalledPage : Page
	{
		private System.Windows.Forms.Label label1;

		public EXCHcapableOLnotInstalledPage()
		{
			InitializeComponent();

			DefaultButton = AddButton("WEBMAIL", this.OnWebmailClicked);
			AddButton("CLOSE", this.OnCloseClicked);
		}

		private void OnWebmailClicked(object sender, EventArgs e)
		{
			BusinessLogic.LaunchesOWAandClose(PageContainer);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 160);
			this.label1.TabIndex = 1;
			this.label1.Text = "No version of Outlook that can connect to our hosted Exchange service is installed on this computer.\r\n\r\nPlease select WEBMAIL to read your mail in your browser or CLOSE to leave.";
			// 
			// EXCHcapableOLnotInstalledPage
			// 
			this.Controls.Add(this.label1);
			this.Name = "EXCHcapableOLnotInstalledPage";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
