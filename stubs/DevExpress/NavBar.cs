// Stand-in for the DevExpress WinForms suite (not served on NuGet): the navigation-pane NavBarControl
// over WinForms panels. The active group's caption is on top, its links (or its control container)
// in the middle, and one button per visible group at the bottom makes that group active.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar
{
	[Flags]
	public enum NavBarDragDrop
	{
		None = 0,
		Default = 1,
		AllowDrag = 2,
		AllowDrop = 4,
		AllowOuterDrop = 8
	}

	public enum NavBarGroupStyle
	{
		Default,
		SmallIconsList,
		LargeIconsList,
		SmallIconsText,
		LargeIconsText,
		ControlContainer
	}

	public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

	public class NavBarGroupEventArgs : EventArgs
	{
		public NavBarGroupEventArgs(NavBarGroup group)
		{
			Group = group;
		}

		public NavBarGroup Group { get; private set; }
	}

	public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

	public class NavBarLinkEventArgs : EventArgs
	{
		public NavBarLinkEventArgs(NavBarItemLink link)
		{
			Link = link;
		}

		public NavBarItemLink Link { get; private set; }
	}

	public class OptionsNavPane
	{
		/// <summary>
		/// Stored only in this stub, while the DevExpress navigation pane uses ExpandedWidth as its
		/// width when expanded.
		/// </summary>
		public int ExpandedWidth { get; set; }
	}

	public class NavBarGroupControlContainer : Panel
	{
	}

	public abstract class NavElement : Component
	{
		private string _Caption = "";
		private string _Hint = "";

		public string Name { get; set; } = "";

		public string Caption
		{
			get{ return _Caption;}
			set{ _Caption = value; Changed();}
		}

		public string Hint
		{
			get{ return _Hint;}
			set{ _Hint = value; Changed();}
		}

		internal abstract void Changed();
	}

	public class NavBarItem : NavElement
	{
		private bool _Enabled = true;

		public NavBarItem()
		{
			Links = new List<NavBarItemLink>();
		}

		public NavBarControl NavBar { get; internal set; }
		public List<NavBarItemLink> Links { get; private set; }

		public bool Enabled
		{
			get{ return _Enabled;}
			set{ _Enabled = value; Changed();}
		}

		internal override void Changed()
		{
			if(NavBar != null)
				NavBar.Relayout();
		}
	}

	public class NavBarItemLink
	{
		public NavBarItemLink(NavBarItem item)
		{
			Item = item;
			item.Links.Add(this);
		}

		public NavBarItem Item { get; private set; }
		public NavBarGroup Group { get; internal set; }
	}

	public class NavBarItemLinkCollection : Collection<NavBarItemLink>
	{
		private NavBarGroup _Group;

		internal NavBarItemLinkCollection(NavBarGroup group)
		{
			_Group = group;
		}

		public void AddRange(NavBarItemLink[] links)
		{
			foreach(NavBarItemLink link in links)
				Add(link);
		}

		protected override void InsertItem(int index, NavBarItemLink item)
		{
			base.InsertItem(index, item);
			item.Group = _Group;
			_Group.Changed();
		}
	}

	public class NavBarGroup : NavElement
	{
		private bool _Visible = true;
		private int _SelectedLinkIndex = -1;
		private NavBarItemLink _SelectedLink;

		public NavBarGroup()
		{
			ItemLinks = new NavBarItemLinkCollection(this);
		}

		public NavBarControl NavBar { get; internal set; }
		public NavBarItemLinkCollection ItemLinks { get; private set; }
		public NavBarGroupControlContainer ControlContainer { get; set; }
		public NavBarGroupStyle GroupStyle { get; set; }
		public NavBarDragDrop DragDropFlags { get; set; }
		/// <summary>
		/// Expanded and GroupClientHeight are stored only in this stub and change no layout, while
		/// DevExpress uses them to expand groups and to size a group's client area.
		/// </summary>
		public bool Expanded { get; set; }
		public int GroupClientHeight { get; set; }

		public bool Visible
		{
			get{ return _Visible;}
			set{ _Visible = value; Changed();}
		}

		public int SelectedLinkIndex
		{
			get{ return SelectedLink != null ? ItemLinks.IndexOf(SelectedLink) : -1;}
			set{ _SelectedLinkIndex = value;}
		}

		/// <summary>
		/// The chosen link, else the link at SelectedLinkIndex. A new link raises the nav bar's
		/// SelectedLinkChanged.
		/// </summary>
		public NavBarItemLink SelectedLink
		{
			get
			{
				if(_SelectedLink == null && _SelectedLinkIndex >= 0 && _SelectedLinkIndex < ItemLinks.Count)
					return ItemLinks[_SelectedLinkIndex];
				return _SelectedLink;
			}
			set
			{
				if(value == _SelectedLink)
					return;
				_SelectedLink = value;
				Changed();
				if(NavBar != null)
					NavBar.OnSelectedLinkChanged(this, value);
			}
		}

		internal override void Changed()
		{
			if(NavBar != null)
				NavBar.Relayout();
		}
	}

	public class NavGroupCollection : Collection<NavBarGroup>
	{
		private NavBarControl _NavBar;

		internal NavGroupCollection(NavBarControl navBar)
		{
			_NavBar = navBar;
		}

		public void AddRange(NavBarGroup[] groups)
		{
			foreach(NavBarGroup group in groups)
				Add(group);
		}

		protected override void InsertItem(int index, NavBarGroup item)
		{
			base.InsertItem(index, item);
			item.NavBar = _NavBar;
			_NavBar.Relayout();
		}
	}

	public class NavItemCollection : Collection<NavBarItem>
	{
		private NavBarControl _NavBar;

		internal NavItemCollection(NavBarControl navBar)
		{
			_NavBar = navBar;
		}

		public void AddRange(NavBarItem[] items)
		{
			foreach(NavBarItem item in items)
				Add(item);
		}

		protected override void InsertItem(int index, NavBarItem item)
		{
			base.InsertItem(index, item);
			item.NavBar = _NavBar;
		}
	}

	public class NavBarControl : Panel, ISupportInitialize
	{
		private Label _Header = new Label();
		private Panel _Content = new Panel();
		private Panel _GroupButtons = new Panel();
		private NavBarGroup _ActiveGroup;
		private int _InitCount;

		public NavBarControl()
		{
			Groups = new NavGroupCollection(this);
			Items = new NavItemCollection(this);
			_Header.Dock = DockStyle.Top;
			_Header.Height = 26;
			_Header.Font = new Font(Control.DefaultFont, FontStyle.Bold);
			_Header.TextAlign = ContentAlignment.MiddleLeft;
			_Header.BackColor = SystemColors.ControlDark;
			_Header.ForeColor = SystemColors.ControlLightLight;
			_Content.Dock = DockStyle.Fill;
			_Content.AutoScroll = true;
			_Content.BackColor = SystemColors.Window;
			_GroupButtons.Dock = DockStyle.Bottom;
			Controls.Add(_Content);
			Controls.Add(_Header);
			Controls.Add(_GroupButtons);
		}

		public event NavBarGroupEventHandler ActiveGroupChanged;
		public event NavBarSelectedLinkChangedEventHandler SelectedLinkChanged;
		public event NavBarLinkEventHandler HotTrackedLinkChanged;
		public event NavBarDragDropEventHandler NavDragDrop;

		public NavGroupCollection Groups { get; private set; }
		public NavItemCollection Items { get; private set; }
		public OptionsNavPane OptionsNavPane { get; private set; } = new OptionsNavPane();
		/// <summary>
		/// Stored only in this stub: a click on a link selects and highlights it whatever
		/// AllowSelectedLink holds, while DevExpress keeps links unselected when it is false.
		/// </summary>
		public bool AllowSelectedLink { get; set; }
		public bool EachGroupHasSelectedLink { get; set; }
		public NavBarDragDrop DragDropFlags { get; set; }
		public string ContentButtonHint { get; set; }
		/// <summary>
		/// Stored only in this stub, which always lays out plain WinForms buttons, while setting
		/// View in DevExpress changes how the control is painted.
		/// </summary>
		public object View { get; set; }

		public NavBarGroup ActiveGroup
		{
			get{ return _ActiveGroup;}
			set
			{
				if(value == _ActiveGroup)
					return;
				_ActiveGroup = value;
				Relayout();
				if(ActiveGroupChanged != null && _InitCount == 0)
					ActiveGroupChanged(this, new NavBarGroupEventArgs(value));
			}
		}

		public NavBarItemLink SelectedLink
		{
			get{ return _ActiveGroup != null ? _ActiveGroup.SelectedLink : null;}
			set
			{
				if(value != null && value.Group != null)
					value.Group.SelectedLink = value;
			}
		}

		public void BeginInit()
		{
			_InitCount++;
		}

		public void EndInit()
		{
			if(--_InitCount == 0)
				Relayout();
		}

		internal void OnSelectedLinkChanged(NavBarGroup group, NavBarItemLink link)
		{
			if(SelectedLinkChanged != null && _InitCount == 0)
				SelectedLinkChanged(this, new NavBarSelectedLinkChangedEventArgs(group, link));
		}

		/// <summary>
		/// This stub raises NavDragDrop for any drop the panel receives without checking
		/// DragDropFlags, which DevExpress uses to allow or refuse dragging and dropping links.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
			if(NavDragDrop != null)
				NavDragDrop(this, new NavBarDragDropEventArgs(drgevent, _ActiveGroup));
		}

		/// <summary>
		/// Shows the active group and one button for each visible group.
		/// </summary>
		internal void Relayout()
		{
			if(_InitCount > 0)
				return;

			foreach(Control control in Controls)
			{
				if(control is NavBarGroupControlContainer)
					control.Visible = false;
			}
			_Content.Controls.Clear();
			_GroupButtons.Controls.Clear();
			_Header.Text = _ActiveGroup != null ? _ActiveGroup.Caption : "";

			if(_ActiveGroup != null && _ActiveGroup.GroupStyle == NavBarGroupStyle.ControlContainer && _ActiveGroup.ControlContainer != null)
			{
				_ActiveGroup.ControlContainer.Dock = DockStyle.Fill;
				_ActiveGroup.ControlContainer.Visible = true;
				_Content.Controls.Add(_ActiveGroup.ControlContainer);
			}
			else if(_ActiveGroup != null)
			{
				for(int i = _ActiveGroup.ItemLinks.Count - 1; i >= 0; i--)
					_Content.Controls.Add(LinkButton(_ActiveGroup.ItemLinks[i]));
			}

			int height = 0;
			for(int i = Groups.Count - 1; i >= 0; i--)
			{
				NavBarGroup group = Groups[i];
				if(!group.Visible)
					continue;
				Button button = new Button();
				button.Text = group.Caption;
				button.Dock = DockStyle.Top;
				button.Height = 26;
				button.Font = group == _ActiveGroup ? _Header.Font : Control.DefaultFont;
				button.Click += delegate { ActiveGroup = group; };
				_GroupButtons.Controls.Add(button);
				height += button.Height;
			}
			_GroupButtons.Height = height;
		}

		private Control LinkButton(NavBarItemLink link)
		{
			Button button = new Button();
			button.Text = link.Item.Caption;
			button.Enabled = link.Item.Enabled;
			button.Dock = DockStyle.Top;
			button.Height = 24;
			button.FlatStyle = FlatStyle.Flat;
			button.FlatAppearance.BorderSize = 0;
			button.TextAlign = ContentAlignment.MiddleLeft;
			button.ContextMenu = ContextMenu;
			if(link == link.Group.SelectedLink)
				button.BackColor = SystemColors.GradientInactiveCaption;
			if(link.Item.Hint != "")
				XtraEditors.ToolTips.Set(button, link.Item.Hint);
			button.Click += delegate { link.Group.SelectedLink = link; };
			button.MouseEnter += delegate { HotTracked(link); };
			button.MouseLeave += delegate { HotTracked(null); };
			return button;
		}

		private void HotTracked(NavBarItemLink link)
		{
			if(HotTrackedLinkChanged != null)
				HotTrackedLinkChanged(this, new NavBarLinkEventArgs(link));
		}
	}
}

namespace DevExpress.XtraNavBar.ViewInfo
{
	/// <summary>
	/// Skins are not drawn here: the name of the view is kept only.
	/// </summary>
	public class StandardSkinNavigationPaneViewInfoRegistrator
	{
		public StandardSkinNavigationPaneViewInfoRegistrator(string skinName)
		{
			SkinName = skinName;
		}

		public string SkinName { get; private set; }
	}

	public delegate void NavBarSelectedLinkChangedEventHandler(object sender, NavBarSelectedLinkChangedEventArgs e);

	public class NavBarSelectedLinkChangedEventArgs : EventArgs
	{
		public NavBarSelectedLinkChangedEventArgs(NavBarGroup group, NavBarItemLink link)
		{
			Group = group;
			Link = link;
		}

		public NavBarGroup Group { get; private set; }
		public NavBarItemLink Link { get; private set; }
	}

	public delegate void NavBarDragDropEventHandler(object sender, NavBarDragDropEventArgs e);

	public class NavBarDragDropEventArgs : DragEventArgs
	{
		public NavBarDragDropEventArgs(DragEventArgs e, NavBarGroup group)
			: base(e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect)
		{
			Group = group;
		}

		public NavBarGroup Group { get; private set; }
	}
}
