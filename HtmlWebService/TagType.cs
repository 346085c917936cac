namespace HtmlWebService
{
	/// <summary>
	/// Summary description for TagType.
	/// </summary>
	public class TagType
	{
		/// <summary>
		/// These private constants cannot be used from outside; the TagTypes enum holds the same
		/// names and order.
		/// </summary>
		private const int BUTTON = 0;
		private const int SELECT = 1;
		private const int TEXTAREA = 2;
		private const int TEXT = 3;
		private const int HIDDEN = 4;


		public TagType()
		{
		}
	}
}
