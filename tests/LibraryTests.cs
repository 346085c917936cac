/*
 * Checks the HtmlWebService classes against pages served by a TestSite. An HTMLSet loads a page
 * and yields its forms as FormTag objects; the tests inspect each form's tags, values, selections,
 * address and method, and post the form back to the site. The site echoes a posted request as a
 * one-row table, which postURLDataset turns into a DataSet through TableDataSetFactory. Posts run
 * on tasks with a time limit, so a request that hangs fails the test instead of stalling it.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using HtmlWebService;
using Xunit;

namespace WebExtractor.Tests
{
	public class LibraryTests : IDisposable
	{
		/// <summary>
		/// Holds two forms. The first sends GET to search.cgi with a text input, a select, a
		/// checkbox group opt with b checked, a textarea and a button. The second sends POST to
		/// /post.cgi with a hidden id=7 and an empty who. Form1Tests loads the same page.
		/// </summary>
		public const string FormsPage =
			"<html><head><script>var x=1;</script>\n<script src=\"lib.js\"></script></head><body>\n" +
			"<form action=\"search.cgi\" method=\"get\">\n" +
			"<input type=\"text\" name=\"q\">\n" +
			"<select name=\"color\"><option value=\"red\">Red</option><option value=\"blue\">Blue</option></select>\n" +
			"<input type=\"checkbox\" name=\"opt\" value=\"a\"><input type=\"checkbox\" name=\"opt\" value=\"b\" checked>\n" +
			"<textarea name=\"notes\"></textarea>\n" +
			"<button name=\"go\" value=\"find\">Find</button>\n" +
			"</form>\n" +
			"<form action=\"/post.cgi\" method=\"post\"><input type=\"hidden\" name=\"id\" value=\"7\"><input name=\"who\"></form>\n" +
			"</body></html>";

		private TestSite site = new TestSite();

		/// <summary>
		/// Loads the page through a fresh HTMLSet and returns the form at index, counted in page
		/// order; each call replaces page.html.
		/// </summary>
		private FormTag LoadForm(string html, int index)
		{
			HTMLSet set = new HTMLSet();
			set.getUrlData(site.Page("page.html", html));
			return (FormTag)set.getFormList()[index];
		}

		public void Dispose()
		{
			site.Dispose();
		}

		[Fact]
		public void RepliesAreClosedSoManyRequestsToOneSiteGoThrough()
		{
			FormTag form = LoadForm(FormsPage, 1);
			string[] replies = new string[3];
			Task posts = Task.Run(() =>
			{
				for (int i = 0; i < replies.Length; i++)
				{
					replies[i] = form.postURL();
				}
			});
			// Waiting with a limit turns a request that never returns into a failed assertion.
			Assert.True(posts.Wait(30000), "a request to the site hung");
			Assert.All(replies, reply => Assert.Contains("POST post.cgi", reply));
		}

		[Fact]
		public void FormsPostingSideBySideEachSendTheirOwnBody()
		{
			// Two separate FormTag objects from the same page get values of different length, so a
			// body shared between them would make one reply miss its own value.
			FormTag[] forms = { LoadForm(FormsPage, 1), LoadForm(FormsPage, 1) };
			forms[0].SetValue("who", "ann");
			forms[1].SetValue("who", "annabelle-longer");
			Task[] posts = forms.Select(form => Task.Run(() =>
			{
				for (int i = 0; i < 10; i++)
				{
					// An assert that fails inside the task surfaces through WaitAll as an
					// exception.
					Assert.Contains("who=" + form.getTagSelections("who")[0], form.postURL());
				}
			})).ToArray();
			Assert.True(Task.WaitAll(posts, 30000), "a post hung");
		}

		[Fact]
		public void APostToASiteThatIsGoneThrows()
		{
			FormTag form = LoadForm(FormsPage, 1);
			site.Dispose();
			Task post = Task.Run(() => form.postURL());
			// Task.Wait wraps the post's failure in an AggregateException.
			AggregateException e = Assert.Throws<AggregateException>(() => post.Wait(30000));
			Assert.IsType<WebException>(e.InnerException);
		}

		[Fact]
		public void ReplyTablesBecomeDataTablesAndAPageWithoutTableGivesNull()
		{
			FormTag form = LoadForm(FormsPage, 1);
			form.SetValue("who", "ann & bo=1");
			DataSet reply = form.postURLDataset(new TableDataSetFactory());
			Assert.Equal(1, reply.Tables.Count);
			// The echoed request sits in the first cell with the value form-encoded: spaces become
			// +, & becomes %26 and = becomes %3D.
			Assert.Contains("who=ann+%26+bo%3D1", (string)reply.Tables[0].Rows[0][0]);
			// A page without a table gives null rather than an empty DataSet.
			Assert.Null(new TableDataSetFactory().makedata("<html><body>no table</body></html>"));
		}

		[Fact]
		public void RowsOfDifferentWidthShareTheWidestColumns()
		{
			DataTable table = new TableDataSetFactory().makedata(
				"<table><tr><td>a</td></tr><tr><td>b</td><td>c</td></tr></table><table></table>").Tables[0];
			// The first row has one cell and the second has two, so the table takes two columns
			// and pads the short row with DBNull; only the first table is checked.
			Assert.Equal(2, table.Columns.Count);
			Assert.Equal(DBNull.Value, table.Rows[0][1]);
			Assert.Equal("c", table.Rows[1][1]);
		}

		[Fact]
		public void TextareaAndButtonAreParsed()
		{
			FormTag form = LoadForm(FormsPage, 0);
			Assert.Equal("TEXTAREA", form.getTagType("notes"));
			Assert.Equal("BUTTON", form.getTagType("go"));
			// The button's value is its only listed value.
			Assert.Equal(new ArrayList { "find" }, form.getTagValues("go"));
		}

		[Fact]
		public void QuotedValuesAreReadWholeAndACheckedRadioIsSelected()
		{
			FormTag form = LoadForm("<form>" +
				"<input type=\"submit\" name=\"act\" value=\"Save changes+more\"><button name=\"b\" value=\"Go on\">Go</button>" +
				"<select name=\"size\"><option value=\"x-l.1\">XL</option><option value=\"s m\">S</option></select>" +
				"<input type=\"radio\" name=\"r\" value=\"one\"><input type=\"radio\" name=\"r\" value=\"two\" checked>" +
				"</form>", 0);
			// Quoted values keep their spaces, plus signs, dots and hyphens.
			Assert.Equal(new ArrayList { "Save changes+more" }, form.getTagValues("act"));
			Assert.Equal(new ArrayList { "Go on" }, form.getTagValues("b"));
			Assert.Equal(new[] { "s m", "x-l.1" }, form.getTagValues("size").Cast<string>().OrderBy(s => s));
			// The checked radio becomes the group's selection.
			Assert.Equal(new ArrayList { "two" }, form.getTagSelections("r"));
		}

		[Fact]
		public void ButtonWithoutQuotedNameAndValueThrows()
		{
			Exception e = Assert.ThrowsAny<Exception>(() => LoadForm("<form><button value=\"find\">Find</button></form>", 0));
			// This button has a quoted value but no name.
			Assert.Equal("Incorrect button tags", e.Message);
		}

		[Fact]
		public void CheckboxGroupIsOneMultiSelectWithItsCheckedValue()
		{
			FormTag form = LoadForm(FormsPage, 0);
			Assert.Equal("SELECT", form.getTagType("opt"));
			Assert.True(form.isMultiSelect("opt"));
			Assert.Equal(new ArrayList { "b" }, form.getTagSelections("opt"));
		}

		[Fact]
		public void FormActionIsJoinedToTheSiteAndMethodDefaultsToPost()
		{
			// The host without its trailing slash, used to build the expected absolute paths.
			string host = site.root.TrimEnd('/');
			HTMLSet set = new HTMLSet();
			set.getUrlData(site.Page("dir/page.html",
				"<form action=\"a.cgi\"></form><form action=\"/b.cgi\" method=get></form><form action=\"http://other/c\"></form><form></form>"));
			ArrayList forms = set.getFormList();
			// A relative action is joined to the page's directory, dir, and a missing method gives
			// POST in upper case.
			Assert.Equal(host + "/dir/a.cgi", ((FormTag)forms[0]).getFormURL());
			Assert.Equal("POST", ((FormTag)forms[0]).getFormMethod());
			Assert.Equal(host + "/b.cgi", ((FormTag)forms[1]).getFormURL());
			// An unquoted method is read and kept as written.
			Assert.Equal("get", ((FormTag)forms[1]).getFormMethod());
			Assert.Equal("http://other/c", ((FormTag)forms[2]).getFormURL());
			// A full URL stays as it is, and a form without an action posts to the page's own
			// address.
			Assert.Equal(host + "/dir/page.html", ((FormTag)forms[3]).getFormURL());
		}

		[Fact]
		public void SettingAnUnknownComponentThrows()
		{
			FormTag form = LoadForm(FormsPage, 1);
			Assert.Equal("no such component exists", Assert.ThrowsAny<Exception>(() => form.SetValue("nope", "x")).Message);
		}
	}
}
