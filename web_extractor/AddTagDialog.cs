/*
 * A modal form that collects a tag name and one of five tag types. The constructor builds the
 * controls, then binds the type list to the list box. Ok copies the text box and the selected type
 * into the public fields name and type, then sets DialogResult to OK. Cancel leaves both fields
 * untouched.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using HtmlWebService;

namespace web_extractor
{
	/// <summary>
	/// Summary description for AddTagDialog.
	/// </summary>
	public class AddTagDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button ok;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label namelabel;
		private System.Windows.Forms.ListBox tagtype;
		private System.Windows.Forms.Label tagtypelabel;
		/// <summary>
		/// Set only by ok_Click, so after a cancel it keeps its previous or default value.
		/// </summary>
		public HtmlWebService.TagTypes type;
		public string name;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddTagDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// This must run after InitializeComponent, because tagtype is created there.
			ArrayList list=new ArrayList();
			list.Add(HtmlWebService.TagTypes.BUTTON);
			list.Add(HtmlWebService.TagTypes.FILE);
			list.Add(HtmlWebService.TagTypes.HIDDEN);
			list.Add(HtmlWebService.TagTypes.RESET);
			list.Add(HtmlWebService.TagTypes.TEXT);
			tagtype.DataSource=list;
			tagtype.SelectionMode=SelectionMode.One;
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
			this.ok = new System.Windows.Forms.Button();
			this.cancel = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.namelabel = new System.Windows.Forms.Label();
			this.tagtype = new System.Windows.Forms.ListBox();
			this.tagtypelabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ok
			// 
			this.ok.Location = new System.Drawing.Point(56, 144);
			this.ok.Name = "ok";
			this.ok.TabIndex = 0;
			this.ok.Text = "Ok";
			this.ok.Click += new System.EventHandler(this.ok_Click);
			// 
			// cancel
			// 
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point(216, 144);
			this.cancel.Name = "cancel";
			this.cancel.TabIndex = 1;
			this.cancel.Text = "cancel";
			this.cancel.Click += new System.EventHandler(this.cancel_Click);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(144, 24);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(168, 20);
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = "";
			// 
			// namelabel
			// 
			this.namelabel.Location = new System.Drawing.Point(24, 24);
			this.namelabel.Name = "namelabel";
			this.namelabel.TabIndex = 3;
			this.namelabel.Text = "Tag name";
			// 
			// tagtype
			// 
			this.tagtype.Location = new System.Drawing.Point(144, 56);
			this.tagtype.Name = "tagtype";
			this.tagtype.Size = new System.Drawing.Size(168, 56);
			this.tagtype.TabIndex = 4;
			// 
			// tagtypelabel
			// 
			this.tagtypelabel.Location = new System.Drawing.Point(24, 64);
			this.tagtypelabel.Name = "tagtypelabel";
			this.tagtypelabel.TabIndex = 5;
			this.tagtypelabel.Text = "Tag Type";
			// 
			// AddTagDialog
			// 
			this.AcceptButton = this.ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size(344, 182);
			this.Controls.Add(this.tagtypelabel);
			this.Controls.Add(this.tagtype);
			this.Controls.Add(this.namelabel);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.cancel);
			this.Controls.Add(this.ok);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddTagDialog";
			this.Text = "AddTagDialog";
			this.Load += new System.EventHandler(this.AddTagDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AddTagDialog_Load(object sender, System.EventArgs e)
		{
		
		}

		private void ok_Click(object sender, System.EventArgs e)
		{
			name=textBox1.Text;
			// SelectedItem is a boxed TagTypes value taken from the bound list, so the cast
			// unboxes it.
			type=(TagTypes)tagtype.SelectedItem;
			// Setting DialogResult on a modal form closes the form and returns this value from
			// ShowDialog.
			this.DialogResult=System.Windows.Forms.DialogResult.OK;
		}

		private void cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=System.Windows.Forms.DialogResult.Cancel;

		}
	}
}
