// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the chart, drawn as a pie of
// the bound values with System.Drawing and sent inline in the page as a PNG image. Only the pie type
// is drawn; the values stay in view state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Charting;

namespace Telerik.Charting
{
	public enum ChartSeriesType
	{
		Bar,
		Pie
	}

	public class ChartLabelAppearance
	{
		public ChartLabelAppearance()
		{
			Visible = true;
		}

		public bool Visible { get; set; }
	}

	public class ChartSeriesAppearance
	{
		private ChartLabelAppearance _LabelAppearance = new ChartLabelAppearance();

		public ChartLabelAppearance LabelAppearance
		{
			get { return _LabelAppearance; }
		}
	}

	public class ChartSeries
	{
		private ChartSeriesAppearance _Appearance = new ChartSeriesAppearance();

		public string Name { get; set; }

		public ChartSeriesType Type { get; set; }

		public ChartSeriesAppearance Appearance
		{
			get { return _Appearance; }
		}
	}

	public class ChartSeriesCollection : List<ChartSeries>
	{
	}
}

namespace Telerik.Web.UI
{
	[ParseChildren(true), PersistChildren(false)]
	public class RadChart : WebControl
	{
		private static readonly Color[] Palette = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.Firebrick };
		private ChartSeriesCollection _Series = new ChartSeriesCollection();

		public RadChart() : base(HtmlTextWriterTag.Img)
		{
		}

		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartSeriesCollection Series
		{
			get { return _Series; }
		}

		public object DataSource { get; set; }

		private double[] Values
		{
			get { return (double[])ViewState["Values"] ?? new double[0]; }
			set { ViewState["Values"] = value; }
		}

		public override void DataBind()
		{
			base.OnDataBinding(EventArgs.Empty);
			List<double> values = new List<double>();
			if (DataSource is IEnumerable)
				foreach (object value in (IEnumerable)DataSource)
					values.Add(Convert.ToDouble(value));
			Values = values.ToArray();
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			int width = Width.IsEmpty ? 300 : (int)Width.Value;
			int height = Height.IsEmpty ? 300 : (int)Height.Value;
			// The PNG goes into src inline as a data URI, whereas RadChart serves its image
			// through an HTTP handler of its own and points src at that.
			writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(Draw(width, height)));
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, "");
			base.AddAttributesToRender(writer);
		}

		private byte[] Draw(int width, int height)
		{
			double[] values = Values;
			double total = 0;
			foreach (double value in values)
				total += value;
			bool labels = Series.Count > 0 && Series[0].Appearance.LabelAppearance.Visible;
			using (Bitmap bitmap = new Bitmap(width, height))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (Font font = new Font(FontFamily.GenericSansSerif, 8))
			using (MemoryStream png = new MemoryStream())
			{
				g.Clear(Color.White);
				Rectangle pie = new Rectangle(10, 10, Math.Min(width, height) - 20, Math.Min(width, height) - 20);
				float angle = -90;
				// Each series comes out as one pie of the bound values, whatever its Type says,
				// whereas RadChart draws a ChartSeriesType.Bar series as bars.
				for (int i = 0; total > 0 && i < values.Length; i++)
				{
					float sweep = (float)(values[i] / total * 360);
					using (Brush brush = new SolidBrush(Palette[i % Palette.Length]))
						g.FillPie(brush, pie, angle, sweep);
					if (labels)
						g.DrawString(values[i].ToString(), font, Brushes.Black, pie.Right, 10 + i * 14);
					angle += sweep;
				}
				bitmap.Save(png, ImageFormat.Png);
				return png.ToArray();
			}
		}
	}
}
