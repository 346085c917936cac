using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Net;


namespace HtmlWebService
{


	/// <summary>
	/// Summary description for valuenametag.
	/// </summary>
	public class ValueNameTag
	{
		//TagName with type
		public string name;
		private TagTypes type;

		//the possible values that the tag takes in (used accessed as a hashmap)
		private Hashtable values = new Hashtable();
		//selected value for the input/tag
		private ArrayList selected = new ArrayList();
		
		
		private bool selectable = false;
		
		private bool mustset = false;
		private bool multiselect = false;
		private bool reset_when_select = false;

		private bool error = false;
		private string error_reason = "";


		public ValueNameTag()
		{
		}

		//generally the important constructor added for completeness
		public ValueNameTag(string name,ArrayList val,ArrayList sel, TagTypes t)
		{
			this.name = name;
			type = t;
			selected.AddRange(sel);
			for (int i=0;i<val.Count;i++)
			{
				values.Add(val[i],"");
			}
		}


		//Generic functions
		//clearselect and select
		
		//this would be useful for the passkey stuff
		public bool ClearAndSet(string sel)
		{
			// Splits on commas, so "a,b" selects both; the values are not checked against the
			// allowed ones.
			string[] valuelist = sel.Split(new char[] {','});
			selected.Clear();
			foreach(string myval in valuelist)
			{
				selected.Add(myval);
			}

			return true;
		}


		public void ClearSelections()
		{
			selected.Clear();
		}

		//would be important to do it if it is adding it
		public bool Select(string sel)
		{
			// selectable is never set to true in this class, so as shown Select always returns
			// false.
			if (values.ContainsKey(sel) && selectable)
			{
				if (reset_when_select || (!multiselect))
				{
					//clear all previous selections
					selected.Clear();
				}
				selected.Add(sel);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Overwrites any selection with one value; it fails only for selectable tags.
		/// </summary>
		public bool SetValue(string val)
		{
			//because select and setValue are the same generally too 
			//will cause things to behave weirdly
			if (!selectable)
			{
				selected.Clear();
				selected.Add(val);
				return true;
			}
			return false; 
		}

		public void SetMultiple()
		{
			multiselect = true;
		}

		public void SetMustSet()
		{
			mustset = true;
		}

		public void SetMultiselect()
		{
			multiselect = true;
		}
		//Used to construct itself
		public ValueNameTag(string nm,TagTypes tp)
		{
			name = nm;
			type = tp;
		}

		//simple add a value(when its there in the list)
		public void addValue(string val)
		{
			val = Regex.Replace(val,"[\\n\\t]","");
			if (!values.ContainsKey(val))
			{
				values.Add(val,"");
			}
		}
		
		//add a value where string value or description(as a pair)(as with options )
		public void addValue(string val,string desc)
		{
			val = Regex.Replace(val,"[\\n\\t]","");
			// A duplicate key is kept as first added, and the second is only recorded in
			// error_reason.
			try
				{
					values.Add(val,desc);
				}
			catch (Exception)
				{
				error = true;
				error_reason = error_reason+"\n duplicate key "+val;
				}
		}
		
		//mark a value which is there to be selected

		public void addSelect(string val)
		{
			val = Regex.Replace(val,"[\\n\\t]","");
			selected.Add(val);
			// Once a value is preselected, later Select calls clear it rather than add to it.
			reset_when_select = true;
		}


		public string getTagType()
		{
			return type.ToString();
		}
		//returns the corresponding values
		//used for debugging purposes
		public override string ToString()
		{
			string returnstring = "------------------"+name+" tag-----------------------";
			returnstring+="\ntype :"+type+"\n";
			returnstring+="values:\n";
			
			foreach(string val in values.Keys)
			{
				if (((string)values[val]).Length > 0)
				{
					returnstring+="\n"+val+" ,"+(values[val]).ToString();
				}
				else
				{
					returnstring+="\n"+val;
				}
			}

			return returnstring;
		}

		/// <summary>
		/// Each selection is prefixed with a space, so "a" and "b" give " a b".
		/// </summary>
		public string getSelectValues()
		{
			IEnumerator objenum = selected.GetEnumerator();
			string returnstr="";

			while (objenum.MoveNext())
			{
				string mystring = (string)objenum.Current;
				returnstr=returnstr+" "+mystring; 

			}
			
			return returnstr;
		}

		public ArrayList getSelectedValueList()
		{
			return new ArrayList(selected);
		}

		public string getValues()
		{
			IEnumerator objenum = values.Keys.GetEnumerator();
			string  returnstr="";
			string currstr;

			while (objenum.MoveNext())
			{
				currstr = (string)objenum.Current;
				returnstr=returnstr + " " + currstr; 
			}

			return returnstr;

		}

		public ArrayList getValuesList()
		{
			return new ArrayList(values.Keys);
		}

		//this used to set up the postvalues
		public void SetNVPairs(ref string store)
		{
			IEnumerator objenum = selected.GetEnumerator();
			
			if (store.Length > 0)
			{
				store=store+"&";
			}

			if (selected.Count == 0)
			{
				// With nothing selected the field still goes out, as "name=".
				store=store+name+"=";
				return;
			}

			bool first = true;
			while (objenum.MoveNext())
			{
				string val = convert((string)objenum.Current);
				
				if (!first)
				{
					store=store+"&";
				}
				first = false;
				store=store+name+"="+val;
			}
		}

		//can do many things sanity check or check for a valid string
		//URL-encodes the value, so "&", "=" or spaces in it stay part of it
		private string convert(string val)
		{
			return WebUtility.UrlEncode(val);
		}

		public bool isMultiSelect()
		{
			return multiselect;
		}
	
	}
}
