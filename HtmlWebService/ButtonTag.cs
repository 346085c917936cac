using System;
using System.Text.RegularExpressions;
using System.Collections;


namespace HtmlWebService
{
	/// <summary>
	/// Summary description for ButtonTag.
	/// </summary>
	public class ButtonTag : Tag
	{
		private string parsestring = @"<\s*button\s*[\w|\s|=""]*>";
  
		public ButtonTag()
		{
		}
		
		override public ArrayList GetValueTags(string page)
		{
			ArrayList valuelist = new ArrayList();

			// Each opening button tag must carry name="word" and value="word"; any other button
			// aborts the whole parse with an exception.
			for (Match match = Regex.Match(page,parsestring,RegexOptions.IgnoreCase); match.Success; match = match.NextMatch())
			{
				string matchstring = match.Value;

				string parseattrvalue = 	@"(value)\s*(=)\s*" +
					"\""+
					@"(?<1>[^""]+)"+
					"\"";
				string parseattrname = 	@"(name)\s*(=)\s*" +
					"\""+
					@"(?<1>\w+)"+
					"\"";
				string parsevalue = 	@"(value)\s*(=)\s*" +
					"\""+
					@"(?<1>[^""]+)"+
					"\"";
				

				// The value and its description both come from the value attribute.
				Match match_value =   Regex.Match(matchstring,parseattrvalue,RegexOptions.IgnoreCase);
				Match match_attrname =   Regex.Match(matchstring,parseattrname,RegexOptions.IgnoreCase);
				Match match_attrvalue =   Regex.Match(matchstring,parsevalue,RegexOptions.IgnoreCase);


				if (match_value.Success && match_attrname.Success && match_attrvalue.Success)
				{
					ValueNameTag newvaluenametag = new ValueNameTag(match_attrname.Groups[1].ToString(),TagTypes.BUTTON);
					newvaluenametag.addValue(match_value.Groups[1].ToString(),match_attrvalue.Groups[1].ToString());
	
					valuelist.Add(newvaluenametag);
				}
				else
				{
					throw new SystemException("Incorrect button tags",null);
				}

			}

			return valuelist;
		}
		
	}
}
