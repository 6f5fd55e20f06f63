/*
 * Draws a pie chart from any IPieChartParameters source onto an in-memory bitmap and writes it to
 * a stream in the chosen image format. SaveTo sizes the bitmap from the rectangle and paints it
 * white. It copies the source's values, displacements, colors and texts into a PieChartControl,
 * sets a fixed angle, slice height, edge width and shadow, then draws and saves the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.PieChart;
using System.IO;
using System.Drawing.Imaging;

namespace ValvoLio.WebApplication.AppStatus
{
    internal class PieChart
    {
        internal enum ChartSource
        {
            Atttachements = 1,
        }

        internal PieChart()
        {
        }

        /// <summary>
        /// Only Width and Height of the rectangle are used; X and Y are ignored. Exceptions
        /// propagate to the caller, whose catch logs them.
        /// </summary>
        internal static void SaveTo(Stream dest, ImageFormat format, IPieChartParameters parameters, Rectangle size)
        {
            Stream temp = new MemoryStream();
            try
            {
                using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
                {
                    using (Graphics grf = Graphics.FromImage(bitmap))
                    {
                        // Make a white background
                        grf.FillRectangle(new SolidBrush(Color.White), 0, 0, size.Width, size.Height);

                        // Add a piechartcontrol
                        using (PieChartControl pcc = new PieChartControl())
                        {
                            pcc.Height = size.Height;
                            pcc.Width = size.Width;

                            // Set data
                            pcc.Values = parameters.Data.Values;
                            pcc.SliceRelativeDisplacements = parameters.Data.Displacements;
                            pcc.Colors = parameters.Data.Colors;
                            pcc.Texts = parameters.Data.Texts;

                            // Characteristics of chart
                            pcc.InitialAngle = -25F;
                            // Tilt, thickness, edge and shadow are set here, so every chart this
                            // class produces looks the same.
                            pcc.SliceRelativeHeight = 0.1f;

                            pcc.EdgeLineWidth = 0;

                            pcc.ShadowStyle = ShadowStyle.UniformShadow;

                            // Draw control on canvas
                            pcc.DoDraw(grf);

                            // Save in preferred format
                            bitmap.Save(dest, format);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                temp.Close();
            }
        }
    }
}
