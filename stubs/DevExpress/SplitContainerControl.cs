// Stand-in for the DevExpress WinForms suite (not served on NuGet): SplitContainerControl over the
// WinForms SplitContainer; each of its panels holds a SplitGroupPanel that takes the child controls.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
	public enum SplitFixedPanel
	{
		None,
		Panel1,
		Panel2
	}

	public enum SplitPanelVisibility
	{
		Both,
		Panel1,
		Panel2
	}

	public class SplitGroupPanel : Panel
	{
		private SplitContainerControl _Owner;
		private bool _First;

		internal SplitGroupPanel(SplitContainerControl owner, bool first)
		{
			_Owner = owner;
			_First = first;
			Dock = DockStyle.Fill;
		}

		public int MinSize
		{
			get{ return _First ? _Owner.Panel1MinSize : _Owner.Panel2MinSize;}
			set
			{
				if(_First)
					_Owner.Panel1MinSize = value;
				else
					_Owner.Panel2MinSize = value;
			}
		}
	}

	public class SplitContainerControl : SplitContainer
	{
		private SplitGroupPanel _Panel1;
		private SplitGroupPanel _Panel2;
		private int _PendingPosition = -1;

		public SplitContainerControl()
		{
			_Panel1 = new SplitGroupPanel(this, true);
			_Panel2 = new SplitGroupPanel(this, false);
			base.Panel1.Controls.Add(_Panel1);
			base.Panel2.Controls.Add(_Panel2);
			base.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
		}

		public new SplitGroupPanel Panel1
		{
			get{ return _Panel1;}
		}

		public new SplitGroupPanel Panel2
		{
			get{ return _Panel2;}
		}

		/// <summary>
		/// True puts the panels side by side, false one above the other.
		/// </summary>
		public bool Horizontal
		{
			get{ return Orientation == Orientation.Vertical;}
			set{ Orientation = value ? Orientation.Vertical : Orientation.Horizontal;}
		}

		public SplitPanelVisibility PanelVisibility
		{
			get{ return Panel1Collapsed ? SplitPanelVisibility.Panel2 : Panel2Collapsed ? SplitPanelVisibility.Panel1 : SplitPanelVisibility.Both;}
			set
			{
				Panel1Collapsed = value == SplitPanelVisibility.Panel2;
				Panel2Collapsed = value == SplitPanelVisibility.Panel1;
			}
		}

		public new SplitFixedPanel FixedPanel
		{
			get{ return (SplitFixedPanel)(int)base.FixedPanel;}
			set{ base.FixedPanel = (System.Windows.Forms.FixedPanel)(int)value;}
		}

		/// <summary>
		/// The size of the first panel. A position that does not fit yet is kept until the control
		/// has grown to take it.
		/// </summary>
		public int SplitterPosition
		{
			get{ return SplitterDistance;}
			set
			{
				_PendingPosition = value;
				ApplyPosition();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			ApplyPosition();
		}

		private void ApplyPosition()
		{
			int room = (Horizontal ? Width : Height) - SplitterWidth - Panel2MinSize;
			if(_PendingPosition >= Panel1MinSize && _PendingPosition <= room)
			{
				SplitterDistance = _PendingPosition;
				_PendingPosition = -1;
			}
		}
	}
}
