using System.Collections;


namespace HtmlWebService
{
	/// <summary>
	/// Summary description for Tag.
	/// </summary>
	public class Tag
	{
		public Tag()
		{
		}

		/*
		 * This method passes a string converts into a list of valuename 
		 * tags
		 */ 
		virtual public ArrayList GetValueTags(string page)
		{
			// Base version finds nothing; each subclass returns its own ValueNameTag list for the
			// given markup.
			return null;
		}

	}
}
