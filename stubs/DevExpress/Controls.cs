// Stand-in for the DevExpress WinForms suite (not served on NuGet): buttons, check boxes, list
// boxes, panels, style controllers and the data navigator, each over the WinForms control that
// does the same job.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	/// <summary>
	/// One tool tip for all editors, and the WinForms border of a DevExpress border style.
	/// </summary>
	internal static class ToolTips
	{
		private static ToolTip _ToolTip = new ToolTip();

		internal static string Get(Control control)
		{
			return _ToolTip.GetToolTip(control);
		}

		internal static void Set(Control control, string text)
		{
			_ToolTip.SetToolTip(control, text);
		}

		internal static BorderStyle Border(BorderStyles style, BorderStyle defaultStyle)
		{
			switch(style)
			{
				case BorderStyles.Default:
					return defaultStyle;
				case BorderStyles.NoBorder:
					return BorderStyle.None;
				case BorderStyles.Style3D:
					return BorderStyle.Fixed3D;
				default:
					return BorderStyle.FixedSingle;
			}
		}
	}

	/// <summary>
	/// Kept only: a border style that editors take when their own is Default.
	/// </summary>
	public class StyleController : Component, ISupportInitialize
	{
		public StyleController()
		{
		}

		public StyleController(IContainer container)
		{
			container.Add(this);
		}

		public BorderStyles BorderStyle { get; set; }
		public BorderStyles ButtonsStyle { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class SimpleButton : Button
	{
		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();
		public BorderStyles ButtonStyle { get; set; }
		public StyleController StyleController { get; set; }

		public string ToolTip
		{
			get{ return ToolTips.Get(this);}
			set{ ToolTips.Set(this, value);}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Appearance.ApplyTo(this);
			if(Image != null)
				TextImageRelation = TextImageRelation.ImageBeforeText;
		}
	}

	public class CheckEdit : CheckBox
	{
		public CheckEdit()
		{
			Properties = new Repository.RepositoryItemCheckEdit(this);
		}

		public Repository.RepositoryItemCheckEdit Properties { get; private set; }
		public StyleController StyleController { get; set; }

		public object EditValue
		{
			get{ return Checked;}
			set{ Checked = Convert.ToBoolean(value);}
		}
	}

	public class ListBoxControl : ListBox, ISupportInitialize
	{
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// Ascending sorts the items by their text; the list keeps no descending order.
		/// </summary>
		public SortOrder SortOrder
		{
			get{ return Sorted ? SortOrder.Ascending : SortOrder.None;}
			set{ Sorted = value != SortOrder.None;}
		}
	}

	public class PanelControl : Panel, ISupportInitialize
	{
		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();

		public new BorderStyles BorderStyle
		{
			get{ return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default;}
			set{ base.BorderStyle = ToolTips.Border(value, System.Windows.Forms.BorderStyle.Fixed3D);}
		}

		public PanelControl()
		{
			base.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Appearance.ApplyTo(this);
		}
	}

	public enum NavigatorButtonsTextLocation
	{
		None,
		Begin,
		Center,
		End
	}

	public class NavigatorButton
	{
		public bool Visible { get; set; } = true;
	}

	/// <summary>
	/// The editing buttons are kept only: the navigator moves through the records, it edits none.
	/// </summary>
	public class NavigatorButtons
	{
		public NavigatorButton Append { get; private set; } = new NavigatorButton();
		public NavigatorButton CancelEdit { get; private set; } = new NavigatorButton();
		public NavigatorButton EndEdit { get; private set; } = new NavigatorButton();
		public NavigatorButton Remove { get; private set; } = new NavigatorButton();
	}

	/// <summary>
	/// First, previous, next and last buttons over the records of DataSource, with the text
	/// "position of count" in TextStringFormat.
	/// </summary>
	public class DataNavigator : Control
	{
		private object _DataSource;
		private int _Position;
		private Label _Text = new Label();

		public DataNavigator()
		{
			_Text.Dock = DockStyle.Fill;
			_Text.TextAlign = ContentAlignment.MiddleCenter;
			Controls.Add(_Text);
			AddButton(">", delegate { Position++; });
			AddButton(">|", delegate { Position = Count - 1; });
			AddButton("<", delegate { Position--; });
			AddButton("|<", delegate { Position = 0; });
			ShowText();
		}

		public event EventHandler PositionChanged;

		public NavigatorButtons Buttons { get; private set; } = new NavigatorButtons();
		public BorderStyles ButtonStyle { get; set; }
		public StyleController StyleController { get; set; }
		public NavigatorButtonsTextLocation TextLocation { get; set; }
		public string TextStringFormat { get; set; } = "Record {0} of {1}";

		public object DataSource
		{
			get{ return _DataSource;}
			set
			{
				_DataSource = value;
				_Position = 0;
				ShowText();
			}
		}

		/// <summary>
		/// The current record, kept within the records.
		/// </summary>
		public int Position
		{
			get{ return _Position;}
			set
			{
				int position = Math.Max(0, Math.Min(value, Count - 1));
				if(position == _Position)
					return;
				_Position = position;
				ShowText();
				if(PositionChanged != null)
					PositionChanged(this, EventArgs.Empty);
			}
		}

		private int Count
		{
			get
			{
				System.Collections.IList list = _DataSource != null ? ListBindingHelper.GetList(_DataSource) as System.Collections.IList : null;
				return list != null ? list.Count : 0;
			}
		}

		private void AddButton(string text, EventHandler click)
		{
			Button button = new Button();
			button.Text = text;
			button.Width = 24;
			button.Dock = text.StartsWith(">") ? DockStyle.Right : DockStyle.Left;
			button.Click += click;
			Controls.Add(button);
		}

		private void ShowText()
		{
			_Text.Text = Count > 0 ? string.Format(TextStringFormat, _Position + 1, Count) : "";
		}
	}
}

namespace DevExpress.XtraEditors.Repository
{
	public class RepositoryItemCheckEdit : RepositoryItem
	{
		private CheckBox _Owner;

		internal RepositoryItemCheckEdit(CheckBox owner)
		{
			_Owner = owner;
		}

		public string Caption
		{
			get{ return _Owner.Text;}
			set{ _Owner.Text = value;}
		}
	}
}
