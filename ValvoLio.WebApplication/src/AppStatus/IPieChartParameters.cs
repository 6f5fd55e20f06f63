/*
 * Declares the contract for a type that supplies pie chart slice data.
 */
using System.Web.UI;
using System.Drawing.PieChart;

namespace ValvoLio.WebApplication.AppStatus
{
  interface IPieChartParameters
  {
    PieDataCollection Data { get; }
  }
}
