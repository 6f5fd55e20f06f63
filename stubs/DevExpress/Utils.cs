// Stand-in for the DevExpress WinForms suite (not served on NuGet): appearance, format and drawing
// helpers of DevExpress.Utils, over System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
	public enum HorzAlignment
	{
		Default,
		Near,
		Center,
		Far
	}

	public enum VertAlignment
	{
		Default,
		Top,
		Center,
		Bottom
	}

	public enum DefaultBoolean
	{
		True,
		False,
		Default
	}

	public enum FormatType
	{
		None,
		Numeric,
		DateTime,
		Custom
	}

	/// <summary>
	/// The images of an ImageCollection as they are kept in a form's resources.
	/// </summary>
	[Serializable]
	public class ImageCollectionStreamer
	{
		public ImageCollectionStreamer(Image[] images)
		{
			Images = images;
		}

		public Image[] Images { get; private set; }
	}

	public class ImageCollection : System.ComponentModel.Component, System.ComponentModel.ISupportInitialize
	{
		public ImageCollection(System.ComponentModel.IContainer container)
		{
			container.Add(this);
		}

		public List<Image> Images { get; private set; } = new List<Image>();

		public ImageCollectionStreamer ImageStream
		{
			get{ return new ImageCollectionStreamer(Images.ToArray());}
			set
			{
				Images.Clear();
				if(value != null)
					Images.AddRange(value.Images);
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; } = "";
	}

	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
		public bool UseBorderColor { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
	}

	public class AppearanceObject
	{
		private Color _BackColor;

		public Color BackColor
		{
			get{ return _BackColor;}
			set{ _BackColor = value; Options.UseBackColor = true;}
		}

		public Color BackColor2 { get; set; }
		public Color BorderColor { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public AppearanceOptions Options { get; private set; } = new AppearanceOptions();
		public TextOptions TextOptions { get; private set; } = new TextOptions();

		/// <summary>
		/// Gives a control the colours and font that are set.
		/// </summary>
		internal void ApplyTo(Control control)
		{
			// A control that takes no transparent colour (a text box) keeps its own.
			if(Options.UseBackColor && !BackColor.IsEmpty && (BackColor.A == 255 || control.GetType().IsSubclassOf(typeof(Label)) || control is Panel))
				control.BackColor = BackColor;
			if(!ForeColor.IsEmpty)
				control.ForeColor = ForeColor;
			if(Font != null)
				control.Font = Font;
		}

		internal AppearanceObject Clone()
		{
			AppearanceObject copy = (AppearanceObject)MemberwiseClone();
			copy.Options = new AppearanceOptions { UseBackColor = Options.UseBackColor, UseForeColor = Options.UseForeColor, UseFont = Options.UseFont, UseTextOptions = Options.UseTextOptions };
			copy.TextOptions = new TextOptions { HAlignment = TextOptions.HAlignment };
			return copy;
		}

		/// <summary>
		/// Draws the text in the bounds, vertically centred, aligned as TextOptions says.
		/// </summary>
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
		{
			using(StringFormat format = new StringFormat())
			{
				HorzAlignment h = TextOptions.HAlignment;
				format.Alignment = h == HorzAlignment.Center ? StringAlignment.Center : h == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
				format.LineAlignment = StringAlignment.Center;
				Color fore = ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor;
				cache.Graphics.DrawString(text, Font ?? Control.DefaultFont, cache.GetSolidBrush(fore), bounds, format);
			}
		}
	}
}

namespace DevExpress.Utils.Drawing
{
	/// <summary>
	/// Brushes made for one paint, disposed with the cache.
	/// </summary>
	public class GraphicsCache : IDisposable
	{
		private Dictionary<Color, SolidBrush> _Brushes = new Dictionary<Color, SolidBrush>();

		public GraphicsCache(Graphics graphics)
		{
			Graphics = graphics;
		}

		public Graphics Graphics { get; private set; }

		public SolidBrush GetSolidBrush(Color color)
		{
			SolidBrush brush;
			if(!_Brushes.TryGetValue(color, out brush))
			{
				brush = new SolidBrush(color);
				_Brushes.Add(color, brush);
			}
			return brush;
		}

		public void Dispose()
		{
			foreach(SolidBrush brush in _Brushes.Values)
				brush.Dispose();
			_Brushes.Clear();
		}
	}

	public class FooterCellInfoArgs
	{
		internal FooterCellInfoArgs(AppearanceObject appearance)
		{
			Appearance = appearance;
		}

		public AppearanceObject Appearance { get; private set; }
	}
}

namespace DevExpress.LookAndFeel
{
	/// <summary>
	/// Skins are not drawn here: the controls keep the system look.
	/// </summary>
	public class UserLookAndFeel
	{
		public bool UseWindowsXPTheme { get; set; }
		public bool UseDefaultLookAndFeel { get; set; } = true;
		public LookAndFeelStyle Style { get; set; }
	}

	public enum LookAndFeelStyle
	{
		Flat,
		UltraFlat,
		Style3D,
		Office2003,
		WindowsXP,
		Skin
	}
}
