using System;
using System.Text.RegularExpressions;
using System.Collections;

namespace HtmlWebService
{
	/// <summary>
	/// Summary description for SelectTag.
	/// </summary>
	public class SelectTag : Tag
	{

		//need to treat select tags as a whole otherwise we lose information

		private string parsestring = @"<\s*select\s*[^>]*>(\s*<option[^>]*>[^<>]*(</option\s*>)?\s*)+</select\s*>";

		public SelectTag()
		{
		}

		override public ArrayList GetValueTags(string page)
		{
			ArrayList valuelist = new ArrayList();

			for (Match match = Regex.Match(page,parsestring,RegexOptions.IgnoreCase); match.Success; match = match.NextMatch())
			{

				string current = match.Value;
				
				string parsename  = @"name\s*=\s*" +
					"\""+
					@"?(\w+)"+
					"\""+
					@"?";

				Match match_name =   Regex.Match(current,parsename,RegexOptions.IgnoreCase);

				if (match_name.Success)
				{
					ValueNameTag newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.SELECT);
					// Only a "multiple" in the opening select tag makes it multi-select.
					if (Regex.IsMatch(current,"^<[^>]*multiple",RegexOptions.IgnoreCase))
					{
						newvaluenametag.SetMultiple();
					}
					//parse the options
					ParseOptionTags(newvaluenametag,current);


					valuelist.Add(newvaluenametag);
				}
				else
				{
					// A select without a name aborts the parse.
					throw new SystemException("Incorrect Select tags name not found",null);
				}
			}
			return valuelist;

		}

		/* The option tag has a 2 way pair
		 * <option value = foo>bar
		 */ 
		private void ParseOptionTags(ValueNameTag tg,string current)
		{
			string parseoption =  @"<\s*option[^>]*>([^<>]*)";
			string parsevalue = @"value\s*=\s*(?:" +
				"\""+
				@"(?<1>[^"+
				"\""+
				@"]+)"+
				"\""+
				@"|(?<1>[^\s>"+
				"\""+
				@"]+))";
				
			for (Match match_option = Regex.Match(current,parseoption,RegexOptions.IgnoreCase); match_option.Success; match_option = match_option.NextMatch())
			{
				Match match_value =   Regex.Match(match_option.ToString(),parsevalue,RegexOptions.IgnoreCase);

				if (match_value.Success)
				{
					// The option value becomes the key and its display text the description; with
					// no value the text itself is the key.
					tg.addValue(match_value.Groups[1].ToString(),match_option.Groups[1].ToString());
				}
				else
				{
					tg.addValue(match_option.Groups[1].ToString());
				}
			}
		}

	}
}
