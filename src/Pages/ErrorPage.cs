using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shows why the profile was not created; BACK lets the user try again.
	/// </summary>
	public class ErrorPage : Page
	{
		private System.Windows.Forms.Label label1;

		public ErrorPage()
		{
			InitializeComponent();

			DefaultButton = AddButton("BACK", this.OnBackClicked);
			AddButton("CLOSE", this.OnCloseClicked);
		}

		private void OnBackClicked(object sender, EventArgs e)
		{
			PageContainer.ShowPage(typeof(EnterCredentialsPage));
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			// The page is made once, so the error is read each time it shows.
			this.label1.Text = "Your Outlook profile could not be created:\r\n\r\n" + BusinessLogic.Error + "\r\n\r\nPlease select BACK to try again or CLOSE to leave.";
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
			this.label1.Size = new System.Drawing.Size(392, 240);
			this.label1.TabIndex = 1;
			// 
			// ErrorPage
			// 
			this.Controls.Add(this.label1);
			this.Name = "ErrorPage";
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
