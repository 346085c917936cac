/*
 * Turns each input element in a form block into ValueNameTag field records, chosen by its type
 * attribute. Text, password and untyped inputs become must-set TEXT fields, submit and image
 * become BUTTON fields, and hidden inputs become HIDDEN fields whose value is both listed and
 * preset. Radio and checkbox inputs that share a name merge into one SELECT record, and each one
 * adds its value and, if checked, preselects it. Inputs with no name, or of types such as file or
 * reset, are skipped.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;


namespace HtmlWebService
{
	/// <summary>
	/// Summary description for InputTag.
	/// </summary>
	public class InputTag : Tag
	{

		private string parsestring =  @"<\s*input[^>]*>";

		public InputTag()
		{
		}
		
		/*
		 * This function converts the raw string corresponding to the tag
		 * to a ValueNameTag
		 */ 
		override public ArrayList GetValueTags(string page)
		{
			ArrayList valuelist = new ArrayList();

			// Keyed by field name, so later radio or checkbox inputs with the same name extend the
			// record built by the first; it lasts one call only.
			Hashtable hashvaluelist = new Hashtable();

			for (Match match = Regex.Match(page,parsestring,RegexOptions.IgnoreCase); match.Success; match = match.NextMatch())
			{
				ValueNameTag newvaluenametag;
				
				string matchstring = match.Value;

				// A quoted value runs to the closing quote; a bare one stops at whitespace, angle
				// brackets, quote, caret or plus.
				string parsevalue = @"value\s*=\s*(?:" +
					"\""+
					@"(?<1>[^"+
					"\""+
					@"]*)"+
					"\""+
					@"|(?<1>[^<^>^\s^+"+
					"\""+
					@"]*))";

				// Captures only a word-character run, so for name="user.id" the field name is
				// "user".
				string parsename  = @"name\s*=\s*" +
					"\""+
					@"?(\w+)"+
					"\""+
					@"?";

				string parsetype = 	@"type\s*=\s*" +
					"\""+
					@"?(\w+)"+
					"\""+
					@"?";

				Match match_value =   Regex.Match(matchstring,parsevalue,RegexOptions.IgnoreCase);
				Match match_name =   Regex.Match(matchstring,parsename,RegexOptions.IgnoreCase);
				Match match_type =   Regex.Match(matchstring,parsetype,RegexOptions.IgnoreCase);
				// A checked attribute, outside the quoted texts, marks a radio or checkbox value as
				// preselected.
				bool ischecked = Regex.IsMatch(Regex.Replace(matchstring,"\"[^\"]*\"",""),"\\bchecked\\b",RegexOptions.IgnoreCase);

				if (match_name.Success)
				{
					// ToString gives the whole attribute text, such as type="password", so this is
					// a substring test; with no type attribute the match fails and the input
					// counts as text.
					if (Regex.IsMatch(match_type.ToString(),@"(text)|(password)",RegexOptions.IgnoreCase) || (!match_type.Success))
					{
						newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.TEXT);
						newvaluenametag.SetMustSet();
						valuelist.Add(newvaluenametag);
					}
					else if (Regex.IsMatch(match_type.ToString(),@"(radio)",RegexOptions.IgnoreCase))
					{
						// The first radio with a name creates the record and adds it to the result
						// once; later radios reuse it.
						if (hashvaluelist.ContainsKey(match_name.Groups[1].ToString()))
						{
							newvaluenametag = (ValueNameTag)(hashvaluelist[match_name.Groups[1].ToString()]);
						}
						else
						{
							newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.SELECT);
							hashvaluelist.Add(match_name.Groups[1].ToString(),newvaluenametag);
							valuelist.Add(newvaluenametag);
						}

						if (match_value.Success)
						{
							newvaluenametag.addValue(match_value.Groups[1].ToString());

							if (ischecked)
							{
								newvaluenametag.addSelect(match_value.Groups[1].ToString());
							}
						}
						else
						{
							// A radio with no value attribute aborts the whole parse, not just
							// this input.
							throw new SystemException("Incorrect input tags name or type not matched",null);
						}
					}

					else if (Regex.IsMatch(match_type.ToString(),@"(submit)|(image)",RegexOptions.IgnoreCase))
					{
						newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.BUTTON);
						if (match_value.Success)
						{
							newvaluenametag.addValue(match_value.Groups[1].ToString());
						}
						valuelist.Add(newvaluenametag);
					}

					else if (Regex.IsMatch(match_type.ToString(),@"checkbox",RegexOptions.IgnoreCase))
					{
						if (hashvaluelist.ContainsKey(match_name.Groups[1].ToString()))
						{
							newvaluenametag = (ValueNameTag)(hashvaluelist[match_name.Groups[1].ToString()]);
						}
						else
						{
							newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.SELECT);
							valuelist.Add(newvaluenametag);
							hashvaluelist.Add(match_name.Groups[1].ToString(),newvaluenametag);
						}
						// Runs for every checkbox, new or reused; unlike a radio, a checkbox with
						// no value is kept without error.
						newvaluenametag.SetMultiselect();

						if (match_value.Success)
						{
							newvaluenametag.addValue(match_value.Groups[1].ToString());

							if (ischecked)
							{
								newvaluenametag.addSelect(match_value.Groups[1].ToString());
							}
						}
					}
					else if (Regex.IsMatch(match_type.ToString(),@"hidden",RegexOptions.IgnoreCase))
					{
						newvaluenametag = new ValueNameTag(match_name.Groups[1].ToString(),TagTypes.HIDDEN);
						
						if (match_value.Success)
						{
							newvaluenametag.addValue(match_value.Groups[1].ToString());
							// SetValue stores the value as the selection, which is what SetNVPairs
							// posts.
							newvaluenametag.SetValue(match_value.Groups[1].ToString());
						}
						else
						{
							throw new SystemException("Incorrect input tags name or type not matched",null);
						}

						valuelist.Add(newvaluenametag);
					}
				}
			}
			// Text, button and hidden records appear once per input, while radio and checkbox
			// records appear once per name, in the order their first input was met.
			return valuelist;
		}	
	}
}
