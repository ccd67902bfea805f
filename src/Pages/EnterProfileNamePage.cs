/*
 * Collects and checks a new profile name and a cached-mode choice on a wizard page, then hands
 * them to BusinessLogic. The constructor loads the stored name and checkbox state and runs the
 * name check once. Each edit re-runs CheckProfileName, which updates the note and the error icon.
 * Proceed or Enter calls GoNext, which checks the name again before storing it. Cancel returns to
 * OverwriteProfilePage, and the checkbox writes straight to BusinessLogic.EnableCachedMode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WELVILIA.Helper;

namespace WELVILIA.Pages
{
	public class EnterProfileNamePage : WELVILIA.Framework.Page
	{
		private Label labelNote;
		private Label label2;
		private TextBox textBoxProfileName;
		private ErrorProvider errorProvider;
		private CheckBox checkBoxCachedExchangeMode;
		private ToolTip toolTip;
		private Label labelCachedExchangeModeQuestion;
		private Label labelNoteNote;
		private LinkLabel linkLabelProfileName;
		private LinkLabel linkLabelCachedMode;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public EnterProfileNamePage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			AddButton("CANCEL", new EventHandler(OnGoBackClick));
			// Proceed becomes the page's default button; Cancel does not.
			this.DefaultButton = AddButton("PROCEED", new EventHandler(OnGoClick));

			// Setting Text raises TextChanged only when the value differs, so the check also runs
			// here: the note and error show at once for the stored name, even an empty one.
			textBoxProfileName.Text = BusinessLogic.ProfileName;
			CheckProfileName();
			// When cached mode is unavailable, its controls are hidden, but the checkbox still
			// takes the stored EnableCachedMode value.
			linkLabelCachedMode.Visible = BusinessLogic.CacheModeAvailable;
			labelCachedExchangeModeQuestion.Visible = BusinessLogic.CacheModeAvailable;
			checkBoxCachedExchangeMode.Visible = BusinessLogic.CacheModeAvailable;
			checkBoxCachedExchangeMode.Checked = BusinessLogic.EnableCachedMode;
		}

		private void OnGoClick(object sender, EventArgs e)
		{
			GoNext();
		}

		private void GoNext()
		{
			// If the check fails, nothing is stored and the page stays open with its error
			// showing. Otherwise the trimmed name is saved before FromCheckProfileExist runs, so
			// that call sees the new value.
			if (CheckProfileName())
			{
				BusinessLogic.ProfileName = textBoxProfileName.Text.Trim();
				BusinessLogic.FromCheckProfileExist(PageContainer);
			}
		}

		private void OnGoBackClick( object sender, EventArgs e )
		{
			PageContainer.ShowPage( typeof( OverwriteProfilePage ) );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void OnTextChanged( object sender, EventArgs e )
		{
			CheckProfileName();
		}

		/// <summary>
		/// Returns true only when the trimmed name has 1 to 63 characters. Every call also
		/// refreshes the note text and the error icon, so it is the only place these are set.
		/// </summary>
		private bool CheckProfileName()
		{
			bool bSuccess = false;

			// Layout is paused while the label text and error change, and resumed below on every
			// path.
			SuspendLayout();

			string value = textBoxProfileName.Text.Trim();
			if (value.Length < 64)
			{
				// An empty name ends the note with a period. A 40-character name shows only its
				// first 32 characters followed by "...".
				labelNote.Text = Resource.GetString("TEMPLATE_PROFILENAME_NOTE") +
					(value.Length == 0 ? "." : string.Format(", “{0}”.", (value.Length <= 32 ? value : value.Substring(0, 32) + "...")));

				if (value.Length == 0)
				{
					errorProvider.SetError(textBoxProfileName, Resource.GetString("IDS_PROFILENAME_ENTER"));
				}
				else
				{
					errorProvider.SetError(textBoxProfileName, "");
					bSuccess = true;
				}
			}
			else 
			{
				// The note text is left as it was when the name is too long.
				errorProvider.SetError(textBoxProfileName, Resource.GetString("IDS_PROFILENAME_TOOLONG"));
			}

			ResumeLayout();
			return bSuccess;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			BusinessLogic.EnableCachedMode = checkBoxCachedExchangeMode.Checked;
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.labelNote = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxProfileName = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.checkBoxCachedExchangeMode = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.labelCachedExchangeModeQuestion = new System.Windows.Forms.Label();
			this.labelNoteNote = new System.Windows.Forms.Label();
			this.linkLabelProfileName = new System.Windows.Forms.LinkLabel();
			this.linkLabelCachedMode = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// labelNote
			// 
			this.labelNote.Location = new System.Drawing.Point(48, 66);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(346, 31);
			this.labelNote.TabIndex = 122;
			this.labelNote.Text = "This will create a completely new profile for you in Outlook entitled, “[VARIABLE" +
				" NAME]”";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.Navy;
			this.label2.Location = new System.Drawing.Point(10, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(204, 23);
			this.label2.TabIndex = 121;
			this.label2.Text = "Enter New Profile Name";
			// 
			// textBoxProfileName
			// 
			this.textBoxProfileName.Location = new System.Drawing.Point(10, 104);
			this.textBoxProfileName.MaxLength = 63;
			this.textBoxProfileName.Name = "textBoxProfileName";
			this.textBoxProfileName.Size = new System.Drawing.Size(365, 22);
			this.textBoxProfileName.TabIndex = 120;
			this.textBoxProfileName.Text = "";
			this.textBoxProfileName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnProfileNameKeyDown);
			this.textBoxProfileName.TextChanged += new System.EventHandler(this.OnTextChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// checkBoxCachedExchangeMode
			// 
			this.checkBoxCachedExchangeMode.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.checkBoxCachedExchangeMode.Checked = true;
			this.checkBoxCachedExchangeMode.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCachedExchangeMode.Location = new System.Drawing.Point(357, 137);
			this.checkBoxCachedExchangeMode.Name = "checkBoxCachedExchangeMode";
			this.checkBoxCachedExchangeMode.Size = new System.Drawing.Size(19, 17);
			this.checkBoxCachedExchangeMode.TabIndex = 123;
			this.checkBoxCachedExchangeMode.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.checkBoxCachedExchangeMode.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
			// 
			// toolTip
			// 
			this.toolTip.AutomaticDelay = 0;
			this.toolTip.ShowAlways = true;
			// 
			// labelCachedExchangeModeQuestion
			// 
			this.labelCachedExchangeModeQuestion.AutoSize = true;
			this.labelCachedExchangeModeQuestion.Location = new System.Drawing.Point(349, 136);
			this.labelCachedExchangeModeQuestion.Name = "labelCachedExchangeModeQuestion";
			this.labelCachedExchangeModeQuestion.Size = new System.Drawing.Size(10, 18);
			this.labelCachedExchangeModeQuestion.TabIndex = 128;
			this.labelCachedExchangeModeQuestion.Text = "?";
			this.labelCachedExchangeModeQuestion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelNoteNote
			// 
			this.labelNoteNote.AutoSize = true;
			this.labelNoteNote.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelNoteNote.Location = new System.Drawing.Point(10, 66);
			this.labelNoteNote.Name = "labelNoteNote";
			this.labelNoteNote.Size = new System.Drawing.Size(39, 18);
			this.labelNoteNote.TabIndex = 129;
			this.labelNoteNote.Text = "Note:";
			// 
			// linkLabelProfileName
			// 
			this.linkLabelProfileName.AutoSize = true;
			this.linkLabelProfileName.LinkArea = new System.Windows.Forms.LinkArea(15, 12);
			this.linkLabelProfileName.LinkColor = System.Drawing.Color.Green;
			this.linkLabelProfileName.Location = new System.Drawing.Point(10, 42);
			this.linkLabelProfileName.Name = "linkLabelProfileName";
			this.linkLabelProfileName.Size = new System.Drawing.Size(200, 18);
			this.linkLabelProfileName.TabIndex = 130;
			this.linkLabelProfileName.TabStop = true;
			this.linkLabelProfileName.Text = "Enter your new profile name below.";
			this.linkLabelProfileName.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnProfileNameClick);
			// 
			// linkLabelCachedMode
			// 
			this.linkLabelCachedMode.AutoSize = true;
			this.linkLabelCachedMode.LinkArea = new System.Windows.Forms.LinkArea(7, 20);
			this.linkLabelCachedMode.LinkColor = System.Drawing.Color.Green;
			this.linkLabelCachedMode.Location = new System.Drawing.Point(174, 136);
			this.linkLabelCachedMode.Name = "linkLabelCachedMode";
			this.linkLabelCachedMode.Size = new System.Drawing.Size(180, 18);
			this.linkLabelCachedMode.TabIndex = 131;
			this.linkLabelCachedMode.TabStop = true;
			this.linkLabelCachedMode.Text = "Enable Cached Exchange Mode?";
			this.linkLabelCachedMode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnCachedClick);
			// 
			// EnterProfileNamePage
			// 
			this.Controls.Add(this.labelNoteNote);
			this.Controls.Add(this.labelCachedExchangeModeQuestion);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxProfileName);
			this.Controls.Add(this.checkBoxCachedExchangeMode);
			this.Controls.Add(this.linkLabelProfileName);
			this.Controls.Add(this.linkLabelCachedMode);
			this.Name = "EnterProfileNamePage";
			this.ResumeLayout(false);

		}

		private void OnProfileNameKeyDown(object sender, KeyEventArgs e)
		{
			// Pressing Enter in the text box follows the same path as clicking Proceed.
			if (e.KeyCode == Keys.Enter)
			{
				GoNext();
			}
		}

		private void OnProfileNameClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The dialog is modal to the parent form and is disposed when it closes.
			using (TooltipForm tooltipForm = new TooltipForm())
			{
				tooltipForm.TooltipTitle = "Profile Name";
				tooltipForm.TooltipDescription = "A profile is what Outlook uses to remember which email accounts you use and " +
					"where the data for each account is stored. This name will only be viewable by " +
					"you.";

				tooltipForm.ShowDialog(this.ParentForm);
			}
		}

		private void OnCachedClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			using (TooltipForm tooltipForm = new TooltipForm())
			{
				tooltipForm.TooltipTitle = "Cached Exchange Mode";
				tooltipForm.TooltipDescription = "Cached Exchange Mode may improve the performance of Outlook on some internet connections. Cached Exchange Mode creates a local copy of the data stored on the Exchange Server. Outlook accesses this cached copy for most operations, speeding response times. Outlook and the Exchange Server synchronize the local and server data periodically.";
				// The help link comes from the settings manager rather than a string in this file.
				tooltipForm.TooltipLink = MapiAdminTest.SettingsManager.Instance[MapiAdminTest.SettingType.KbLinkCachedMode];

				tooltipForm.ShowDialog(this.ParentForm);
			}
		}
	}
}
