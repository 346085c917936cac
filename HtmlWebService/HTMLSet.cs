/*
 * Downloads a page over HTTP, reads it as UTF-8 and cuts it into form blocks, building one FormTag
 * per block from the block, the page URL and the shared parser list. Names registered with
 * addHTMLTag map to regular expressions until getUrlData runs. That call then replaces each one
 * with the list of first-group captures, which getHTMLTags returns, so calling getHTMLTags earlier
 * yields null.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;

using System.Net;
using System.IO;
using System.Text;

namespace HtmlWebService
{
	/// <summary>
	/// Summary description for HTMLSet.
	/// </summary>
	public class HTMLSet
	{

		private string page;
		/// <summary>
		/// FormTag keeps the first record it gets for a field name, so this order decides which
		/// parser wins when two report the same name.
		/// </summary>
		private ArrayList taglist = new ArrayList();
		private Hashtable htmltags = new Hashtable();

		private ArrayList formlist = new ArrayList();

		private string conn=null;

		public HTMLSet()
		{
			taglist.Add(new ButtonTag());
			taglist.Add(new SelectTag());
			taglist.Add(new InputTag());
			taglist.Add(new TextAreaTag());
		}

		public void addHTMLTag(string tagname, string regexp)
		{
			htmltags.Add(tagname,regexp);
		}

		public ArrayList getHTMLTags(string tagname)
		{
			if (htmltags[tagname].GetType() == typeof(ArrayList))
			{
			  return (ArrayList)htmltags[tagname];
			}
			return null;
		}
		
		public ArrayList getFormList()
		{
			return formlist;
		}

		public void getUrlData(string url)
		{
			conn = url;

			HttpWebRequest req = (HttpWebRequest) HttpWebRequest.Create(conn);
			
			HttpWebResponse resp = (HttpWebResponse) req.GetResponse();
			
			Stream str = resp.GetResponseStream();
			
			Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
			StreamReader readstr = new StreamReader(str, encode);			
			
			page = readstr.ReadToEnd();
			resp.Close();
			
			page.Replace('\n',' ');										
			
			/*
			 * Make an nform
			 */
			string parseform = @"(<\s*form[^>]*>[\w\W]*?</form>)";
			
			for (Match match = Regex.Match(page,parseform,RegexOptions.IgnoreCase); match.Success; match = match.NextMatch())
			{
				FormTag f = new FormTag();
				f.ParseBlock(match.Groups[1].Value,url,taglist);
				
				formlist.Add(f);
			}
			
			ArrayList keyvalues = new ArrayList(htmltags.Keys);
			foreach(string tagname in keyvalues)
			{
				Match match = Regex.Match(page,(string)htmltags[tagname],RegexOptions.IgnoreCase);
				
				ArrayList extracttaglist = new ArrayList();
				while (match.Success)
				{
					// Only group 1 is kept, so a registered expression needs a capturing group.
					extracttaglist.Add(match.Groups[1].Value);
					match = match.NextMatch();
				}
				// The loop walks a copy of the keys, so overwriting values here does not disturb a
				// live enumerator.
				htmltags[tagname] = extracttaglist;
			}
		}		
	}
}
