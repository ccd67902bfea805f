/*
 * Collects an e-mail address and password, validates each, and copies the values into the shared
 * BusinessLogic state as the user types. On NEXT or Enter in the password box, GoNext hides the
 * input controls, starts BusinessLogic.FromCheckAuthentication, and polls
 * BusinessLogic.ThreadEvent while pumping messages. When the event is signalled, it shows
 * SuccessPage or ErrorPage depending on BusinessLogic.Error. SwitchVisible swaps between the input
 * view and a waiting view, and the remember-password controls appear only when the constructor's
 * supportRememberPassword test passes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WELVILIA.Pages
{
	/// <summary>
	/// Summary description for EnterCredentialsPage.
	/// </summary>
	public class EnterCredentialsPage : WELVILIA.Framework.Page
	{
		private ErrorProvider errorProvider;
		private Label labelWait;
		private Label labelAd;
		private PictureBox pictureBoxProcessing;
		private ToolTip toolTip;
		private TextBox textBoxPassword;
		private Label labelPassword;
		private CheckBox checkBoxRememberPassword;
		private TextBox textBoxEmail;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Button closeButton;
		private Label labelGuide;
		private Label labelWelcome;
		private Label labelRememberPasswordEnable;
		private Label labelRememberPasswordQuestion;
		private LinkLabel linkLabelEmail;
		private LinkLabel linkLabelRememberPassword;

		private Regex regexEmail = new Regex(@"^[\w\._%+-]+@[\w.-]+\.[\w-]+$", RegexOptions.IgnoreCase);
		private Button nextButton;
		/// <summary>
		/// Set once in the constructor and read again by SwitchVisible, so the remember-password
		/// controls stay hidden when it is false.
		/// </summary>
		private bool supportRememberPassword;

		public EnterCredentialsPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// check OL version and Windows verion here, instead of change InitializeComponent();
			this.supportRememberPassword = WELVILIA.Helper.Environment.GetOutlookVersion() > 5 && WELVILIA.Helper.Environment.IsSupportSaveCredential();
			this.linkLabelRememberPassword.Visible = supportRememberPassword;
			this.checkBoxRememberPassword.Visible = supportRememberPassword;

			this.pictureBoxProcessing.Image = WELVILIA.Helper.Resource.GetImage("process.gif");

			// "0" and "1" replace the designer text, with "1" inserting the CompanyName setting.
			// Any other value leaves the text set in InitializeComponent.
			switch (MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.PlrVersion])
			{
				case "0":
					this.labelAd.Text = "With Bradevex, you can access mail wirelessly with our hosted BlackBerry® and ActiveSync solutions. Contact your administrator for more information.";
					break;
				case "1":
					this.labelAd.Text = string.Format(
						"Thank you for hosting with {0}.", MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.CompanyName]);
					break;
				default:
					break;
			}

			// SwitchVisible dereferences closeButton and nextButton, so both must exist before the
			// page's VisibleChanged handler runs.
			this.closeButton = this.AddButton("CLOSE", new EventHandler(OnCloseClicked));

			this.nextButton = this.AddButton("NEXT", new EventHandler(this.OnNextClick));
			// Assigning the text raises OnTextChanged, which writes the same value back to
			// BusinessLogic.UserName.
			this.textBoxEmail.Text = BusinessLogic.UserName;
		}

		/// <summary>
		/// Passing true shows the input view and passing false shows the waiting view.
		/// SuspendLayout and ResumeLayout batch the visibility changes into one layout pass.
		/// </summary>
		private void SwitchVisible(bool visible)
		{
			this.SuspendLayout();
			this.labelWelcome.Visible = visible;
			this.labelGuide.Visible   = visible;

			this.linkLabelEmail.Visible      = visible;
			this.textBoxEmail.Visible        = visible;
			this.labelPassword.Visible       = visible;
			this.textBoxPassword.Visible     = visible;

			// The remember-password controls keep the constructor's rule.
			this.linkLabelRememberPassword.Visible = visible && this.supportRememberPassword;
			this.checkBoxRememberPassword.Visible = visible && this.supportRememberPassword;

			this.labelWait.Visible              = !visible;
			this.pictureBoxProcessing.Visible   = !visible;
			this.labelAd.Visible                = !visible;

			this.closeButton.Visible    = visible;
			this.nextButton.Visible     = visible;
			this.ResumeLayout();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Wizard lick method
		/// <summary>
		/// An empty box fails the pattern, because at least one character must come before "@", so
		/// it gets the format message. A match clears any icon left by an earlier failure.
		/// </summary>
		private bool CheckEmail()
		{
			bool result = this.regexEmail.IsMatch(this.textBoxEmail.Text);

			if (result)
			{
				this.errorProvider.SetError(this.textBoxEmail, "");
			}
			else
			{
				this.errorProvider.SetError(this.textBoxEmail, "It appears as if the e-mail address you entered is \r\nnot in a proper format (e.g., jdoe@company.com). \r\nPlease re-enter and select “NEXT” again below.");
			}

			return result;
		}

		/// <summary>
		/// Lengths from 1 to 127 pass. A 128-character password gets the too-long message, and an
		/// empty one gets the enter-password message.
		/// </summary>
		private bool CheckPassword()
		{
			bool result = false;

			if (textBoxPassword.Text != string.Empty)
			{
				if (textBoxPassword.Text.Length <= 127)
				{
					this.errorProvider.SetError(this.textBoxPassword, "");
					result = true;
				}
				else
				{
					this.errorProvider.SetError(this.textBoxPassword, "Password too long. Maximum 127 characters.");
				}
			}
			else
			{
				this.errorProvider.SetError(this.textBoxPassword, "Please enter your password.");
			}

			return result;
		}

		private void GoNext()
		{
			// The && short-circuits, so when the e-mail fails, CheckPassword is not run and the
			// password error icon is left as it was.
			if (CheckEmail() && CheckPassword())
			{
				this.SwitchVisible(false);
				BusinessLogic.FromCheckAuthentication(this.PageContainer);

				while (true)
				{
					try
					{
						// A zero timeout makes WaitOne a non-blocking check. Application.DoEvents
						// then keeps the waiting view painting and responsive between checks.
						if (BusinessLogic.ThreadEvent.WaitOne(0, false))
						{
							// Only an exactly empty Error selects SuccessPage; a null Error is not
							// equal to String.Empty and leads to ErrorPage.
							if (BusinessLogic.Error == String.Empty)
								this.PageContainer.ShowPage(typeof(SuccessPage));
							else
							{ 
								this.PageContainer.ShowPage(typeof(ErrorPage));
							}
							break;
						}
						Application.DoEvents();
					}
					catch (Exception ex)
					{
						// Exceptions are logged and the loop carries on, so the only way out is
						// the event becoming signalled.
						WELVILIA.Helper.Logging.WriteException(ex);
					}
				}
			}
		}
		#endregion

		#region Wizard event handler
		private void OnPasswordChanged(object sender, EventArgs e)
		{
			// Only a password that passes CheckPassword is copied. Emptying the box, or making it
			// longer than 127 characters, leaves the last valid value in BusinessLogic.Password.
			if (CheckPassword())
			{
				BusinessLogic.Password = (sender as TextBox).Text;
			}
		}
		
		private void OnNextClick(object sender, EventArgs e)
		{
			GoNext();
		}

		private void OnTextChanged(object sender, EventArgs e)
		{	
			// The user name is copied on every edit, valid or not. The error icon is only cleared
			// here, never set, so a bad address is reported only by CheckEmail.
			BusinessLogic.UserName = (sender as TextBox).Text;
			if (this.regexEmail.IsMatch(this.textBoxEmail.Text))
				this.errorProvider.SetError(this.textBoxEmail, "");
		}

		private void OnRememberPasswordChanged(object sender, EventArgs e)
		{
			BusinessLogic.RememberPassword = (sender as CheckBox).Checked;
		}
		#endregion

		#region OutlookProfileHelper event handler		
		/// <summary>
		/// Showing the page restores the input view and puts focus on the e-mail box if it is
		/// empty, otherwise on the password box. Hiding the page switches its controls to the
		/// waiting view.
		/// </summary>
		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			SwitchVisible(this.Visible);
			if (this.textBoxEmail.Text == string.Empty)
				this.textBoxEmail.Select();
			else
				this.textBoxPassword.Select();
		}
		#endregion

		#region Designer
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.labelWait = new System.Windows.Forms.Label();
			this.labelAd = new System.Windows.Forms.Label();
			this.pictureBoxProcessing = new System.Windows.Forms.PictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);

			this.labelRememberPasswordEnable = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.checkBoxRememberPassword = new System.Windows.Forms.CheckBox();
			this.textBoxEmail = new System.Windows.Forms.TextBox();
			this.labelRememberPasswordQuestion = new System.Windows.Forms.Label();
			this.labelGuide = new System.Windows.Forms.Label();
			this.labelWelcome = new System.Windows.Forms.Label();
			this.linkLabelEmail = new System.Windows.Forms.LinkLabel();
			this.linkLabelRememberPassword = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// labelWait
			// 
			this.labelWait.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelWait.ForeColor = System.Drawing.Color.Navy;
			this.labelWait.Location = new System.Drawing.Point(10, 10);
			this.labelWait.Name = "labelWait";
			this.labelWait.Size = new System.Drawing.Size(384, 23);
			this.labelWait.TabIndex = 134;
			this.labelWait.Text = "Please wait...";
			this.labelWait.Visible = false;
			// 
			// labelAd
			// 
			this.labelAd.Location = new System.Drawing.Point(10, 194);
			this.labelAd.Name = "labelAd";
			this.labelAd.Size = new System.Drawing.Size(386, 59);
			this.labelAd.TabIndex = 133;
			this.labelAd.Text = "With Bradevex, you can access mail wirelessly with your hosted BlackBerry® and ActiveSync solutions. Contact your administrator for more information.";
			this.labelAd.Visible = false;
			// 
			// pictureBoxProcessing
			// 
			this.pictureBoxProcessing.Location = new System.Drawing.Point(162, 61);
			this.pictureBoxProcessing.Name = "pictureBoxProcessing";
			this.pictureBoxProcessing.Size = new System.Drawing.Size(90, 90);
			this.pictureBoxProcessing.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxProcessing.TabIndex = 132;
			this.pictureBoxProcessing.TabStop = false;
			this.pictureBoxProcessing.Visible = false;
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 0;
			this.toolTip.ShowAlways = true;
			// 
			// labelRememberPasswordEnable
			// 
			this.labelRememberPasswordEnable.AutoSize = true;
			this.labelRememberPasswordEnable.Location = new System.Drawing.Point(26, 285);
			this.labelRememberPasswordEnable.Name = "labelRememberPasswordEnable";
			this.labelRememberPasswordEnable.Size = new System.Drawing.Size(41, 18);
			this.labelRememberPasswordEnable.TabIndex = 128;
			this.labelRememberPasswordEnable.Text = "Enable";
			this.labelRememberPasswordEnable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelRememberPasswordEnable.Visible = false;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(10, 183);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(344, 22);
			this.textBoxPassword.TabIndex = 122;
			this.textBoxPassword.Text = "";
			this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPasswordKeyDown);
			this.textBoxPassword.TextChanged += new System.EventHandler(this.OnPasswordChanged);
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.Location = new System.Drawing.Point(10, 159);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(60, 18);
			this.labelPassword.TabIndex = 125;
			this.labelPassword.Text = "Password:";
			// 
			// checkBoxRememberPassword
			// 
			this.checkBoxRememberPassword.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxRememberPassword.Location = new System.Drawing.Point(335, 213);
			this.checkBoxRememberPassword.Name = "checkBoxRememberPassword";
			this.checkBoxRememberPassword.Size = new System.Drawing.Size(19, 24);
			this.checkBoxRememberPassword.TabIndex = 124;
			this.checkBoxRememberPassword.CheckedChanged += new System.EventHandler(this.OnRememberPasswordChanged);
			// 
			// textBoxEmail
			// 
			this.textBoxEmail.Location = new System.Drawing.Point(10, 131);
			this.textBoxEmail.Name = "textBoxEmail";
			this.textBoxEmail.Size = new System.Drawing.Size(344, 22);
			this.textBoxEmail.TabIndex = 121;
			this.textBoxEmail.Text = "";
			this.textBoxEmail.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEmailKeyDown);
			this.textBoxEmail.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// labelRememberPasswordQuestion
			// 
			this.labelRememberPasswordQuestion.AutoSize = true;
			this.labelRememberPasswordQuestion.Location = new System.Drawing.Point(78, 284);
			this.labelRememberPasswordQuestion.Name = "labelRememberPasswordQuestion";
			this.labelRememberPasswordQuestion.Size = new System.Drawing.Size(10, 18);
			this.labelRememberPasswordQuestion.TabIndex = 135;
			this.labelRememberPasswordQuestion.Text = "?";
			this.labelRememberPasswordQuestion.Visible = false;
			// 
			// labelGuide
			// 
			this.labelGuide.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelGuide.Location = new System.Drawing.Point(10, 43);
			this.labelGuide.Name = "labelGuide";
			this.labelGuide.Size = new System.Drawing.Size(397, 48);
			this.labelGuide.TabIndex = 137;
			this.labelGuide.Text = "This program will assist you with connecting Microsoft Outlook to our hosted Exch" +
				"ange email service. Depending on your computer/ connection speed, it may take a" +
				" few minutes to complete.";
			// 
			// labelWelcome
			// 
			this.labelWelcome.AutoSize = true;
			this.labelWelcome.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.labelWelcome.ForeColor = System.Drawing.Color.Navy;
			this.labelWelcome.Location = new System.Drawing.Point(10, 10);
			this.labelWelcome.Name = "labelWelcome";
			this.labelWelcome.Size = new System.Drawing.Size(300, 23);
			this.labelWelcome.TabIndex = 138;
			this.labelWelcome.Text = "Welcome to Outlook Profiler Helper";
			// 
			// linkLabelEmail
			// 
			this.linkLabelEmail.AutoSize = true;
			this.linkLabelEmail.LinkArea = new System.Windows.Forms.LinkArea(0, 26);
			this.linkLabelEmail.LinkColor = System.Drawing.Color.Green;
			this.linkLabelEmail.Location = new System.Drawing.Point(10, 107);
			this.linkLabelEmail.Name = "linkLabelEmail";
			this.linkLabelEmail.Size = new System.Drawing.Size(160, 18);
			this.linkLabelEmail.TabIndex = 139;
			this.linkLabelEmail.TabStop = true;
			this.linkLabelEmail.Text = "Main/primary email address:";
			this.linkLabelEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnEmailClick);
			// 
			// linkLabelRememberPassword
			// 
			this.linkLabelRememberPassword.AutoSize = true;
			this.linkLabelRememberPassword.LinkArea = new System.Windows.Forms.LinkArea(0, 17);
			this.linkLabelRememberPassword.LinkColor = System.Drawing.Color.Green;
			this.linkLabelRememberPassword.Location = new System.Drawing.Point(209, 216);
			this.linkLabelRememberPassword.Name = "linkLabelRememberPassword";
			this.linkLabelRememberPassword.Size = new System.Drawing.Size(125, 18);
			this.linkLabelRememberPassword.TabIndex = 140;
			this.linkLabelRememberPassword.TabStop = true;
			this.linkLabelRememberPassword.Text = "Remember Password?";
			this.linkLabelRememberPassword.Click += new System.EventHandler(this.OnPasswordClick);
			// 
			// EnterCredentialsPage
			// 
			this.Controls.Add(this.labelGuide);
			this.Controls.Add(this.labelWelcome);
			this.Controls.Add(this.labelRememberPasswordQuestion);
			this.Controls.Add(this.labelRememberPasswordEnable);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelPassword);
			this.Controls.Add(this.checkBoxRememberPassword);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.labelWait);
			this.Controls.Add(this.pictureBoxProcessing);
			this.Controls.Add(this.linkLabelEmail);
			this.Controls.Add(this.linkLabelRememberPassword);
			this.Controls.Add(this.labelAd);
			this.Name = "EnterCredentialsPage";
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnLabelRememberPasswordClick(object sender, System.EventArgs e)
		{
			toolTip.Active = true;
		}

		private void OnEmailKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter moves focus to the password box only when the address passes CheckEmail;
			// otherwise the error icon stays and focus stays put.
			if (e.KeyCode == Keys.Enter)
				if(CheckEmail())
					textBoxPassword.Select();
		}

		private void OnPasswordKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in the password box takes the same path as the NEXT button.
			if (e.KeyCode == Keys.Enter)
				GoNext();
		}

		private void OnEmailClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// ShowDialog blocks until the dialog closes, and the using block disposes it
			// afterwards. The help link comes from the KbLinkPrimaryEmail setting.
			using (TooltipForm tooltipForm = new TooltipForm())
			{
				tooltipForm.TooltipTitle = "Main/Primary Email Address";
				tooltipForm.TooltipDescription = @"Your main/primary email address is the email address associated with your mailbox set-up by your admin which you will use to both send and receive messages. You will be able to receive, but not send messages using other email addresses.";
				tooltipForm.TooltipLink = MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.KbLinkPrimaryEmail];
				tooltipForm.ShowDialog(base.ParentForm);
			}

		}

		private void OnPasswordClick(object sender, EventArgs e)
		{
			// Same modal pattern as OnEmailClick, but no help link is set.
			using (TooltipForm tooltipForm = new TooltipForm())
			{
				tooltipForm.TooltipTitle = "Remember Password";
				tooltipForm.TooltipDescription = @"Remember Password functionality will automatically store your Outlook password in your Windows system thus preventing the need for you to enter in a password every time you run Outlook. Note: If multiple users will be using your computer under the same Windows profile, you may want to disable this feature to ensure that other users do not have access to your email.";
				tooltipForm.ShowDialog(base.ParentForm);
			}

		}

		#endregion

	}
}
