// Stand-in for the DevExpress WinForms suite (not served on NuGet): the XtraEditors forms and editors
// its callers use, each over the WinForms control that does the same job.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public class XtraForm : Form
	{
		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();

		protected override void OnLoad(EventArgs e)
		{
			Appearance.ApplyTo(this);
			base.OnLoad(e);
		}
	}

	public class XtraUserControl : UserControl
	{
		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Appearance.ApplyTo(this);
		}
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

		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();

		public new BorderStyles BorderStyle
		{
			get{ return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.Default : BorderStyles.Simple;}
			set{ base.BorderStyle = ToolTips.Border(value, System.Windows.Forms.BorderStyle.None);}
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Appearance.ApplyTo(this);
			HorzAlignment h = Appearance.TextOptions.HAlignment;
			VertAlignment v = Appearance.TextOptions.VAlignment;
			int column = h == HorzAlignment.Far ? 2 : h == HorzAlignment.Center ? 1 : 0;
			int row = v == VertAlignment.Bottom ? 2 : v == VertAlignment.Center ? 1 : 0;
			TextAlign = (System.Drawing.ContentAlignment)(1 << (row * 4 + column));
		}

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
				// Vertical in DevExpress wraps the text and grows the label's height, while this
				// stub only turns AutoSize off.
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

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;

		protected virtual RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemTextEdit();
		}

		public RepositoryItemTextEdit Properties
		{
			get{ return _Properties;}
		}

		public StyleController StyleController { get; set; }

		public string ToolTip
		{
			get{ return ToolTips.Get(this);}
			set{ ToolTips.Set(this, value);}
		}

		/// <summary>
		/// This stub reads the value back as the text string, so a number or date set here comes
		/// back as its text, while DevExpress keeps the object that was set.
		/// </summary>
		public virtual object EditValue
		{
			get{ return Text;}
			set{ Text = Convert.ToString(value);}
		}

		/// <summary>
		/// A new text passes EditValueChanging first, which may refuse or replace it.
		/// </summary>
		public override string Text
		{
			get{ return base.Text;}
			set
			{
				string text = Changing(value);
				if(text != null)
					base.Text = text;
			}
		}

		private string Changing(string text)
		{
			if(EditValueChanging == null || text == base.Text)
				return text;
			ChangingEventArgs e = new ChangingEventArgs(base.Text, text);
			EditValueChanging(this, e);
			return e.Cancel ? null : Convert.ToString(e.NewValue);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			_Properties.OnKeyPress(this, e);
			// In this stub only printable keys pass EditValueChanging; Backspace, Delete, cut and
			// paste change the text without it, while DevExpress raises EditValueChanging for each
			// change the user makes.
			if(!e.Handled && !ReadOnly && !char.IsControl(e.KeyChar))
			{
				string typed = base.Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString());
				string text = Changing(typed);
				if(text != typed)
				{
					e.Handled = true;
					if(text != null)
					{
						base.Text = text;
						SelectionStart = text.Length;
					}
				}
			}
			base.OnKeyPress(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if(EditValueChanged != null)
				EditValueChanged(this, e);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			BorderStyles style = _Properties.BorderStyle != BorderStyles.Default || StyleController == null ? _Properties.BorderStyle : StyleController.BorderStyle;
			BorderStyle = ToolTips.Border(style, BorderStyle);
			_Properties.Appearance.ApplyTo(this);
			HorzAlignment align = _Properties.Appearance.TextOptions.HAlignment;
			if(align != HorzAlignment.Default)
				TextAlign = align == HorzAlignment.Far ? HorizontalAlignment.Right : align == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
		}
	}

	/// <summary>
	/// A text editor with buttons at its right end; a button raises ButtonClick.
	/// </summary>
	public class ButtonEdit : TextEdit
	{
		public ButtonEdit()
		{
			Properties.Buttons.Changed += delegate { LayoutButtons(); };
		}

		public event ButtonPressedEventHandler ButtonClick;

		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemButtonEdit();
		}

		public new RepositoryItemButtonEdit Properties
		{
			get{ return (RepositoryItemButtonEdit)base.Properties;}
		}

		/// <summary>
		/// A time editor takes its time as typed text, so its spin buttons are not shown.
		/// </summary>
		private void LayoutButtons()
		{
			Controls.Clear();
			if(this is TimeEdit)
				return;
			foreach(EditorButton button in Properties.Buttons)
			{
				EditorButton pressed = button;
				Button control = new Button();
				control.Text = button.Kind == ButtonPredefines.Ellipsis ? "..." : button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown ? "v" : "";
				control.Dock = DockStyle.Right;
				control.Width = 20;
				control.Cursor = Cursors.Default;
				control.Visible = button.Visible;
				control.Click += delegate { OnButtonClick(pressed); };
				Controls.Add(control);
			}
		}

		protected virtual void OnButtonClick(EditorButton button)
		{
			if(ButtonClick != null)
				ButtonClick(this, new ButtonPressedEventArgs(button));
		}
	}

	/// <summary>
	/// A button editor whose drop-down button lists Properties.Items; the text is the chosen item.
	/// </summary>
	public class ComboBoxEdit : ButtonEdit
	{
		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemComboBox();
		}

		public new RepositoryItemComboBox Properties
		{
			get{ return (RepositoryItemComboBox)base.Properties;}
		}

		public int SelectedIndex
		{
			get
			{
				for(int i = 0; i < Properties.Items.Count; i++)
				{
					if(Convert.ToString(Properties.Items[i]) == Text)
						return i;
				}
				return -1;
			}
			set{ Text = value >= 0 && value < Properties.Items.Count ? Convert.ToString(Properties.Items[value]) : "";}
		}

		public object SelectedItem
		{
			get
			{
				int index = SelectedIndex;
				return index >= 0 ? Properties.Items[index] : null;
			}
			set{ SelectedIndex = Properties.Items.IndexOf(value);}
		}

		protected override void OnButtonClick(EditorButton button)
		{
			base.OnButtonClick(button);
			if(button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.DropDown)
				return;
			ContextMenuStrip list = new ContextMenuStrip();
			for(int i = 0; i < Properties.Items.Count; i++)
			{
				int index = i;
				list.Items.Add(Convert.ToString(Properties.Items[i]), null, delegate { SelectedIndex = index; });
			}
			list.Show(this, 0, Height);
		}
	}

	/// <summary>
	/// A time of day as text; Time reads the text back, today's date when it is not a time.
	/// </summary>
	public class TimeEdit : ButtonEdit
	{
		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemTimeEdit();
		}

		public new RepositoryItemTimeEdit Properties
		{
			get{ return (RepositoryItemTimeEdit)base.Properties;}
		}

		public DateTime Time
		{
			get
			{
				DateTime time;
				return DateTime.TryParse(Text, out time) ? time : DateTime.Today;
			}
			set{ Text = value.ToString(Properties.Mask.EditMask != "" ? Properties.Mask.EditMask : "HH:mm");}
		}

		public override object EditValue
		{
			get{ return Time;}
			set{ Time = Convert.ToDateTime(value);}
		}
	}

	/// <summary>
	/// A date as text; the drop-down button opens a month calendar.
	/// </summary>
	public class DateEdit : ButtonEdit
	{
		protected override RepositoryItemTextEdit CreateProperties()
		{
			return new RepositoryItemDateEdit();
		}

		public new RepositoryItemDateEdit Properties
		{
			get{ return (RepositoryItemDateEdit)base.Properties;}
		}

		public DateTime DateTime
		{
			get
			{
				DateTime date;
				return System.DateTime.TryParse(Text, out date) ? date : System.DateTime.MinValue;
			}
			set{ Text = value.ToString("d");}
		}

		public override object EditValue
		{
			get{ return DateTime;}
			set{ DateTime = Convert.ToDateTime(value);}
		}

		protected override void OnButtonClick(EditorButton button)
		{
			// This stub opens the calendar for any button, whatever its kind, while in DevExpress
			// only the drop-down button opens it and other buttons just raise ButtonClick.
			base.OnButtonClick(button);
			MonthCalendar calendar = new MonthCalendar();
			calendar.MaxSelectionCount = 1;
			calendar.ShowWeekNumbers = Properties.ShowWeekNumbers;
			if(DateTime != System.DateTime.MinValue)
				calendar.SetDate(DateTime);
			ToolStripDropDown drop = new ToolStripDropDown();
			drop.Items.Add(new ToolStripControlHost(calendar));
			calendar.DateSelected += delegate(object sender, DateRangeEventArgs e) { DateTime = e.Start; drop.Close(); };
			drop.Show(this, 0, Height);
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
		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();
		public AppearanceObject AppearanceDisabled { get; private set; } = new AppearanceObject();
		public BorderStyles BorderStyle { get; set; }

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

		public event KeyPressEventHandler KeyPress;

		/// <summary>
		/// In this stub ReadOnly and MaxLength read and write the owning text box, not the item, so
		/// they need Owner, which only TextEdit's constructor sets; DevExpress keeps them on the
		/// repository item.
		/// </summary>
		public bool ReadOnly
		{
			get{ return Owner.ReadOnly;}
			set{ Owner.ReadOnly = value;}
		}

		public int MaxLength
		{
			get{ return Owner.MaxLength;}
			set{ Owner.MaxLength = value;}
		}

		/// <summary>
		/// In this stub only TimeEdit's Time setter reads Mask, using EditMask as a format; no mask
		/// limits typing, and DisplayFormat and EditFormat are stored only, while DevExpress
		/// applies all three.
		/// </summary>
		public MaskProperties Mask { get; private set; } = new MaskProperties();
		public FormatInfo DisplayFormat { get; private set; } = new FormatInfo();
		public FormatInfo EditFormat { get; private set; } = new FormatInfo();

		internal void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			if(KeyPress != null)
				KeyPress(sender, e);
		}
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		private TextEditStyles _TextEditStyle;

		public EditorButtonCollection Buttons { get; private set; } = new EditorButtonCollection();

		/// <summary>
		/// Any style but Standard keeps the text from being typed.
		/// </summary>
		public TextEditStyles TextEditStyle
		{
			get{ return _TextEditStyle;}
			set
			{
				_TextEditStyle = value;
				ReadOnly = value != TextEditStyles.Standard;
			}
		}
	}

	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		public ComboBoxItemCollection Items { get; private set; } = new ComboBoxItemCollection();
	}

	public class ComboBoxItemCollection : System.Collections.ObjectModel.Collection<object>
	{
		public void AddRange(object[] items)
		{
			foreach(object item in items)
				Add(item);
		}
	}

	public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
	{
	}

	public class RepositoryItemDateEdit : RepositoryItemButtonEdit
	{
		public bool ShowWeekNumbers { get; set; }
		public RepositoryItemTimeEdit VistaTimeProperties { get; private set; } = new RepositoryItemTimeEdit();
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
	}

	public class RepositoryItemMarqueeProgressBar : RepositoryItem
	{
	}
}
