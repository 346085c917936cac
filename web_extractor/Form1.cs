/*
 * Windows Forms tool that loads a web page, lists its forms and scripts, lets the user choose
 * values for each form's tags, and posts the chosen form. get URL fills an HTMLSet and binds the
 * form list. Choosing a form sets currformind and binds its tag list. Choosing a tag sets currind
 * and shows that tag's values and selections. The select, clear and add buttons change the
 * selections of that tag, and submit posts the form and writes the response into the embedded
 * browser. All handlers share these index fields, so a page must be loaded before the form and tag
 * buttons act.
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
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button geturl;
		/// <summary>
		/// Holds the page from the latest get URL. Its "script" and "file" results fill the Scripts
		/// box.
		/// </summary>
		HTMLSet webpage;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label javalabel;
		private System.Windows.Forms.RichTextBox script_display;
		private System.Windows.Forms.Button submit;
		/// <summary>
		/// FormTag objects of the loaded page, in the order getFormList returns them; formlistbox
		/// entry i stands for formlist[i].
		/// </summary>
		private System.Collections.ArrayList formlist;
		/// <summary>
		/// Tag names of the current form. taglistbox is bound to this list, so its SelectedIndex
		/// indexes into it.
		/// </summary>
		private System.Collections.ArrayList taglist;
		private System.Windows.Forms.Label tagtypelabel;
		private AxSHDocVw.AxWebBrowser WebBrowser;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox taglistbox;
		private System.Windows.Forms.ListBox vallist;
		private System.Windows.Forms.ListBox selectedlist;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button clearselect;
		private System.Windows.Forms.Button addselection;
		private System.Windows.Forms.Button select;
		/// <summary>
		/// Index into taglist of the tag being edited. It is set only when the taglistbox selection
		/// changes.
		/// </summary>
		int currind;
		/// <summary>
		/// Index into formlist of the form on screen, or -1 before any page has loaded.
		/// </summary>
		int currformind=-1;
		private System.Windows.Forms.Button addtag;
		private System.Windows.Forms.TextBox gpurl;
		private System.Windows.Forms.Label urllabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox submit_method;
        private System.Windows.Forms.ListBox formlistbox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.MainMenu mainMenu3;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem4;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here. The base call disposes the form and
			// its child controls.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.geturl = new System.Windows.Forms.Button();
			this.vallist = new System.Windows.Forms.ListBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.script_display = new System.Windows.Forms.RichTextBox();
			this.javalabel = new System.Windows.Forms.Label();
			this.submit = new System.Windows.Forms.Button();
			this.taglistbox = new System.Windows.Forms.ListBox();
			this.tagtypelabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.selectedlist = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.clearselect = new System.Windows.Forms.Button();
			this.addselection = new System.Windows.Forms.Button();
			this.select = new System.Windows.Forms.Button();
			this.addtag = new System.Windows.Forms.Button();
			this.gpurl = new System.Windows.Forms.TextBox();
			this.urllabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.submit_method = new System.Windows.Forms.TextBox();
			this.formlistbox = new System.Windows.Forms.ListBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.mainMenu3 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.WebBrowser = new AxSHDocVw.AxWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.WebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(216, 8);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(256, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			// 
			// geturl
			// 
			this.geturl.Location = new System.Drawing.Point(488, 8);
			this.geturl.Name = "geturl";
			this.geturl.TabIndex = 1;
			this.geturl.Text = "get URL";
			this.geturl.Click += new System.EventHandler(this.geturl_Click);
			// 
			// vallist
			// 
			this.vallist.Location = new System.Drawing.Point(456, 112);
			this.vallist.Name = "vallist";
			this.vallist.Size = new System.Drawing.Size(176, 56);
			this.vallist.TabIndex = 8;
			// 
			// textBox2
			// 
			this.textBox2.Location = new System.Drawing.Point(424, 280);
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new System.Drawing.Size(184, 20);
			this.textBox2.TabIndex = 9;
			this.textBox2.Text = "";
			// 
			// script_display
			// 
			this.script_display.Location = new System.Drawing.Point(8, 224);
			this.script_display.Name = "script_display";
			this.script_display.Size = new System.Drawing.Size(384, 88);
			this.script_display.TabIndex = 10;
			this.script_display.Text = "";
			// 
			// javalabel
			// 
			this.javalabel.Location = new System.Drawing.Point(16, 200);
			this.javalabel.Name = "javalabel";
			this.javalabel.Size = new System.Drawing.Size(128, 23);
			this.javalabel.TabIndex = 11;
			this.javalabel.Text = "Scripts";
			// 
			// submit
			// 
			this.submit.Location = new System.Drawing.Point(224, 320);
			this.submit.Name = "submit";
			this.submit.TabIndex = 13;
			this.submit.Text = "submit";
			this.submit.Click += new System.EventHandler(this.submit_Click);
			// 
			// taglistbox
			// 
			this.taglistbox.Location = new System.Drawing.Point(200, 136);
			this.taglistbox.Name = "taglistbox";
			this.taglistbox.Size = new System.Drawing.Size(168, 56);
			this.taglistbox.TabIndex = 14;
			this.taglistbox.SelectedIndexChanged += new System.EventHandler(this.taglistbox_SelectedIndexChanged);
			// 
			// tagtypelabel
			// 
			this.tagtypelabel.Location = new System.Drawing.Point(432, 256);
			this.tagtypelabel.Name = "tagtypelabel";
			this.tagtypelabel.Size = new System.Drawing.Size(184, 23);
			this.tagtypelabel.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(192, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 16;
			this.label1.Text = "Form Tags";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// selectedlist
			// 
			this.selectedlist.Location = new System.Drawing.Point(456, 184);
			this.selectedlist.Name = "selectedlist";
			this.selectedlist.Size = new System.Drawing.Size(176, 56);
			this.selectedlist.TabIndex = 17;
			this.selectedlist.SelectedIndexChanged += new System.EventHandler(this.selectedlist_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(384, 96);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 24);
			this.label2.TabIndex = 18;
			this.label2.Text = "Values";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(376, 160);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 19;
			this.label3.Text = "Selected";
			// 
			// clearselect
			// 
			this.clearselect.Location = new System.Drawing.Point(376, 184);
			this.clearselect.Name = "clearselect";
			this.clearselect.Size = new System.Drawing.Size(64, 32);
			this.clearselect.TabIndex = 20;
			this.clearselect.Text = "Clear Selection";
			this.clearselect.Click += new System.EventHandler(this.clearselect_Click);
			// 
			// addselection
			// 
			this.addselection.Location = new System.Drawing.Point(608, 280);
			this.addselection.Name = "addselection";
			this.addselection.Size = new System.Drawing.Size(40, 23);
			this.addselection.TabIndex = 21;
			this.addselection.Text = "add";
			this.addselection.Click += new System.EventHandler(this.addselection_Click);
			// 
			// select
			// 
			this.select.Location = new System.Drawing.Point(376, 128);
			this.select.Name = "select";
			this.select.Size = new System.Drawing.Size(64, 23);
			this.select.TabIndex = 22;
			this.select.Text = "select ";
			this.select.Click += new System.EventHandler(this.select_Click);
			// 
			// addtag
			// 
			this.addtag.Location = new System.Drawing.Point(272, 104);
			this.addtag.Name = "addtag";
			this.addtag.TabIndex = 23;
			this.addtag.Text = "Add Tag";
			this.addtag.Click += new System.EventHandler(this.addtag_Click);
			// 
			// gpurl
			// 
			this.gpurl.Location = new System.Drawing.Point(120, 48);
			this.gpurl.Name = "gpurl";
			this.gpurl.Size = new System.Drawing.Size(232, 20);
			this.gpurl.TabIndex = 24;
			this.gpurl.Text = "";
			// 
			// urllabel
			// 
			this.urllabel.Location = new System.Drawing.Point(8, 48);
			this.urllabel.Name = "urllabel";
			this.urllabel.TabIndex = 25;
			this.urllabel.Text = "get /post URL";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(392, 48);
			this.label4.Name = "label4";
			this.label4.TabIndex = 26;
			this.label4.Text = "submit method";
			// 
			// submit_method
			// 
			this.submit_method.Location = new System.Drawing.Point(504, 48);
			this.submit_method.Name = "submit_method";
			this.submit_method.TabIndex = 27;
			this.submit_method.Text = "";
			// 
			// formlistbox
			// 
			this.formlistbox.Location = new System.Drawing.Point(16, 136);
			this.formlistbox.Name = "formlistbox";
			this.formlistbox.Size = new System.Drawing.Size(160, 56);
			this.formlistbox.TabIndex = 28;
			this.formlistbox.SelectedIndexChanged += new System.EventHandler(this.formlistbox_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 112);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(144, 16);
			this.label5.TabIndex = 29;
			this.label5.Text = "Form List";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(32, 344);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(144, 16);
			this.label6.TabIndex = 30;
			this.label6.Text = "Result";
			// 
			// mainMenu3
			// 
			this.mainMenu3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem2});
			this.mainMenu3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem3});
			this.menuItem1.Text = "&File";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "&Exit";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem4});
			this.menuItem2.Text = "&Help";
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 0;
			this.menuItem4.Text = "&About";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
			// 
			// WebBrowser
			// 
			this.WebBrowser.Enabled = true;
			this.WebBrowser.Location = new System.Drawing.Point(24, 360);
			this.WebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("WebBrowser.OcxState")));
			this.WebBrowser.Size = new System.Drawing.Size(592, 150);
			this.WebBrowser.TabIndex = 31;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(656, 521);
			this.Controls.Add(this.WebBrowser);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.formlistbox);
			this.Controls.Add(this.submit_method);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.urllabel);
			this.Controls.Add(this.gpurl);
			this.Controls.Add(this.addtag);
			this.Controls.Add(this.select);
			this.Controls.Add(this.addselection);
			this.Controls.Add(this.clearselect);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.selectedlist);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tagtypelabel);
			this.Controls.Add(this.taglistbox);
			this.Controls.Add(this.submit);
			this.Controls.Add(this.javalabel);
			this.Controls.Add(this.script_display);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.vallist);
			this.Controls.Add(this.geturl);
			this.Controls.Add(this.textBox1);
			this.Menu = this.mainMenu3;
			this.Name = "Form1";
			this.Text = "WebExtractor (test version)";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.WebBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The STAThread attribute puts this thread in a single-threaded apartment, which the
			// ActiveX browser control needs. Run returns when the form closes.
			Application.Run(new Form1());
		}

		private void geturl_Click(object sender, System.EventArgs e)
		{
			string tagname;
			string pattern;
			string tagname2;
			string pattern2;
			// -1 tells formlistbox_SelectedIndexChanged not to write the text boxes back into a
			// form from the previous page. Binding the new list below raises that event.
			currformind=-1;
			// Each load uses a new HTMLSet, and both patterns are registered on it before the page
			// is fetched.
			webpage=new HTMLSet();
			try{
				tagname="script";
				// Captures the body between script tags. [\w\W]*? also spans newlines and stops at
				// the first closing tag.
				pattern="<\\s*script[^>]*>([\\w\\W]*?)</script\\s*>";
				tagname2="file";
				// Captures the src value of a script tag, with or without a quote. For <script
				// src="a.js"> it yields a.js, because the capture stops at a quote, whitespace or
				// >.
				pattern2="<script\\s*[^>]*src=\"?([^\"\\s>]*)[^>]*>";
				webpage.addHTMLTag(tagname,pattern);
				// "script" and "file" are the keys that getHTMLTags reads back below.
				webpage.addHTMLTag(tagname2,pattern2);
				// Fetches the address typed in textBox1. The form list and tag results below are
				// read from this fetch.
				webpage.getUrlData(textBox1.Text);
				formlist=webpage.getFormList();
				ArrayList formlistind=new ArrayList();
				// Shows 1-based numbers. Listbox index i still maps to formlist[i].
				for(int i=0;i<formlist.Count;i++)
				{
					formlistind.Add(i+1);
				}
				// Binding selects the first entry and raises SelectedIndexChanged, which loads
				// that form's tags, address and method.
				formlistbox.DataSource=formlistind;

				
				// Each call returns the texts captured for one of the two keys registered above.
				ArrayList script_list=webpage.getHTMLTags("script");
				ArrayList files_list=webpage.getHTMLTags("file");
				// Inline scripts come first, then external file matches. Each entry is followed by
				// a separator line.
				string script_out="";
				foreach (string script_res in script_list)
				{
					script_out+=script_res;
					script_out+="\n------------------------------------------\n";
				}
				foreach (string script_res in files_list)
				{
					script_out+=script_res;
					script_out+="\n------------------------------------------\n";
				}
				script_display.Text=script_out;
			}catch(Exception e2)
			{
				// Any failure while fetching or parsing ends up here, whatever its cause.
				MessageBox.Show(this,"Incorrect URL, Or Connection error\n"+e2.Message);
			}
     										
		}

		private void submit_Click(object sender, System.EventArgs e)
		{
			if(currformind<0) return;
			// Copies the text box values into the form first, so edits are sent without switching
			// forms.
			FormTag tempform=(FormTag)formlist[currformind];
            tempform.setFormMethod(submit_method.Text);
			tempform.setFormURL(gpurl.Text);
			string res;
			try
			{
				// Posts the form and returns the response as a string, which is written into the
				// browser below.
				res=tempform.postURL();
			}
			catch(Exception e2)
			{
				// A refused connection or a wrong address ends in a message, as with get URL.
				MessageBox.Show(this,"Incorrect URL, Or Connection error\n"+e2.Message);
				return;
			}
			object o=null;
			// Loads a blank page so the browser has a document. It is then cleared and the
			// response HTML is written into it.
			WebBrowser.Navigate("about:blank", ref o, ref o, ref o, ref o );
			mshtml.IHTMLDocument2 doc = ((mshtml.IHTMLDocument2)(WebBrowser.Document));
			doc.clear();
			doc.write(new Object[]{res});
			doc.close();

		}

		/// <summary>
		/// Runs on user clicks and also when formlistbox_SelectedIndexChanged or addtag_Click
		/// rebinds taglistbox. It reads formlist[currformind], so a form must be loaded first.
		/// </summary>
		private void taglistbox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FormTag tempform=(FormTag)formlist[currformind];
			// currind is reused by the select, clear and add handlers.
			currind=taglistbox.SelectedIndex;
			// The label shows the tag type and the bool from isMultiSelect, in the form "TYPE:...
			// MULTI:True".
			tagtypelabel.Text="TYPE:"+tempform.getTagType((string)taglist[currind])+
				" MULTI:"+tempform.isMultiSelect((string)taglist[currind]);
			// Both lists are rebound from the form, so they show the selections and possible
			// values stored for this tag.
			selectedlist.DataSource=tempform.getTagSelections((string)taglist[currind]);
			vallist.DataSource=tempform.getTagValues((string)taglist[currind]);
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
		
		}

		private void select_Click(object sender, System.EventArgs e)
		{
			// -1 is no form loaded, or no value highlighted.
			if(currformind<0 || vallist.SelectedIndex<0) return;
			FormTag tempform=(FormTag)formlist[currformind];
			// currind is the tag picked last in taglistbox.
			string tname=(string)taglist[currind];
			ArrayList val=tempform.getTagValues(tname);
			// vallist is bound to this same list, so its SelectedIndex points into val.
			tempform.SelectValue(tname,(string)val[vallist.SelectedIndex]);
			selectedlist.DataSource=tempform.getTagSelections(tname);
		}

		private void clearselect_Click(object sender, System.EventArgs e)
		{
			if(currformind<0) return;
			FormTag tempform=(FormTag)formlist[currformind];
			string tname=(string)taglist[currind];
			tempform.ClearSelections(tname);
			selectedlist.DataSource=tempform.getTagSelections(tname);
		}

		private void addselection_Click(object sender, System.EventArgs e)
		{
			if(currformind<0) return;
			FormTag tempform=(FormTag)formlist[currformind];
			string tname=(string)taglist[currind];
			// Takes free text from textBox2, so a value that vallist does not offer can still be
			// selected.
			tempform.SelectValue(tname,textBox2.Text);
			selectedlist.DataSource=tempform.getTagSelections(tname);
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

		private void addtag_Click(object sender, System.EventArgs e)
		{
			if(currformind<0) return;
			FormTag tempform=(FormTag)formlist[currformind];
			AddTagDialog atd=new AddTagDialog();
			if(atd.ShowDialog()==DialogResult.OK)
			{
				// AddTag runs only when the dialog returns OK, with the name and type entered in
				// it.
				tempform.AddTag(atd.name,atd.type);
			}
			// Re-read even after Cancel; rebinding refreshes the tag list box.
			taglist=tempform.getTagList();
			taglistbox.DataSource=taglist;
		}

		private void selectedlist_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Runs on user clicks and when geturl_Click binds a new list.
		/// </summary>
		private void formlistbox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FormTag tempform;
			// Saves the address and method of the form being left before switching.
			if(currformind!=-1)
			{
				tempform=(FormTag)formlist[currformind];
				tempform.setFormMethod(submit_method.Text);
				tempform.setFormURL(gpurl.Text);
			}
			// currformind is stored before taglistbox is bound, because that binding raises
			// taglistbox_SelectedIndexChanged, which reads currformind.
			currformind=formlistbox.SelectedIndex;
			tempform=(FormTag)formlist[currformind];
			taglist=tempform.getTagList();
			taglistbox.DataSource=taglist;
			// Clears the type and free-text values that belong to the previous form's tag.
			tagtypelabel.Text="";
			textBox2.Text="";
			gpurl.Text=tempform.getFormURL();
			submit_method.Text=tempform.getFormMethod();
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
            // Disposing the main form closes it and ends Application.Run.
            Dispose();
		}

		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show(this,"Web Extraction Toolkit Programmed by Jane Example (c) 2005 www.sample-vendor.example"); 
		}
	}
}
