using System;
using System.Net;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;
using System.Data;


namespace HtmlWebService
{
	/// <summary>
	/// Summary description for FormTag.
	/// </summary>
	public enum TagTypes
	{
			BUTTON,
			SELECT,
			TEXTAREA,
			TEXT,//also has passwd
			HIDDEN,
			FILE,
			RESET
	}
	
	public class FormTag
	{
		private DataSet tagset = null;
		private string formurl = null;
		private string formmethod = null;


		//all tags are stored 
		private Hashtable valuelist = new Hashtable();

		/// <summary>
		/// Each FormTag has its own event and post buffer, so concurrent posts keep their own
		/// body; a failure to send it is kept for postURL to throw.
		/// </summary>
		public ManualResetEvent allDone = new ManualResetEvent(false);
		private byte[] postbytes;
		private Exception posterror;

		public FormTag()
		{			
		}
		
		//returns the result of the form post
		public string postURL()
		{

			if (formurl == null) return null;
			
			// Hashtable order is unspecified, so field order in the request is not that of the
			// page.
			IEnumerator objenum = valuelist.Keys.GetEnumerator();
			ValueNameTag currtag;
			string parameters="";

			while(objenum.MoveNext())
			{
				currtag = (ValueNameTag)valuelist[objenum.Current];
				currtag.SetNVPairs(ref parameters);
			}

			HttpWebRequest req;
			// Any method other than one containing "get" is sent as POST with the method name
			// upper-cased.
			if (!Regex.IsMatch(formmethod,"get",RegexOptions.IgnoreCase))
			{
				ASCIIEncoding asciiencode = new ASCIIEncoding();
			
				postbytes = asciiencode.GetBytes(parameters);
			
				req = (HttpWebRequest) HttpWebRequest.Create(formurl);

				req.ContentLength = postbytes.Length;
				req.Method = formmethod.ToUpper();

				req.ContentType = "application/x-www-form-urlencoded"; 
				// Reset before starting, so WaitOne blocks until the callback has written the
				// body.
				allDone.Reset();
				posterror = null;
				req.BeginGetRequestStream(new AsyncCallback(ReadCallback),req);
				allDone.WaitOne();
				if (posterror != null)
				{
					throw posterror;
				}
			}
			else
			{
				// GET appends the parameters to the action URL, after its own query if it has one.
				req = (HttpWebRequest) HttpWebRequest.Create(formurl+(formurl.IndexOf('?')<0?"?":"&")+parameters);
			}

			HttpWebResponse resp = (HttpWebResponse) req.GetResponse();
			Stream str = resp.GetResponseStream();
			
			Encoding encode = System.Text.Encoding.GetEncoding("utf-8");
			StreamReader readstr = new StreamReader(str, encode);			
			
			string reply = readstr.ReadToEnd();
			resp.Close();
			return(reply);
		}

		public DataSet postURLDataset(HTMLDataSetFactory fact)
		{
			// May return null when the reply has no table, and throws if formurl was null.
			return fact.makedata(postURL());

		}
		private void ReadCallback(IAsyncResult asynchronousResult)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest) asynchronousResult.AsyncState;

				Stream poststr = request.EndGetRequestStream(asynchronousResult);

				poststr.Write(postbytes,0,postbytes.Length);
				poststr.Close();
			}
			catch (Exception e)
			{
				posterror = e;
			}
			finally
			{
				allDone.Set();
			}
		}

		//select value for the select tags
		public void SelectValue(string comp,string val)
		{
			if (valuelist.ContainsKey(comp))
			{
				if (! ((ValueNameTag)valuelist[comp]).SetValue(val))
				{
					throw new Exception("Cannot set value check component property");
				}
				//this is bad since there is no normalization accompanying this move ...inconsistent datasets will come of this
				//ok for now will just work:)
				if (tagset!=null)
				{

					// Quotes are doubled so a name with an apostrophe still works in the filter
					// expression.
					DataRow []sourcerows = tagset.Tables["tags"].Select("name ='"+comp.Replace("'","''")+"'");
					// Throws if the tags table has no row for this name.
					DataRow myrow = sourcerows[0];
					myrow[2] = ((ValueNameTag)valuelist[comp]).getSelectValues();
				}
			}
			else
			{
				throw new Exception("no such component exists");
			}
		}
		public void SetValue(string comp,string val)
		{
			if (valuelist.ContainsKey(comp))
			{
				if (! ((ValueNameTag)valuelist[comp]).SetValue(val))
				{
					throw new Exception("Cannot set value check component property");
				}
				//this is bad since there is no normalization accompanying this move ...inconsistent datasets will come of this
				//ok for now will just work:)
				if (tagset!=null)
				{

					DataRow []sourcerows = tagset.Tables["tags"].Select("name ='"+comp.Replace("'","''")+"'");
					DataRow myrow = sourcerows[0];
					myrow[2] = ((ValueNameTag)valuelist[comp]).getSelectValues();
				}
			}
			else
			{
				throw new Exception("no such component exists");
			}

		}

		public void ClearSelections(string tag)
		{
			// An unknown tag name gives a null reference here.
			ValueNameTag thetag = ((ValueNameTag)valuelist[tag]);
			thetag.ClearSelections();
		}
		public void setFormURL(string u)
		{
			formurl = u;
		}

		public string getFormURL()
		{
			return formurl;
		}

		public void setFormMethod(string m)
		{
			formmethod = m;
		}

		public string getFormMethod()
		{
			return formmethod;
		}

		public ArrayList getTagList()
		{
			return new ArrayList(valuelist.Keys);
		}

		public string getTagType(string name)
		{
			ValueNameTag vtg = (ValueNameTag)valuelist[name];
			return vtg.getTagType();
		}

		public bool isMultiSelect(string name)
		{
			ValueNameTag vtg = (ValueNameTag)valuelist[name];
			return vtg.isMultiSelect();
		}

		public ArrayList getTagValues(string name)
		{
			ValueNameTag vtg = (ValueNameTag)valuelist[name];
			return vtg.getValuesList();
		}

		public ArrayList getTagSelections(string name)
		{
			ValueNameTag vtg = (ValueNameTag)valuelist[name];
			return vtg.getSelectedValueList();
		}
		public void AddTag(string name,string val,string sel,TagTypes tag)
		{
			ValueNameTag vtg = new ValueNameTag(name,tag);
			if (val!=null)
			{
				vtg.addValue(val);
			}
			if (sel!=null)
			{
				vtg.addSelect(sel);
			}
			// A name already present throws an argument exception.
			valuelist.Add(name,vtg);
		}

		public void AddTag(string name,ArrayList val,ArrayList sel,TagTypes tag)
		{
			
			ValueNameTag vtg = new ValueNameTag(name,val,sel,tag);
			valuelist.Add(name,vtg);

		}

		public void AddTag(string name,TagTypes t)
		{
			ValueNameTag vtg = new ValueNameTag(name,t);
			valuelist.Add(name,vtg);
		}

		private void LoadValueList(string page,ArrayList taglist)
		{
			IEnumerator objenum = taglist.GetEnumerator();			

			while (objenum.MoveNext())
			{
				Tag tag = (Tag)objenum.Current;

				ArrayList objlist = tag.GetValueTags(page);

				IEnumerator objnum = objlist.GetEnumerator();
				while (objnum.MoveNext())
				{
					ValueNameTag vtg = (ValueNameTag)objnum.Current;
					// The first parser to report a name wins, in the order ButtonTag, SelectTag,
					// InputTag, TextAreaTag.
					if (!valuelist.ContainsKey(vtg.name))
					{
						valuelist.Add(vtg.name,vtg);
					}
				}
			}
		}

		public void ParseBlock(string page,string extracturl,ArrayList taglist)
		{
			page.Replace('\n',' ');
			
			string formmatch = @"<\s*form[^>]*>";
			Match startform = Regex.Match(page,formmatch,RegexOptions.IgnoreCase);

			if (startform.Success)
			{
				string parseform = @"action\s*=\s*" +
					"\""+
					@"?([^\s^"+
					"\""+@"^>]+)"+
					"\""+
					@"?";
			
				Match getaction =  Regex.Match(startform.Value,parseform,RegexOptions.IgnoreCase);
				// With no action attribute this is empty, and the empty URL resolves to the page
				// itself.
				formurl = getaction.Groups[1].ToString();
				
				string parsemethod = @"method\s*=\s*" +
					"\""+
					@"?([^\s"+
					@"^>"+
					"\""+
					@"]+)"+
					"\""+
					@"?";

				Match getmethod = Regex.Match(startform.Value,parsemethod,RegexOptions.IgnoreCase);
				if (getmethod.Success)
				{
					formmethod = getmethod.Groups[1].Value;
				}
				else
				{
					formmethod="POST";
				}

				string prefix = @"(^https?://[^/]*)/?.*"; 
				if (!formurl.StartsWith("http"))
				{
					Match prefixmatch = Regex.Match(extracturl,prefix);
					if (!formurl.StartsWith("/"))
					{
						// Relative paths are joined to the page folder, so "a.cgi" on /dir/p.html
						// becomes host/dir/a.cgi.
						formurl = new Uri(new Uri(extracturl),formurl).AbsoluteUri;
					}
					else
					{
						formurl = prefixmatch.Groups[1].Value+formurl;
					}
				}
			}

			LoadValueList(page,taglist);
		}

		
	}
}
