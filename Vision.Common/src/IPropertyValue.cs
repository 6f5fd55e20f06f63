namespace Vision.Common
{
	/// <summary>
	/// A MAPI property value.
	/// </summary>
	public interface IPropertyValue
	{
	}
}
