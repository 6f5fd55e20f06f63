/*
 * Base for caller-supplied name and text pairs that MessageIndexTag adds, lowercased, as keyword
 * or unstored fields depending on the subclass.
 */
namespace Vision.Content.Indexing.IndexTags
{
	public abstract class TextField
	{
		private string _Field = "";
		private string _Text = "";

		public virtual string Field {
			get { return _Field; } 
			set { _Field = value;}
		}

		public virtual string Text {
			get { return _Text; } 
			set { _Text = value;}
		}

		public TextField (string field, string text)
		{
			_Field = field;
			_Text = text;
		}

		protected TextField ()
		{

		}
	}
}
