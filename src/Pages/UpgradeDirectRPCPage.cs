using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shown on Windows older than XP or with Outlook older than 2003, which cannot connect over
	/// HTTPS. NEXT is offered only where a direct connection is possible.
	/// </summary>
	public class UpgradeDirectRPCPage : Page
	{
		private System.Windows.Forms.Label label1;

		public UpgradeDirectRPCPage()
		{
			InitializeComponent();

			DefaultButton = AddButton("WEBMAIL", this.OnWebmailClicked);
			AddButton("CLOSE", this.OnCloseClicked);
			if (WELVILIA.Helper.Environment.IsDirectRPCEnabled())
				AddButton("NEXT", this.OnNextClicked);
		}

		private void OnWebmailClicked(object sender, EventArgs e)
		{
			BusinessLogic.LaunchesOWAandClose(PageContainer);
		}

		private void OnNextClicked(object sender, EventArgs e)
		{
			// ProfileType stays unset, so the profile connects without RPC over HTTP.
			BusinessLogic.FromCheckProfileExist(PageContainer);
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
			this.label1.Size = new System.Drawing.Size(392, 200);
			this.label1.TabIndex = 1;
			this.label1.Text = "A connection over HTTPS to our hosted Exchange service needs Windows XP and Outlook 2003 or later.\r\n\r\nPlease select WEBMAIL to read your mail in your browser or CLOSE to leave. Where NEXT is offered, it creates a profile that connects directly, without HTTPS.";
			// 
			// UpgradeDirectRPCPage
			// 
			this.Controls.Add(this.label1);
			this.Name = "UpgradeDirectRPCPage";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
