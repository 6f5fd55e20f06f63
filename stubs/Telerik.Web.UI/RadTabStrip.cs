// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the tab strip and the
// multi-page it switches. A tab is a link that posts back; the selected tab selects the page view of
// the same index. All page views render, the others hidden.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadTab
	{
		public RadTab()
		{
		}

		public RadTab(string text)
		{
			Text = text;
		}

		public string Text { get; set; }

		public int Index { get; internal set; }
	}

	public class RadTabCollection : List<RadTab>
	{
	}

	public class RadTabStripEventArgs : EventArgs
	{
		public RadTabStripEventArgs(RadTab tab)
		{
			Tab = tab;
		}

		public RadTab Tab { get; private set; }
	}

	public delegate void RadTabStripEventHandler(object sender, RadTabStripEventArgs e);

	[ParseChildren(true), PersistChildren(false)]
	public class RadTabStrip : WebControl, IPostBackEventHandler
	{
		private RadTabCollection _Tabs = new RadTabCollection();

		public RadTabStrip() : base(HtmlTextWriterTag.Div)
		{
		}

		public event RadTabStripEventHandler TabClick;

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RadTabCollection Tabs
		{
			get
			{
				for (int i = 0; i < _Tabs.Count; i++)
					_Tabs[i].Index = i;
				return _Tabs;
			}
		}

		public string MultiPageID { get; set; }

		public int SelectedIndex
		{
			get { return ViewState["SelectedIndex"] != null ? (int)ViewState["SelectedIndex"] : -1; }
			set { ViewState["SelectedIndex"] = value; }
		}

		public RadTab SelectedTab
		{
			get { return SelectedIndex >= 0 && SelectedIndex < Tabs.Count ? Tabs[SelectedIndex] : null; }
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			string[] texts = (string[])state[1];
			for (int i = 0; i < texts.Length && i < Tabs.Count; i++)
				Tabs[i].Text = texts[i];
		}

		protected override object SaveViewState()
		{
			return new object[] { base.SaveViewState(), Tabs.ConvertAll(t => t.Text).ToArray() };
		}

		protected override void OnPreRender(EventArgs e)
		{
			RadMultiPage pages = String.IsNullOrEmpty(MultiPageID) ? null : NamingContainer.FindControl(MultiPageID) as RadMultiPage;
			if (pages != null)
				pages.SelectedIndex = SelectedIndex;
			base.OnPreRender(e);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			foreach (RadTab tab in Tabs)
			{
				if (tab.Index == SelectedIndex)
					writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
				// Every tab here is a postback link, so each click goes to the server. RadTabStrip
				// switches the tab and its multi-page in the browser and posts back only when
				// AutoPostBack is set.
				writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, tab.Index.ToString()));
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(tab.Text ?? "");
				writer.RenderEndTag();
				writer.Write(" ");
			}
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			SelectedIndex = Int32.Parse(eventArgument);
			if (TabClick != null && SelectedTab != null)
				TabClick(this, new RadTabStripEventArgs(SelectedTab));
		}
	}

	[ParseChildren(false), PersistChildren(true)]
	public class RadMultiPage : WebControl
	{
		public RadMultiPage() : base(HtmlTextWriterTag.Div)
		{
		}

		public int SelectedIndex
		{
			get { return ViewState["SelectedIndex"] != null ? (int)ViewState["SelectedIndex"] : -1; }
			set { ViewState["SelectedIndex"] = value; }
		}

		internal List<RadPageView> PageViews
		{
			get
			{
				List<RadPageView> views = new List<RadPageView>();
				foreach (Control c in Controls)
					if (c is RadPageView)
						views.Add((RadPageView)c);
				return views;
			}
		}
	}

	[ParseChildren(false), PersistChildren(true)]
	public class RadPageView : WebControl
	{
		public RadPageView() : base(HtmlTextWriterTag.Div)
		{
		}

		public int Index
		{
			get { return Parent is RadMultiPage ? ((RadMultiPage)Parent).PageViews.IndexOf(this) : -1; }
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (Parent is RadMultiPage && ((RadMultiPage)Parent).SelectedIndex != Index)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			base.AddAttributesToRender(writer);
		}
	}
}
