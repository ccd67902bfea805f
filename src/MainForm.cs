/*
 * Builds the borderless main window of the Outlook Profile Helper and holds the program entry
 * point. Main sets up a trace log file, initializes SettingsManager and runs the form. The
 * constructor picks a sidebar image, then chooses the first page shown in the page container.
 * Since there is no system title bar, mouse handlers on the title area drag the window, and
 * picture boxes act as the minimize and close buttons. Pages can control closing through
 * EnableClose, ReadyToClose and CloseMe.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using System.Web;
using System.IO;

using WELVILIA.Helper;
using WELVILIA.Framework;

namespace WELVILIA
{
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxTitle;
		private System.Windows.Forms.PictureBox pictureBoxLeft;
		private System.Windows.Forms.PictureBox pictureBoxMain;
		private System.Windows.Forms.PictureBox pictureBoxTitleText;
		private System.Windows.Forms.LinkLabel linkLabelKnowledgeBase;
		private System.Windows.Forms.PictureBox pictureBoxQuestionMark;
		private System.Windows.Forms.PictureBox pictureBoxMin;
		private System.Windows.Forms.PictureBox pictureBoxClose;
		
		/// <summary>
		/// Hosts the pages of the tool. The constructor decides which page it shows first.
		/// </summary>
		private WELVILIA.Framework.PageContainer container;

		/// <summary>
		/// When true, CloseMe closes the form without asking. When false, the user must confirm in
		/// ConfirmClosePopup.
		/// </summary>
		public bool ReadyToClose
		{
			get
			{
				return this.readytoclose;
			}
			set
			{
				this.readytoclose = value;
			}
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool readytoclose = false;

		/// <summary>
		/// Reads SettingsManager.Instance, so it relies on Main having called
		/// SettingsManager.Initialize first.
		/// </summary>
		public MainForm()
		{
			this.InitializeComponent();

			this.Icon = new Icon(WELVILIA.Helper.Resource.GetManifestResourceStream(this.GetType().Assembly, "modern-install.ico"));

			// A sidebar.png beside the executable overrides both embedded sidebar images.
			string imagefile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "sidebar.png");
			if(File.Exists(imagefile))
			{
				this.pictureBoxLeft.Image = new Bitmap(imagefile);
			}
			else switch(MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.PlrVersion])
			{
				// Any PlrVersion value other than "0" or "1" leaves pictureBoxLeft with no image.
				case "0": this.pictureBoxLeft.Image = WELVILIA.Helper.Resource.GetImage("sidebar_im.png"); break;
				case "1": this.pictureBoxLeft.Image = WELVILIA.Helper.Resource.GetImage("sidebar_plr.png"); break;
			}

			string outlookver = WELVILIA.Helper.Environment.GetOutlookVersionName();
			string windowsver = WELVILIA.Helper.Environment.GetWindowsVersionName();
			string windowsspver = WELVILIA.Helper.Environment.GetServicePack();
			
			// Without an Exchange-capable Outlook, only the not-installed page is shown. Otherwise
			// BusinessLogic.FromCheckIfOutlookClosed picks the page.
			if(!WELVILIA.Helper.Environment.IsEXCHcapableOLKinstalled())
			{
				this.container.ShowPage(typeof(WELVILIA.Pages.EXCHcapableOLnotInstalledPage));
			}
			else
			{
				WELVILIA.Pages.BusinessLogic.FromCheckIfOutlookClosed(this.container);
			}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.pictureBoxTitle = new System.Windows.Forms.PictureBox();
			this.pictureBoxLeft = new System.Windows.Forms.PictureBox();
			this.pictureBoxMain = new System.Windows.Forms.PictureBox();
			this.pictureBoxTitleText = new System.Windows.Forms.PictureBox();
			this.pictureBoxQuestionMark = new System.Windows.Forms.PictureBox();
			this.linkLabelKnowledgeBase = new System.Windows.Forms.LinkLabel();
			this.pictureBoxMin = new System.Windows.Forms.PictureBox();
			this.pictureBoxClose = new System.Windows.Forms.PictureBox();
			this.container = new WELVILIA.Framework.PageContainer();
			this.SuspendLayout();
			// 
			// pictureBoxTitle
			// 
			this.pictureBoxTitle.BackColor = System.Drawing.Color.Silver;
			this.pictureBoxTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBoxTitle.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxTitle.Image")));
			this.pictureBoxTitle.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxTitle.Name = "pictureBoxTitle";
			this.pictureBoxTitle.Size = new System.Drawing.Size(615, 30);
			this.pictureBoxTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxTitle.TabIndex = 1;
			this.pictureBoxTitle.TabStop = false;
			this.pictureBoxTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// pictureBoxLeft
			// 
			this.pictureBoxLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxLeft.Location = new System.Drawing.Point(0, 30);
			this.pictureBoxLeft.Name = "pictureBoxLeft";
			this.pictureBoxLeft.Size = new System.Drawing.Size(190, 395);
			this.pictureBoxLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxLeft.TabIndex = 2;
			this.pictureBoxLeft.TabStop = false;
			// 
			// pictureBoxMain
			// 
			this.pictureBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxMain.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMain.Image")));
			this.pictureBoxMain.Location = new System.Drawing.Point(190, 30);
			this.pictureBoxMain.Name = "pictureBoxMain";
			this.pictureBoxMain.Size = new System.Drawing.Size(425, 395);
			this.pictureBoxMain.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxMain.TabIndex = 3;
			this.pictureBoxMain.TabStop = false;
			// 
			// pictureBoxTitleText
			// 
			this.pictureBoxTitleText.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxTitleText.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxTitleText.Image")));
			this.pictureBoxTitleText.Location = new System.Drawing.Point(9, 9);
			this.pictureBoxTitleText.Name = "pictureBoxTitleText";
			this.pictureBoxTitleText.Size = new System.Drawing.Size(118, 13);
			this.pictureBoxTitleText.TabIndex = 4;
			this.pictureBoxTitleText.TabStop = false;
			this.pictureBoxTitleText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			// 
			// pictureBoxQuestionMark
			// 
			this.pictureBoxQuestionMark.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxQuestionMark.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxQuestionMark.Image")));
			this.pictureBoxQuestionMark.Location = new System.Drawing.Point(437, 8);
			this.pictureBoxQuestionMark.Name = "pictureBoxQuestionMark";
			this.pictureBoxQuestionMark.Size = new System.Drawing.Size(15, 15);
			this.pictureBoxQuestionMark.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxQuestionMark.TabIndex = 5;
			this.pictureBoxQuestionMark.TabStop = false;
			this.pictureBoxQuestionMark.Click += new System.EventHandler(this.OnKnowledgeBaseQuestionClick);
			// 
			// linkLabelKnowledgeBase
			// 
			this.linkLabelKnowledgeBase.AutoSize = true;
			this.linkLabelKnowledgeBase.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.linkLabelKnowledgeBase.Location = new System.Drawing.Point(458, 7);
			this.linkLabelKnowledgeBase.Name = "linkLabelKnowledgeBase";
			this.linkLabelKnowledgeBase.Size = new System.Drawing.Size(94, 18);
			this.linkLabelKnowledgeBase.TabIndex = 6;
			this.linkLabelKnowledgeBase.TabStop = true;
			this.linkLabelKnowledgeBase.Text = "Knowledge Base";
			this.linkLabelKnowledgeBase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnKnowledgeBaseLinkClick);
			// 
			// pictureBoxMin
			// 
			this.pictureBoxMin.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMin.Image")));
			this.pictureBoxMin.Location = new System.Drawing.Point(564, 5);
			this.pictureBoxMin.Name = "pictureBoxMin";
			this.pictureBoxMin.Size = new System.Drawing.Size(20, 19);
			this.pictureBoxMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxMin.TabIndex = 7;
			this.pictureBoxMin.TabStop = false;
			this.pictureBoxMin.Click += new System.EventHandler(this.OnMinClick);
			this.pictureBoxMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseDown);
			this.pictureBoxMin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseUp);
			// 
			// pictureBoxClose
			// 
			this.pictureBoxClose.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxClose.Image")));
			this.pictureBoxClose.Location = new System.Drawing.Point(589, 5);
			this.pictureBoxClose.Name = "pictureBoxClose";
			this.pictureBoxClose.Size = new System.Drawing.Size(20, 19);
			this.pictureBoxClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxClose.TabIndex = 8;
			this.pictureBoxClose.TabStop = false;
			this.pictureBoxClose.Click += new System.EventHandler(this.OnCloseClick);
			this.pictureBoxClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseDown);
			this.pictureBoxClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMCMouseUp);
			this.pictureBoxClose.MouseLeave += new System.EventHandler(this.OnMCMouseLeave);
			// 
			// container
			// 
			this.container.BackColor = System.Drawing.Color.White;
			this.container.Location = new System.Drawing.Point(194, 34);
			this.container.Name = "container";
			this.container.Size = new System.Drawing.Size(417, 387);
			this.container.TabIndex = 9;
			// 
			// MainForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(231)), ((System.Byte)(231)), ((System.Byte)(231)));
			this.ClientSize = new System.Drawing.Size(615, 425);
			this.Controls.Add(this.container);
			this.Controls.Add(this.pictureBoxClose);
			this.Controls.Add(this.pictureBoxMin);
			this.Controls.Add(this.linkLabelKnowledgeBase);
			this.Controls.Add(this.pictureBoxQuestionMark);
			this.Controls.Add(this.pictureBoxTitleText);
			this.Controls.Add(this.pictureBoxMain);
			this.Controls.Add(this.pictureBoxLeft);
			this.Controls.Add(this.pictureBoxTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Outlook Profile Helper";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{	
			try
			{
				// Registered before Run, so exceptions raised in UI event handlers are logged
				// instead of ending Main unseen.
				Application.ThreadException += new ThreadExceptionEventHandler(OnApplicationThreadException);
				
				// Create truncates, so each run starts a fresh log. FileShare.ReadWrite lets the
				// log be read while the tool runs.
				Trace.Listeners.Add(new TextWriterTraceListener(
					new FileStream(Assembly.GetExecutingAssembly().Location + ".log.txt", FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite)
				));
				Trace.AutoFlush = true;
				
				Logging.WriteLine("EXE: " + Assembly.GetExecutingAssembly().FullName);
				Logging.WriteLine("OS: " + WELVILIA.Helper.Environment.GetWindowsVersionName());

				// Must come before the MainForm constructor, which reads settings for the sidebar
				// image.
				MapiAdminTest.SettingsManager.Initialize();

				Application.EnableVisualStyles();
				Application.Run(new WELVILIA.MainForm());
			}
			catch(Exception ex)
			{
				// The message box shows the innermost exception's message, while the full chain
				// goes to the log.
				Exception innerException = ex;
				while(innerException.InnerException != null)
				{
					innerException = innerException.InnerException;
				}
				
				MessageBox.Show("Fail to launch OPH. Here is the error message:" + System.Environment.NewLine + System.Environment.NewLine + innerException.Message + System.Environment.NewLine + System.Environment.NewLine + "Please contact your administrator.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Logging can itself fail, for example if the log file could not be opened.
				// Swallowing that here keeps Main from throwing after the message box.
				try
				{
					Logging.WriteException(ex);
				}
				catch{};
			}
		}
		static void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			Logging.WriteException("Unhandled thread exception", e.Exception);
		}

		/// <summary>
		/// The form has no border, so a left press here hands a caption hit to Windows, which then
		/// drags the window. It is wired to the title bar image, the title text and the form
		/// background.
		/// </summary>
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Left) 
			{
				const int WM_NCLBUTTONDOWN = 0xA1;
				const int HTCAPTION = 2;
				WELVILIA.Helper.Win32.ReleaseCapture();
				WELVILIA.Helper.Win32.SendMessage(this.Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
			}
		}
		
		/// <summary>
		/// Reads the URL from the KbLink setting. Both the Knowledge Base link and the question
		/// mark image use it.
		/// </summary>
		private void OpenKnowledgeBase()
		{
			string href = MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.KbLink];
			WELVILIA.Pages.BusinessLogic.LaunchUrl(href);
			Logging.WriteLine("Open KB: " + href);
		}
		private void OnKnowledgeBaseLinkClick(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			this.OpenKnowledgeBase();
		}

		private void OnKnowledgeBaseQuestionClick(object sender, System.EventArgs e)
		{
			this.OpenKnowledgeBase();
		}

		private void OnMinClick(object sender, System.EventArgs e)
		{
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
		}

		/// <summary>
		/// Gives the minimize and close images a pressed look, but only while they are enabled.
		/// </summary>
		private void OnMCMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PictureBox pb = sender as PictureBox;
			if(pb != null && pb.Enabled)
				pb.BorderStyle = BorderStyle.Fixed3D;
		}

		/// <summary>
		/// Releasing the button or leaving the close image restores the flat look.
		/// </summary>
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

		/// <summary>
		/// Together with EnableClose, this lets pages block closing while the close image is
		/// disabled.
		/// </summary>
		private void OnCloseClick(object sender, System.EventArgs e)
		{
			if( ((Control)sender).Enabled )
				this.CloseMe();
		}

		public void EnableClose(bool enable)
		{
			this.pictureBoxClose.Enabled = enable;
		}

		/// <summary>
		/// The popup is always created but shown only when ReadyToClose is false, because of the
		/// short-circuit test. It is disposed either way.
		/// </summary>
		public void CloseMe()
		{
			ConfirmClosePopup popup = new ConfirmClosePopup();
			if(this.ReadyToClose || popup.ShowDialog(this) == DialogResult.Yes)
			{
				Logging.WriteLine("OPH close.");
				this.Close();
			}
			popup.Dispose();
		}
	}
}
