/*
 * Holds the service display name shared by the service and its logging.
 */
namespace Vision.Content.Search.Service
{
	internal class Common
	{
		internal const string ValvoLioServiceName = "ValvoLio Content Search Service";

		private Common()
		{

		}
	}
}
