// Stand-in for the Office command bars (office.dll, Microsoft.Office.Core, not served on NuGet): each
// bar is a WinForms tool strip in its window's bar panel, its row the strip's place from the top; each
// button is a tool strip button whose click raises the button's Click event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
	public enum MsoBarPosition
	{
		msoBarTop = 1
	}

	public enum MsoControlType
	{
		msoControlButton = 1
	}

	public enum MsoButtonStyle
	{
		msoButtonCaption = 2
	}

	public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

	public class CommandBars : IEnumerable
	{
		private Panel _Panel;
		private List<CommandBar> _Bars = new List<CommandBar>();

		internal CommandBars(Panel panel)
		{
			_Panel = panel;
		}

		/// <summary>
		/// The bar with the given name.
		/// </summary>
		public CommandBar this[object Index]
		{
			get{ return _Bars.Find(b => b.Name == (string)Index);}
		}

		/// <summary>
		/// A new bar, shown at the top; Office keeps a temporary bar for this session only.
		/// </summary>
		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			ToolStrip strip = new ToolStrip();
			strip.Name = (string)Name;
			strip.Text = (string)Name;
			strip.GripStyle = ToolStripGripStyle.Visible;
			strip.Dock = DockStyle.Top;
			_Panel.Controls.Add(strip);
			_Panel.Controls.SetChildIndex(strip, 0);
			CommandBar bar = new CommandBar(this, strip);
			_Bars.Add(bar);
			return bar;
		}

		internal Panel Panel
		{
			get{ return _Panel;}
		}

		internal void Remove(CommandBar bar)
		{
			_Bars.Remove(bar);
		}

		public IEnumerator GetEnumerator()
		{
			return _Bars.ToArray().GetEnumerator();
		}
	}

	public class CommandBar
	{
		private CommandBars _Owner;
		private ToolStrip _Strip;

		internal CommandBar(CommandBars owner, ToolStrip strip)
		{
			_Owner = owner;
			_Strip = strip;
			Controls = new CommandBarControls(strip);
		}

		public string Name
		{
			get{ return _Strip.Name;}
		}

		public CommandBarControls Controls { get; private set; }

		public bool Visible
		{
			get{ return _Strip.Visible;}
			set{ _Strip.Visible = value;}
		}

		/// <summary>
		/// Rows count from the top; docked strips stack in the reverse of their child order.
		/// </summary>
		public int RowIndex
		{
			get{ return _Owner.Panel.Controls.Count - 1 - _Owner.Panel.Controls.GetChildIndex(_Strip);}
			set{ _Owner.Panel.Controls.SetChildIndex(_Strip, Math.Max(0, _Owner.Panel.Controls.Count - 1 - value));}
		}

		public int Top
		{
			get{ return _Strip.Top;}
			set{ _Strip.Top = value;}
		}

		public int Left
		{
			get{ return _Strip.Left;}
			set{ _Strip.Left = value;}
		}

		public void Delete()
		{
			_Owner.Panel.Controls.Remove(_Strip);
			_Owner.Remove(this);
			_Strip.Dispose();
		}
	}

	public class CommandBarControls
	{
		private ToolStrip _Strip;
		private List<CommandBarControl> _Controls = new List<CommandBarControl>();

		internal CommandBarControls(ToolStrip strip)
		{
			_Strip = strip;
		}

		public int Count
		{
			get{ return _Controls.Count;}
		}

		/// <summary>
		/// The control at a one-based index, as Office counts.
		/// </summary>
		public CommandBarControl this[object Index]
		{
			get{ return _Controls[(int)Index - 1];}
		}

		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			ToolStripButton item = new ToolStripButton();
			_Strip.Items.Add(item);
			CommandBarButton button = new CommandBarButton(this, item);
			_Controls.Add(button);
			return button;
		}

		internal void Remove(CommandBarControl control)
		{
			_Controls.Remove(control);
			_Strip.Items.Remove(control.Item);
		}
	}

	public class CommandBarControl
	{
		private CommandBarControls _Owner;

		internal CommandBarControl(CommandBarControls owner, ToolStripItem item)
		{
			_Owner = owner;
			Item = item;
		}

		internal ToolStripItem Item { get; private set; }

		public string Caption
		{
			get{ return Item.Text;}
			set{ Item.Text = value;}
		}

		public bool Enabled
		{
			get{ return Item.Enabled;}
			set{ Item.Enabled = value;}
		}

		public void Delete(object Temporary)
		{
			_Owner.Remove(this);
			Item.Dispose();
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		internal CommandBarButton(CommandBarControls owner, ToolStripButton item) : base(owner, item)
		{
			item.Click += delegate { Execute(); };
		}

		public MsoButtonStyle Style
		{
			get{ return ((ToolStripButton)Item).DisplayStyle == ToolStripItemDisplayStyle.Text ? MsoButtonStyle.msoButtonCaption : 0;}
			set{ ((ToolStripButton)Item).DisplayStyle = value == MsoButtonStyle.msoButtonCaption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.ImageAndText;}
		}

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>
		/// Runs the button's action, as a click does.
		/// </summary>
		public void Execute()
		{
			bool cancelDefault = false;
			if(Click != null)
				Click(this, ref cancelDefault);
		}
	}
}
