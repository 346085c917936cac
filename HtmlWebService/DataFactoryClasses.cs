using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Collections;

namespace HtmlWebService{
	/// <summary>
	/// Summary description for HTMLDataSetFactory.
	/// </summary>
	public abstract class HTMLDataSetFactory
	{
		public abstract DataSet makedata(string inputpage);
	}

	public class TableDataSetFactory : HTMLDataSetFactory
	{
		//will ignore the caption,theaders and the col,colgroups for now :)
		string rowstring = @"<\s*tr[^>]*>([\w\W]*?)</tr>";
		string cellstring =@"<\s*td[^>]*>([\w\W]*?)</td>";
		string tablestring =@"<\s*table[^>]*>([\w\W]*?)</table>";
		
		public TableDataSetFactory(){}
		
		/// <summary>
		/// Returns null when the page has no table, otherwise one DataTable per table in page
		/// order.
		/// </summary>
		public override DataSet makedata(string inputpage)
		{
			//find the first match in the page if there is a table 
			Match matchtable = Regex.Match(inputpage,tablestring,RegexOptions.IgnoreCase);
			DataSet returndata = new DataSet();
			if (!matchtable.Success)
			{
				return null;
			}
			for (;matchtable.Success;matchtable=matchtable.NextMatch())
			{
				extractTable(returndata,matchtable.Groups[1].Value);

			}
			return returndata;
		}


		void extractTable(DataSet ds,string tablematch)
		{
			// Only td cells are read, so th header rows add empty rows.
			Match matchrow = Regex.Match(tablematch,rowstring,RegexOptions.IgnoreCase);

			System.Data.DataTable table = new System.Data.DataTable();

			//the rows are the columns for the first table and so on
			while(matchrow.Success)
			{
				ArrayList row = new ArrayList();
				for (Match matchcell = Regex.Match(matchrow.Groups[1].Value,cellstring,RegexOptions.IgnoreCase);matchcell.Success;matchcell=matchcell.NextMatch())
				{
					row.Add(matchcell.Groups[1].Value);
				}

				// Columns grow to the widest row so far; shorter rows leave the rest as null.
				while (table.Columns.Count < row.Count)
				{
					table.Columns.Add();
				}
				table.Rows.Add(row.ToArray());
				matchrow = matchrow.NextMatch();
			}

			ds.Tables.Add(table);
		}
	}
}
