// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the text box and the date
// picker, as HTML inputs. The picker shows and reads the date as yyyy-MM-dd (with the time when it
// has one).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	public class RadTextBox : TextBox
	{
	}

	public class RadDatePicker : WebControl, IPostBackDataHandler
	{
		public RadDatePicker() : base(HtmlTextWriterTag.Input)
		{
		}

		public DateTime? SelectedDate
		{
			get { return (DateTime?)ViewState["SelectedDate"]; }
			set { ViewState["SelectedDate"] = value; }
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (SelectedDate.HasValue)
			{
				DateTime date = SelectedDate.Value;
				writer.AddAttribute(HtmlTextWriterAttribute.Value, date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
			}
			base.AddAttributesToRender(writer);
		}

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			DateTime date;
			string text = postCollection[postDataKey];
			if (text != null)
				SelectedDate = DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : (DateTime?)null;
			return false;
		}

		public void RaisePostDataChangedEvent()
		{
		}
	}
}
