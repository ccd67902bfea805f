/*
 * Modal quit confirmation: YES and NO close it with DialogResult.Yes or No, and Enter or Esc pick
 * them through AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WELVILIA
{
	/// <summary>
	/// Asks whether to quit the setup: YES ends the dialog with DialogResult.Yes, NO with
	/// DialogResult.No.
	/// </summary>
	public class ConfirmClosePopup : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelQuestion;
		private System.Windows.Forms.Button buttonYes;
		private System.Windows.Forms.Button buttonNo;

		public ConfirmClosePopup()
		{
			this.InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Resource.GetButton sets the 75 x 23 button size.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelQuestion = new System.Windows.Forms.Label();
			this.buttonYes = WELVILIA.Helper.Resource.GetButton("YES");
			this.buttonNo = WELVILIA.Helper.Resource.GetButton("NO");
			this.SuspendLayout();
			// 
			// labelQuestion
			// 
			this.labelQuestion.Location = new System.Drawing.Point(10, 15);
			this.labelQuestion.Name = "labelQuestion";
			this.labelQuestion.Size = new System.Drawing.Size(280, 36);
			this.labelQuestion.Text = "Are you sure you want to quit the setup?";
			// 
			// buttonYes
			// 
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(130, 62);
			this.buttonYes.Name = "buttonYes";
			// 
			// buttonNo
			// 
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Location = new System.Drawing.Point(215, 62);
			this.buttonNo.Name = "buttonNo";
			// 
			// ConfirmClosePopup
			// 
			this.AcceptButton = this.buttonYes;
			this.CancelButton = this.buttonNo;
			this.ClientSize = new System.Drawing.Size(300, 95);
			this.Controls.Add(this.labelQuestion);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.buttonNo);
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfirmClosePopup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Outlook Profile Helper";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
