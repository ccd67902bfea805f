/*
 * Base user control for one page shown inside a PageContainer. AddButton builds the page's
 * buttons, and the container reads Buttons and DefaultButton each time it shows the page. AddPage
 * in the container sets PageContainer, and OnCloseClicked relies on that link being set.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using WELVILIA.Helper;
using WELVILIA.Framework;

namespace WELVILIA.Framework
{
	public class Page : UserControl
	{
		private Button defaultButton;
		/// <summary>
		/// Buttons in the order AddButton created them; the container adds them to its button panel
		/// in this order.
		/// </summary>
		private ArrayList buttons = new ArrayList();
		private PageContainer container;

		private System.ComponentModel.Container components = null;

		public Page()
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
			this.BackColor = System.Drawing.Color.White;
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "Page";
			this.Size = new System.Drawing.Size(417, 320);
		}
		#endregion

		public System.Windows.Forms.Button [] Buttons
		{
			get
			{
				// ToArray builds a new array on every read, so callers cannot change the internal
				// list through the result.
				return buttons.ToArray(typeof(Button)) as Button [];
			}
		}

		public System.Windows.Forms.Button DefaultButton
		{
			get
			{
				return defaultButton;
			}
			set
			{
				defaultButton = value;
			}
		}

		public PageContainer PageContainer
		{
			get
			{
				return container;
			}
			set
			{
				container = value;
			}
		}

		public System.Windows.Forms.Button AddButton(string name, System.EventHandler click)
		{
			Button button = Resource.GetButton(name);

			button.Name = name;
			// The logging handler is attached before the caller's handler, so each click is logged
			// before the page's own action runs.
			button.Click += new System.EventHandler(this.OnButtonClick4Log);
			button.Click += new System.EventHandler(click);
			buttons.Add(button);

			return button;
		}

		private void OnButtonClick4Log(object sender, EventArgs e)
		{
			Button button = sender as Button;
			if (button != null)
				Logging.WriteLine("User click [{0}] button on page [{1}]", button.Name, this.Name);
		}

		protected void OnCloseClicked(object sender, EventArgs e)
		{
			// Passing true leaves ReadyToClose false on the main form, so the close goes through
			// the form's prompt path. This needs PageContainer to be set already, which AddPage
			// does.
			this.PageContainer.Exit(true);
		}
	}
}
