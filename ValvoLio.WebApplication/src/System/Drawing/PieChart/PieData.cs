using System.Collections.Generic;

namespace System.Drawing.PieChart
{
	/// <summary>
	/// One slice of a pie chart: how far it is moved out, its value, colour and text.
	/// </summary>
	public class PieData
	{
		public float Displacement;
		public decimal Value;
		public Color Color;
		public string Text;

		public PieData(float displacement, decimal value, Color color, string text)
		{
			Displacement = displacement;
			Value = value;
			Color = color;
			Text = text;
		}
	}

	/// <summary>
	/// The slices of a chart, read as the parallel arrays the chart control takes.
	/// </summary>
	public class PieDataCollection : List<PieData>
	{
		public decimal[] Values
		{
			get { return ConvertAll(d => d.Value).ToArray(); }
		}

		public float[] Displacements
		{
			get { return ConvertAll(d => d.Displacement).ToArray(); }
		}

		public Color[] Colors
		{
			get { return ConvertAll(d => d.Color).ToArray(); }
		}

		public string[] Texts
		{
			get { return ConvertAll(d => d.Text).ToArray(); }
		}
	}
}
