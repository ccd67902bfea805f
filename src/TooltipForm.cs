/*
 * Shows a small tooltip window with a title, a description and an optional "more details" link. A
 * click on the form, its labels or the close image sets DialogResult to OK and closes it. The link
 * label is visible only while TooltipLink is non-empty, and clicking it opens that link with
 * Process.Start. Callers set the three properties before showing it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELVILIA
{
	/// <summary>
	/// Summary description for TooltipForm.
	/// </summary>
	public class TooltipForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxClose;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelTip;
		private System.Windows.Forms.LinkLabel linkLabelDetail;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TooltipForm()
		{
			this.InitializeComponent();

			// Goes through the property so the link label starts hidden until a caller sets a
			// link.
			this.TooltipLink = string.Empty;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TooltipForm));
			this.pictureBoxClose = new System.Windows.Forms.PictureBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelTip = new System.Windows.Forms.Label();
			this.linkLabelDetail = new System.Windows.Forms.LinkLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBoxClose
			// 
			this.pictureBoxClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.pictureBoxClose.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxClose.Image")));
			this.pictureBoxClose.Location = new System.Drawing.Point(434, 0);
			this.pictureBoxClose.Name = "pictureBoxClose";
			this.pictureBoxClose.Size = new System.Drawing.Size(20, 19);
			this.pictureBoxClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxClose.TabIndex = 9;
			this.pictureBoxClose.TabStop = false;
			this.pictureBoxClose.Click += new System.EventHandler(this.OnCloseClick);
			this.pictureBoxClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseDown);
			this.pictureBoxClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseUp);
			this.pictureBoxClose.MouseLeave += new System.EventHandler(this.OnMCMouseLeave);
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(10, 30);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(0, 18);
			this.labelTitle.TabIndex = 10;
			this.labelTitle.Click += new System.EventHandler(this.OnClick);
			// 
			// labelTip
			// 
			this.labelTip.Location = new System.Drawing.Point(10, 62);
			this.labelTip.Name = "labelTip";
			this.labelTip.Size = new System.Drawing.Size(433, 133);
			this.labelTip.TabIndex = 11;
			this.labelTip.Click += new System.EventHandler(this.OnClick);
			// 
			// linkLabelDetail
			// 
			this.linkLabelDetail.AutoSize = true;
			this.linkLabelDetail.LinkArea = new System.Windows.Forms.LinkArea(6, 4);
			this.linkLabelDetail.Location = new System.Drawing.Point(10, 208);
			this.linkLabelDetail.Name = "linkLabelDetail";
			this.linkLabelDetail.Size = new System.Drawing.Size(151, 18);
			this.linkLabelDetail.TabIndex = 12;
			this.linkLabelDetail.TabStop = true;
			this.linkLabelDetail.Text = "Click here for more details.";
			this.linkLabelDetail.Click += new System.EventHandler(this.OnClick);
			this.linkLabelDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClick);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pictureBoxClose);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(454, 19);
			this.panel1.TabIndex = 13;
			// 
			// TooltipForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(454, 235);
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.linkLabelDetail);
			this.Controls.Add(this.labelTip);
			this.Controls.Add(this.labelTitle);
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TooltipForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Click += new System.EventHandler(this.OnClick);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		private void OnCloseClick(object sender, System.EventArgs e)
		{
			OnClickToClose();
		}

		private void OnClick(object sender, System.EventArgs e)
		{
			OnClickToClose();
		}

		/// <summary>
		/// Every close path ends here, so ShowDialog returns OK however the tooltip is dismissed.
		/// </summary>
		private void OnClickToClose()
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		private void OnLinkClick(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// A null or empty link does nothing.
			if(this.tooltiplink_ != null && this.tooltiplink_ != string.Empty)
			{
				System.Diagnostics.Process.Start(this.tooltiplink_);
			}
		}

		public string TooltipTitle
		{
			get
			{
				return this.labelTitle.Text;
			}
			set
			{
				this.labelTitle.Text = value;
			}
		}
		public string TooltipDescription
		{
			get
			{
				return this.labelTip.Text;
			}
			set
			{
				this.labelTip.Text = value;
			}
		}
		private string tooltiplink_ = string.Empty;
		/// <summary>
		/// Each assignment recomputes the link label's visibility, so setting null or "" hides it.
		/// </summary>
		public string TooltipLink
		{
			get
			{
				return this.tooltiplink_;
			}
			set
			{
				this.tooltiplink_ = value;
				this.linkLabelDetail.Visible = (this.tooltiplink_ != null && this.tooltiplink_ != string.Empty);
			}
		}

		/// <summary>
		/// Gives the close image a pressed look while it is enabled. Mouse up or leave restores it.
		/// </summary>
		private void OnMCMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PictureBox pb = sender as PictureBox;
			if(pb != null && pb.Enabled)
				pb.BorderStyle = BorderStyle.Fixed3D;
		}

		private void OnMCMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PictureBox pb = sender as PictureBox;
			if(pb != null)
				pb.BorderStyle = BorderStyle.None;
		}

		private void OnMCMouseLeave(object sender, System.EventArgs e)
		{
			PictureBox pb = sender as PictureBox;
			if(pb != null)
				pb.BorderStyle = BorderStyle.None;
		}
	}
}
