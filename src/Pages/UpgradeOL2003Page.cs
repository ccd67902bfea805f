/*
 * Outlook 2003 page: HOTFIX calls BusinessLogic.LaunchesHotfixPage and stays on this page, NEXT
 * moves on only once the hotfix is found, and CLOSE uses the handler from Page.
 */
using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shown with Outlook 2003, which connects over HTTPS only with the RPC over HTTP hotfix.
	/// </summary>
	public class UpgradeOL2003Page : Page
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelNotInstalled;

		public UpgradeOL2003Page()
		{
			InitializeComponent();

			DefaultButton = AddButton("HOTFIX", this.OnHotfixClicked);
			AddButton("NEXT", this.OnNextClicked);
			AddButton("CLOSE", this.OnCloseClicked);
		}

		private void OnHotfixClicked(object sender, EventArgs e)
		{
			BusinessLogic.LaunchesHotfixPage();
		}

		private void OnNextClicked(object sender, EventArgs e)
		{
			// The check runs on every click, so the user can install the hotfix and select NEXT
			// again. A failed check only reveals the red labelNotInstalled, which nothing here
			// hides again.
			if (WELVILIA.Helper.Environment.IsOutlookHotfixInstalled())
				BusinessLogic.FromCheckProfileExist(PageContainer);
			else
				this.labelNotInstalled.Visible = true;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.labelNotInstalled = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 160);
			this.label1.TabIndex = 1;
			this.label1.Text = "Outlook 2003 needs the RPC over HTTP hotfix to connect to our hosted Exchange service.\r\n\r\nPlease select HOTFIX to get it, and NEXT once it is installed, or CLOSE to leave.";
			// 
			// labelNotInstalled
			// 
			this.labelNotInstalled.ForeColor = System.Drawing.Color.Red;
			this.labelNotInstalled.Location = new System.Drawing.Point(10, 200);
			this.labelNotInstalled.Name = "labelNotInstalled";
			this.labelNotInstalled.Size = new System.Drawing.Size(392, 40);
			this.labelNotInstalled.TabIndex = 2;
			this.labelNotInstalled.Text = "The hotfix is not installed yet.";
			this.labelNotInstalled.Visible = false;
			// 
			// UpgradeOL2003Page
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelNotInstalled);
			this.Name = "UpgradeOL2003Page";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
