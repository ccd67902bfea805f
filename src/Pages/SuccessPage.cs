/*
 * Final page once the profile exists: it names the profile from BusinessLogic.ProfileName and
 * offers only FINISH, which calls PageContainer.Exit(false).
 */
using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shown once the profile is created; FINISH closes without asking.
	/// </summary>
	public class SuccessPage : Page
	{
		private System.Windows.Forms.Label label1;

		public SuccessPage()
		{
			InitializeComponent();

			// The name is read only here, at construction, unlike the pages that read it again on
			// VisibleChanged.
			this.label1.Text = string.Format("Your Outlook profile “{0}” has been created. You can now start Outlook.\r\n\r\nPlease select FINISH to close this program.", BusinessLogic.ProfileName);
			DefaultButton = AddButton("FINISH", this.OnFinishClicked);
		}

		private void OnFinishClicked(object sender, EventArgs e)
		{
			PageContainer.Exit(false);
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
			// 
			// SuccessPage
			// 
			this.Controls.Add(this.label1);
			this.Name = "SuccessPage";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
