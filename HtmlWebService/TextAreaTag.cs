/*
 * Finds each opening textarea tag and turns it into an empty TEXTAREA field record named by its
 * name attribute; the text between the tags is never read. A textarea whose name cannot be found
 * throws and stops the whole parse.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;


namespace HtmlWebService
{
	/// <summary>
	/// Summary description for TextArea.
	/// </summary>
	public class TextAreaTag : Tag
	{

		//a block is matched here 

		private string parsestring = @"<\s*textarea[\s|\w\|=""]*>";

		public TextAreaTag()
		{
		}
		
		//there is no support for values
		override public ArrayList GetValueTags(string page)
		{
			ArrayList valuelist = new ArrayList();

			for (Match match = Regex.Match(page,parsestring,RegexOptions.IgnoreCase); match.Success; match = match.NextMatch())
			{
				ValueNameTag newvaluenametag;

					// Only the double-quoted form name="word" is accepted, while the input and
					// select parsers also take unquoted names.
					string parsename  = @"name\s*=\s*" +
						"\""+
						@"(\w+)"+
						"\"";

					string matchstring = match.ToString();

					Match match_name =   Regex.Match(matchstring,parsename,RegexOptions.IgnoreCase);

					if (match_name.Success)
					{
						newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.TEXTAREA);
					}
				    else
					{
						throw new SystemException("Incorrect Area tag no name found",null);
					}

				valuelist.Add(newvaluenametag);								
			}

			return valuelist;
		}
	}
}
