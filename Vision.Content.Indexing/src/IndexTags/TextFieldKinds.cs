/*
 * Declares two TextField subclasses whose constructors only forward the field name and text to the
 * base.
 */
namespace Vision.Content.Indexing.IndexTags
{
	public class TextFieldKeyWord : TextField
	{
		public TextFieldKeyWord(string field, string text) : base(field, text) { }
	}


	public class TextFieldUnstored : TextField
	{
		public TextFieldUnstored(string field, string text) : base(field, text) { }
	}
}
