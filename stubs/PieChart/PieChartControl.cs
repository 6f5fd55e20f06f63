// Stand-in for the 3D pie chart library (namespace System.Drawing.PieChart, not served here): the
// chart drawn onto a Graphics with System.Drawing, without a window. Slices are extruded by
// SliceRelativeHeight, moved out by their displacement, their sides darkened unless ShadowStyle is
// NoShadow.
using System;

namespace System.Drawing.PieChart
{
	public enum ShadowStyle
	{
		NoShadow,
		UniformShadow,
		GradualShadow
	}

	public class PieChartControl : IDisposable
	{
		public int Width { get; set; }

		public int Height { get; set; }

		public decimal[] Values { get; set; }

		public float[] SliceRelativeDisplacements { get; set; }

		public Color[] Colors { get; set; }

		public string[] Texts { get; set; }

		/// <summary>
		/// Degrees, clockwise from the x axis.
		/// </summary>
		public float InitialAngle { get; set; }

		public float SliceRelativeHeight { get; set; }

		public float EdgeLineWidth { get; set; }

		public ShadowStyle ShadowStyle { get; set; }

		/// <summary>
		/// GradualShadow is drawn here the same as UniformShadow: every side is a flat colour at
		/// two thirds of each channel. The library shades the sides gradually.
		/// </summary>
		public void DoDraw(Graphics graphics)
		{
			decimal total = 0;
			float displacement = 0;
			for (int i = 0; i < Values.Length; i++)
			{
				total += Values[i];
				displacement = Math.Max(displacement, Value(SliceRelativeDisplacements, i));
			}
			if (total <= 0)
				return;
			float depth = Height * SliceRelativeHeight;
			float width = Width / (1 + displacement);
			float height = (Height - depth) / (1 + displacement);
			float angle = InitialAngle;
			using (Font font = new Font(FontFamily.GenericSansSerif, 8))
			{
				for (int i = 0; i < Values.Length; i++)
				{
					float sweep = (float)(Values[i] / total * 360);
					double middle = (angle + sweep / 2) * Math.PI / 180;
					float move = Value(SliceRelativeDisplacements, i);
					RectangleF top = new RectangleF((Width - width) / 2 + (float)Math.Cos(middle) * move * width / 2,
						(Height - depth - height) / 2 + (float)Math.Sin(middle) * move * height / 2, width, height);
					Color color = Colors[i % Colors.Length];
					Color side = ShadowStyle == ShadowStyle.NoShadow ? color : Color.FromArgb(color.A, color.R * 2 / 3, color.G * 2 / 3, color.B * 2 / 3);
					using (Brush sideBrush = new SolidBrush(side))
						for (float y = depth; y > 0; y--)
							graphics.FillPie(sideBrush, top.X, top.Y + y, top.Width, top.Height, angle, sweep);
					using (Brush topBrush = new SolidBrush(color))
						graphics.FillPie(topBrush, top.X, top.Y, top.Width, top.Height, angle, sweep);
					if (EdgeLineWidth > 0)
						using (Pen pen = new Pen(side, EdgeLineWidth))
							graphics.DrawPie(pen, top.X, top.Y, top.Width, top.Height, angle, sweep);
					if (Texts != null && i < Texts.Length && !String.IsNullOrEmpty(Texts[i]))
						graphics.DrawString(Texts[i], font, Brushes.Black, top.X + top.Width / 2 + (float)Math.Cos(middle) * top.Width / 4,
							top.Y + top.Height / 2 + (float)Math.Sin(middle) * top.Height / 4);
					angle += sweep;
				}
			}
		}

		private static float Value(float[] values, int i)
		{
			return values != null && i < values.Length ? values[i] : 0;
		}

		public void Dispose()
		{
		}
	}
}
