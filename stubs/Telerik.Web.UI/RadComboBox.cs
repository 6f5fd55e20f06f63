// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the combo box, as an HTML
// select. Its items (from markup, code or data binding) are kept in view state; the browser posts the
// index of the chosen item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadComboBoxItem
	{
		public RadComboBoxItem()
		{
		}

		public RadComboBoxItem(string text) : this(text, "")
		{
		}

		public RadComboBoxItem(string text, string value)
		{
			Text = text;
			Value = value;
		}

		public string Text { get; set; }

		public string Value { get; set; }
	}

	public class RadComboBoxItemCollection : List<RadComboBoxItem>
	{
	}

	public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
	{
		public RadComboBoxSelectedIndexChangedEventArgs(string text, string oldText, string value, string oldValue)
		{
			Text = text;
			OldText = oldText;
			Value = value;
			OldValue = oldValue;
		}

		public string Text { get; private set; }

		public string OldText { get; private set; }

		public string Value { get; private set; }

		public string OldValue { get; private set; }
	}

	public delegate void RadComboBoxSelectedIndexChangedEventHandler(object sender, RadComboBoxSelectedIndexChangedEventArgs e);

	[ParseChildren(true), PersistChildren(false)]
	public class RadComboBox : WebControl, IPostBackDataHandler
	{
		private RadComboBoxItemCollection _Items = new RadComboBoxItemCollection();
		private RadComboBoxItem _OldItem;

		/// <summary>
		/// This stub renders a plain HTML select, whereas RadComboBox renders an input of its own
		/// with a drop-down list and no select element.
		/// </summary>
		public RadComboBox() : base(HtmlTextWriterTag.Select)
		{
		}

		public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RadComboBoxItemCollection Items
		{
			get { return _Items; }
		}

		public bool AutoPostBack
		{
			get { return ViewState["AutoPostBack"] != null && (bool)ViewState["AutoPostBack"]; }
			set { ViewState["AutoPostBack"] = value; }
		}

		public string DataTextField { get; set; }

		public string DataValueField { get; set; }

		public object DataSource { get; set; }

		public int SelectedIndex
		{
			get { return ViewState["SelectedIndex"] != null && (int)ViewState["SelectedIndex"] < Items.Count ? (int)ViewState["SelectedIndex"] : -1; }
			set { ViewState["SelectedIndex"] = value; }
		}

		public string SelectedValue
		{
			get { return SelectedIndex < 0 ? "" : Items[SelectedIndex].Value; }
			set { SelectedIndex = Items.FindIndex(i => i.Value == value); }
		}

		/// <summary>
		/// Here Text is read-only and gives the selected item's text, whereas RadComboBox's Text
		/// can be set and holds what its input shows, typed text included.
		/// </summary>
		public string Text
		{
			get { return SelectedIndex < 0 ? "" : Items[SelectedIndex].Text; }
		}

		public override void DataBind()
		{
			base.OnDataBinding(EventArgs.Empty);
			Items.Clear();
			SelectedIndex = -1;
			if (DataSource is IEnumerable)
			{
				foreach (object item in (IEnumerable)DataSource)
				{
					string text = String.IsNullOrEmpty(DataTextField) ? item.ToString() : DataBinder.Eval(item, DataTextField, "{0}");
					Items.Add(new RadComboBoxItem(text, String.IsNullOrEmpty(DataValueField) ? text : DataBinder.Eval(item, DataValueField, "{0}")));
				}
			}
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			Items.Clear();
			string[] items = (string[])state[1];
			for (int i = 0; i < items.Length; i += 2)
				Items.Add(new RadComboBoxItem(items[i], items[i + 1]));
		}

		protected override object SaveViewState()
		{
			List<string> items = new List<string>();
			foreach (RadComboBoxItem item in Items)
			{
				items.Add(item.Text);
				items.Add(item.Value);
			}
			return new object[] { base.SaveViewState(), items.ToArray() };
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (AutoPostBack)
				writer.AddAttribute("onchange", Page.ClientScript.GetPostBackEventReference(this, ""));
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Value, i.ToString());
				if (i == SelectedIndex)
					writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.WriteEncodedText(Items[i].Text ?? "");
				writer.RenderEndTag();
			}
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			int index;
			if (!Int32.TryParse(postCollection[postDataKey], out index) || index < 0 || index >= Items.Count)
				return false;
			// Nothing chosen shows the first item, so posting it back is no change.
			int old = SelectedIndex < 0 ? 0 : SelectedIndex;
			_OldItem = Items[old];
			SelectedIndex = index;
			return index != old;
		}

		public void RaisePostDataChangedEvent()
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, _OldItem.Text, SelectedValue, _OldItem.Value));
		}
	}
}
