/*
 * Runs the main window through its buttons, list boxes and menu, with each test getting its own
 * window and test site, built as fields and torn down in Dispose. Helpers find controls by name
 * anywhere in the window, click buttons and pump messages, and answer modal windows through a
 * polling timer that must be started before the click that opens them. Pages come from TestSite,
 * and the reply to a submit is read back as the text of the browser control.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxSHDocVw;
using web_extractor;
using Xunit;

namespace WebExtractor.Tests
{
	/// <summary>
	/// Drives the main window as a person would; these run under Xvfb where there is no display.
	/// </summary>
	public class Form1Tests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets a fresh site and window.
		/// </summary>
		private TestSite site = new TestSite();
		private Form1 form = new Form1();

		public Form1Tests()
		{
			// Showing the window makes it visible and puts it in Application.OpenForms, where
			// Answer tells it apart from any window opened over it.
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
			site.Dispose();
		}

		private T Find<T>(string name) where T : Control
		{
			// Searches nested containers too; Single throws unless exactly one control has the
			// name.
			return (T)form.Controls.Find(name, true).Single();
		}

		private void Click(string button)
		{
			Find<Button>(button).PerformClick();
			// Lets handlers queued by the click run before the test checks the result.
			Application.DoEvents();
		}

		// Closes the next window that opens over the main one with the given action, as a person
		// answering it would.
		private void Answer(Action<Form> action)
		{
			// A Windows Forms timer ticks on the UI thread only while messages are pumped, which a
			// modal window's own loop does. So Answer must be called before the step that opens
			// the window, since that step blocks until the window closes.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// Every 100 ms this looks for a visible window other than the main one, and the
				// timer stops once it finds one.
				Form other = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible);
				if (other != null)
				{
					timer.Stop();
					action(other);
				}
			};
			timer.Start();
		}

		private void GetUrl(string url)
		{
			Find<TextBox>("textBox1").Text = url;
			Click("geturl");
		}

		private ArrayList Items(string listbox)
		{
			// Copies the items so they compare element by element with an expected ArrayList.
			return new ArrayList(Find<ListBox>(listbox).Items);
		}

		[Fact]
		public void OpensWithItsControlsAndMenu()
		{
			Assert.True(form.Visible);
			Assert.Equal("get URL", Find<Button>("geturl").Text);
			Assert.Equal("submit", Find<Button>("submit").Text);
			Assert.Equal(new[] { "&File", "&Help" }, form.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
			Assert.Equal("&Exit", form.Menu.MenuItems[0].MenuItems[0].Text);
			Assert.Equal("&About", form.Menu.MenuItems[1].MenuItems[0].Text);
		}

		[Fact]
		public void GetUrlFillsFormsTagsAddressMethodAndScripts()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			Assert.Equal(new ArrayList { 1, 2 }, Items("formlistbox"));
			// Tags are sorted because their order in the list is not checked.
			Assert.Equal(new[] { "color", "go", "notes", "opt", "q" }, Items("taglistbox").Cast<string>().OrderBy(s => s));
			// The action search.cgi is relative and the page sits at the site root, so the address
			// is root plus search.cgi; the method stays in lower case, as written.
			Assert.Equal(site.root + "search.cgi", Find<TextBox>("gpurl").Text);
			Assert.Equal("get", Find<TextBox>("submit_method").Text);
			string separator = "\n------------------------------------------\n";
			// The expected text holds the inline code and then the external script's src, with
			// separator lines between and after them.
			Assert.Equal("var x=1;" + separator + separator + "lib.js" + separator, Find<RichTextBox>("script_display").Text);
		}

		// Answers the next message box and returns its text.
		private string[] AnswerMessage()
		{
			// A one-element array lets the handler store the text for the caller; it is filled
			// only after the step that opens the box returns.
			string[] message = new string[1];
			Answer(box =>
			{
				// Mono's message box draws its text itself and keeps it in this field.
				message[0] = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				box.Close();
			});
			return message;
		}

		[Fact]
		public void EmptyUrlEndsInAMessage()
		{
			string[] message = AnswerMessage();
			// GetUrl blocks in the message box until the timer started above closes it.
			GetUrl("");
			Assert.StartsWith("Incorrect URL, Or Connection error", message[0]);
		}

		[Fact]
		public void ASubmitThatCannotConnectEndsInAMessage()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			// Closing the site after the page has loaded makes the submit fail to connect.
			site.Dispose();
			string[] message = AnswerMessage();
			Click("submit");
			Assert.StartsWith("Incorrect URL, Or Connection error", message[0]);
		}

		[Fact]
		public void HelpAboutShowsAMessage()
		{
			string[] message = AnswerMessage();
			form.Menu.MenuItems[1].MenuItems[0].PerformClick();
			Assert.StartsWith("Web Extraction Toolkit", message[0]);
		}

		[Fact]
		public void ChoosingATagShowsItAndSelectClearAndAddChangeItsSelection()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			ListBox tags = Find<ListBox>("taglistbox");
			// The checkbox group opt shows as one multi-select with its two values, and its
			// checked value b is already selected.
			tags.SelectedIndex = tags.Items.IndexOf("opt");
			Assert.Equal("TYPE:SELECT MULTI:True", Find<Label>("tagtypelabel").Text);
			Assert.Equal(new[] { "a", "b" }, Items("vallist").Cast<string>().OrderBy(s => s));
			Assert.Equal(new ArrayList { "b" }, Items("selectedlist"));

			tags.SelectedIndex = tags.Items.IndexOf("color");
			Assert.Equal("TYPE:SELECT MULTI:False", Find<Label>("tagtypelabel").Text);
			ListBox values = Find<ListBox>("vallist");
			values.SelectedIndex = values.Items.IndexOf("blue");
			// For the single-select color, select puts the highlighted value in the selected list.
			Click("select");
			Assert.Equal(new ArrayList { "blue" }, Items("selectedlist"));
			Click("clearselect");
			Assert.Empty(Items("selectedlist"));
			// A typed value is added even though green is not one of the options.
			Find<TextBox>("textBox2").Text = "green";
			Click("addselection");
			Assert.Equal(new ArrayList { "green" }, Items("selectedlist"));

			// The selected list now shows the selections of q, a text input with no listed values,
			// so select has nothing to add.
			tags.SelectedIndex = tags.Items.IndexOf("q");
			Click("select");
			Assert.Empty(Items("selectedlist"));
		}

		[Fact]
		public void ChoosingTheOtherFormLoadsItsTagsAddressAndMethod()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			// Index 1 is the second form; its action /post.cgi starts at the site root.
			Find<ListBox>("formlistbox").SelectedIndex = 1;
			Assert.Equal(new[] { "id", "who" }, Items("taglistbox").Cast<string>().OrderBy(s => s));
			Assert.Equal(site.root + "post.cgi", Find<TextBox>("gpurl").Text);
			Assert.Equal("post", Find<TextBox>("submit_method").Text);
		}

		[Fact]
		public void AddTagJoinsTheTypedTagToTheFormList()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			Find<ListBox>("formlistbox").SelectedIndex = 1;
			// The dialog is kept so its fields can be read after it closes.
			AddTagDialog dialog = null;
			Answer(box =>
			{
				dialog = (AddTagDialog)box;
				box.Controls.Find("textBox1", false).Single().Text = "upload";
				ListBox types = (ListBox)box.Controls.Find("tagtype", false).Single();
				// The type list holds TagTypes values, so the item is chosen by value.
				types.SelectedItem = HtmlWebService.TagTypes.FILE;
				((Button)box.Controls.Find("ok", false).Single()).PerformClick();
			});
			// Clicking addtag opens the dialog modally, which is why Answer is started above
			// first.
			Click("addtag");
			Assert.Equal("upload", dialog.name);
			Assert.Equal(HtmlWebService.TagTypes.FILE, dialog.type);
			Assert.Contains("upload", Items("taglistbox").Cast<string>());
		}

		[Fact]
		public void SubmitSendsGetInTheQueryAndPostInTheBodyAndShowsTheReply()
		{
			GetUrl(site.Page("page.html", LibraryTests.FormsPage));
			ListBox tags = Find<ListBox>("taglistbox");
			tags.SelectedIndex = tags.Items.IndexOf("q");
			Find<TextBox>("textBox2").Text = "cats";
			Click("addselection");
			Click("submit");
			// The browser control's Text holds what was written to it, here the site's echo table
			// of method, path, query and body.
			string reply = form.Controls.OfType<AxWebBrowser>().Single().Text;
			// The GET values travel in the query, which TestSite prints after the path.
			Assert.StartsWith("<table><tr><td>GET search.cgi ?", reply);
			Assert.Contains("q=cats", reply);
			Assert.Contains("notes=", reply);
			Assert.Contains("go=", reply);

			Find<ListBox>("formlistbox").SelectedIndex = 1;
			Find<ListBox>("taglistbox").SelectedIndex = 1;
			Find<TextBox>("textBox2").Text = "ann";
			Click("addselection");
			Click("submit");
			Click("submit");
			reply = form.Controls.OfType<AxWebBrowser>().Single().Text;
			// An empty query leaves two spaces between path and body, and the body carries the
			// hidden id=7.
			Assert.StartsWith("<table><tr><td>POST post.cgi  ", reply);
			Assert.Contains("id=7", reply);
		}

		[Fact]
		public void ButtonsDoNothingUntilAPageWithAFormIsLoaded()
		{
			// Before any page is loaded, these clicks must not throw.
			Click("submit");
			Click("addtag");
			Click("select");
			GetUrl(site.Page("none.html", "<html><body>no form</body></html>"));
			Click("submit");
			// A page with no form gives submit nothing to do, so nothing is written to the
			// browser.
			Assert.Equal("", form.Controls.OfType<AxWebBrowser>().Single().Text);
		}

		[Fact]
		public void FileExitClosesTheWindow()
		{
			form.Menu.MenuItems[0].MenuItems[0].PerformClick();
			// Closing a window that was opened with Show also disposes it.
			Assert.True(form.IsDisposed);
		}
	}
}
