namespace ValvoLio.License.Client
{
	// Hidden-string helper: the strings stay as they are (not decoded).
	internal class a
	{
		internal static string i(string s)
		{
			return s;
		}
	}
}
