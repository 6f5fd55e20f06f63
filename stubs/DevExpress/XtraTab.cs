// Stand-in for the DevExpress WinForms suite (not served on NuGet): XtraTabControl and its pages
// over the WinForms TabControl.
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
	public enum TabPageImagePosition
	{
		Near,
		Far,
		Center
	}

	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
		{
			PrevPage = prevPage;
			Page = page;
		}

		public XtraTabPage PrevPage { get; private set; }
		public XtraTabPage Page { get; private set; }
	}

	public class PageAppearance
	{
		public AppearanceObject Header { get; private set; } = new AppearanceObject();
		public AppearanceObject PageClient { get; private set; } = new AppearanceObject();
	}

	public class XtraTabPage : TabPage
	{
		public PageAppearance Appearance { get; private set; } = new PageAppearance();

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			// Applied once on creation; later appearance changes do nothing here, unlike
			// DevExpress, which repaints.
			Appearance.PageClient.ApplyTo(this);
		}
	}

	public class XtraTabControl : TabControl, System.ComponentModel.ISupportInitialize
	{
		private XtraTabPage _Selected;

		public event TabPageChangedEventHandler SelectedPageChanged;

		public AppearanceObject Appearance { get; private set; } = new AppearanceObject();
		public PageAppearance AppearancePage { get; private set; } = new PageAppearance();
		public TabPageImagePosition PageImagePosition { get; set; }
		/// <summary>
		/// Stored but never used in this stub, unlike DevExpress, where it selects how the tabs are
		/// painted.
		/// </summary>
		public string PaintStyleName { get; set; } = "";

		public XtraTabPage SelectedTabPage
		{
			get{ return SelectedTab as XtraTabPage;}
			set{ SelectedTab = value;}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			XtraTabPage previous = _Selected;
			_Selected = SelectedTabPage;
			if(SelectedPageChanged != null && previous != _Selected)
				SelectedPageChanged(this, new TabPageChangedEventArgs(previous, _Selected));
		}
	}
}
