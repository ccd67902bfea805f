using System;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Shown when a profile of the chosen name exists: OVERWRITE replaces it, NEW NAME asks for
	/// another name.
	/// </summary>
	public class OverwriteProfilePage : Page
	{
		private System.Windows.Forms.Label label1;

		public OverwriteProfilePage()
		{
			InitializeComponent();

			DefaultButton = AddButton("OVERWRITE", this.OnOverwriteClicked);
			AddButton("NEW NAME", this.OnNewNameClicked);
			AddButton("CLOSE", this.OnCloseClicked);
		}

		private void OnOverwriteClicked(object sender, EventArgs e)
		{
			PageContainer.ShowPage(typeof(EnterCredentialsPage));
		}

		private void OnNewNameClicked(object sender, EventArgs e)
		{
			PageContainer.ShowPage(typeof(EnterProfileNamePage));
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			// The page is made once, so the name is read each time it shows.
			this.label1.Text = string.Format("A profile named “{0}” already exists in Outlook.\r\n\r\nPlease select OVERWRITE to replace it, NEW NAME to create a profile with another name or CLOSE to leave.", BusinessLogic.ProfileName);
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
			// 
			// OverwriteProfilePage
			// 
			this.Controls.Add(this.label1);
			this.Name = "OverwriteProfilePage";
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
