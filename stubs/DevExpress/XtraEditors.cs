// Stand-in for the DevExpress WinForms suite (not served on NuGet): the XtraEditors forms and editors
// its callers use, each over the WinForms control that does the same job.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class XtraForm : Form
	{
	}

	public class XtraUserControl : UserControl
	{
	}

	public enum LabelAutoSizeMode
	{
		Default,
		None,
		Horizontal,
		Vertical
	}

	public class LabelControl : Label
	{
		private LabelAutoSizeMode _AutoSizeMode = LabelAutoSizeMode.Default;

		public LabelControl()
		{
			AutoSize = true;
		}

		/// <summary>
		/// Default and Horizontal grow the label with its text; None and Vertical keep its width.
		/// </summary>
		public LabelAutoSizeMode AutoSizeMode
		{
			get{ return _AutoSizeMode;}
			set
			{
				_AutoSizeMode = value;
				AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
			}
		}
	}

	public class TextEdit : TextBox
	{
		private RepositoryItemTextEdit _Properties;

		public TextEdit()
		{
			_Properties = CreateProperties();
			_Properties.Owner = this;
		}

		protected virtual RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemTextEdit();
		}

		public RepositoryItemTextEdit Properties
		{
			get{ return _Properties;}
		}
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			Multiline = true;
			AcceptsReturn = true;
			ScrollBars = ScrollBars.Vertical;
		}

		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemMemoEdit();
		}

		public new RepositoryItemMemoEdit Properties
		{
			get{ return (RepositoryItemMemoEdit)base.Properties;}
		}
	}

	public class MarqueeProgressBarControl : ProgressBar
	{
		public MarqueeProgressBarControl()
		{
			Style = ProgressBarStyle.Marquee;
			Properties = new RepositoryItemMarqueeProgressBar();
		}

		public RepositoryItemMarqueeProgressBar Properties { get; private set; }
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// An editor's settings. Settings take effect at once, so BeginInit/EndInit have nothing to hold back.
	/// </summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		internal TextBoxBase Owner;

		public bool ReadOnly
		{
			get{ return Owner.ReadOnly;}
			set{ Owner.ReadOnly = value;}
		}
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
	}

	public class RepositoryItemMarqueeProgressBar : RepositoryItem
	{
	}
}
