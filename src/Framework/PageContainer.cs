using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using WELVILIA.Helper;

namespace WELVILIA.Framework
{
	/// <summary>
	/// Hosts every page, filling the area above a bottom-docked button panel. Only one page is
	/// visible at a time.
	/// </summary>
	public class PageContainer : System.Windows.Forms.Panel
	{
		private System.Windows.Forms.Panel buttonPanel;
		private Page currentPage;
		private Hashtable pages = new Hashtable();

		private System.ComponentModel.Container components = null;
		private delegate void DelegateCloseMe();

		public PageContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // buttonPanel
            //
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 320);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(552, 48);
            this.buttonPanel.TabIndex = 0;
            //
            // PageContainer
            //
			this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.buttonPanel);
            this.Name = "PageContainer";
            this.Size = new System.Drawing.Size(552, 368);
            this.ResumeLayout(false);

		}
		#endregion

		public Page CurrentPage
		{
			get
			{
				return currentPage;
			}
		}

		public void AddPage(String name, Page page) 
		{
			//
			//  add this page to the collection
			//
			page.Visible = false;
			this.Controls.Add(page);

			page.Name = name;
			page.Location = new Point(0, 0);
			page.Dock = DockStyle.Fill;
			page.PageContainer = this;
           
			// Hashtable.Add throws on a duplicate name, so each page name may be registered only
			// once.
			pages.Add(name, page);
		}

		/// <summary>
		/// This method creates the page, registers it with
		/// the PageContainer and then shows the page.
		/// </summary>
		public void ShowPage(Type type) 
		{
			// Pages are keyed by the type's full name and made once, so going back to a page
			// reuses the same instance and its state.
			if (pages.ContainsKey(type.FullName) == false)
			{
				// Passing true to CreateInstance allows a non-public parameterless constructor.
				AddPage(type.FullName, Activator.CreateInstance(type, true) as Page);
			}
			ShowPage(type.FullName);
		}

		/// <summary>
		/// This method show the page that's already been
		/// registered with the PageContainer.
		/// </summary>
		public void ShowPage(string name) 
		{
			this.SuspendLayout();

			//
			//  check to see if we need to hide the last page
			//
			if (currentPage != null) 
			{
				//
				//  hide the old page
				//
				this.currentPage.Hide();

				//  remove the buttons
				foreach (Control control in this.buttonPanel.Controls)
				{
					// The handler is removed before the panel is cleared, so hidden pages' buttons
					// no longer rearrange the panel.
					if (control is Button)
						control.VisibleChanged -= new EventHandler(this.OnButtonVisibleChanged);
				}

				// Clearing removes the buttons from the panel but does not dispose them. They
				// still belong to their page and come back on its next show.
				buttonPanel.Controls.Clear();
			}

			//  add the new buttons
			if (pages.ContainsKey(name))
			{
				Page page = pages[name] as Page;
				if (page != null)
				{
					foreach (Button button in page.Buttons)
					{
						button.VisibleChanged += new EventHandler(this.OnButtonVisibleChanged);
						buttonPanel.Controls.Add(button);
					}
					// Buttons are arranged before the page is shown, so the first paint already
					// has its final layout.
					ArrangeButtons();

					if (page.DefaultButton != null)
						page.DefaultButton.Select();

					//
					//  set the current page and show it
					//
					currentPage = page;
					currentPage.Show();

					Logging.WriteLine("Page [{0}] display", currentPage.Name);
					currentPage.Focus();
				}
			}
			this.ResumeLayout();
		}

		private void OnButtonVisibleChanged(object sender, EventArgs e)
		{
			this.ArrangeButtons();
		}

		private void ArrangeButtons()
		{
			// Buttons are right-aligned with 10 px after each one. For example, a width of 552
			// with two visible 75 px buttons starts at 552 - 170 = 382.
			int x = this.Width;
			foreach (Control control in this.buttonPanel.Controls)
			{
				Button button = control as Button;
				if ((button != null) && (button.Visible))
				{
					// Hidden buttons are skipped in both passes, so they take no space. Toggling
					// Visible relayouts through OnButtonVisibleChanged.
					x -= button.Width + 10;
				}
			}
			foreach (Control control in this.buttonPanel.Controls)
			{
				Button button = control as Button;
				if ((button != null) && (button.Visible))
				{
					button.Location = new Point(x, (this.buttonPanel.Height - button.Height) / 2);
					x += (button.Width + 10);
				}
			}
		}

		public void Exit(bool prompt)
		{
			MainForm mainform = this.Parent as MainForm;
			if (mainform != null)
			{
				// prompt = true means the form is not yet ready to close, so MainForm can ask the
				// user first.
				mainform.ReadyToClose = !prompt;
				mainform.CloseMe();
			}
		}

		public void EnableClose(bool enable)
		{
			MainForm mainform = this.Parent as MainForm;
			if (mainform != null)
			{
				mainform.EnableClose(enable);
			}
		}
	}
}
