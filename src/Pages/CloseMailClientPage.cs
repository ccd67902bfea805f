using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using WELVILIA.Framework;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Summary description for CloseMailClientPage.
	/// </summary>
	public class CloseMailClientPage : Page
	{
		private System.Windows.Forms.Label label1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// OK repeats the closed-client check and CLOSE leaves, matching the two choices the label
		/// text offers.
		/// </summary>
		public CloseMailClientPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Add any constructor code after InitializeComponent call
			//
			DefaultButton = AddButton("OK", this.OnOKClicked);
			AddButton("CLOSE", this.OnCloseClicked);
		}

		private void OnOKClicked(object sender, EventArgs e)
		{
			// The check is rerun from the start, so if a mail program is still open this same page
			// is shown again.
			BusinessLogic.FromCheckIfOutlookClosed(PageContainer);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(392, 86);
			this.label1.TabIndex = 1;
			this.label1.Text = "It appears as if you currently have a mail application such as Outlook open. In order to proceed, please close all mail applications.\r\n\r\nPlease select OK once all mail applications are closed or CLOSE if you’d prefer to return to re-run this application at a later date.";
			// 
			// CloseMailClientPage
			// 
			this.Controls.Add(this.label1);
			this.Name = "CloseMailClientPage";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
