// Stand-in for the DevExpress WinForms suite (not served on NuGet): the editor buttons, border
// styles, masks and the event arguments of DevExpress.XtraEditors.Controls and .Mask.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles
	{
		Default,
		NoBorder,
		Simple,
		Flat,
		HotFlat,
		UltraFlat,
		Style3D,
		Office2003
	}

	public enum ButtonPredefines
	{
		Ellipsis,
		Close,
		Right,
		Left,
		Up,
		Down,
		OK,
		Plus,
		Minus,
		Undo,
		Redo,
		Combo,
		Delete,
		Search,
		Clear,
		DropDown
	}

	public enum TextEditStyles
	{
		Standard,
		DisableTextEditor,
		HideTextEditor
	}

	public class EditorButton
	{
		public EditorButton() : this(ButtonPredefines.Ellipsis)
		{
		}

		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; set; }
		public bool Visible { get; set; } = true;
	}

	public class EditorButtonCollection : Collection<EditorButton>
	{
		internal event EventHandler Changed;

		public void AddRange(EditorButton[] buttons)
		{
			foreach(EditorButton button in buttons)
				Add(button);
		}

		protected override void InsertItem(int index, EditorButton item)
		{
			base.InsertItem(index, item);
			if(Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}

	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button)
		{
			Button = button;
		}

		public EditorButton Button { get; private set; }
	}

	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	/// <summary>
	/// Raised before an editor takes a new value: Cancel keeps the old one, a changed NewValue is
	/// taken instead.
	/// </summary>
	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}

		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}
}

namespace DevExpress.XtraEditors.Mask
{
	public enum MaskType
	{
		None,
		DateTime,
		DateTimeAdvancingCaret,
		Numeric,
		RegEx,
		Regular,
		Simple
	}

	/// <summary>
	/// Kept only: the editors take any text, their callers check the values.
	/// </summary>
	public class MaskProperties
	{
		public string EditMask { get; set; } = "";
		public MaskType MaskType { get; set; }
	}
}
