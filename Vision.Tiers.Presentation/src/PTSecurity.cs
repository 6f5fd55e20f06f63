/*
 * Gives every presentation object an Authenticated flag, which always returns false.
 */
namespace Vision.Tiers.Presentation
{
	public class PTSecurity 
	{
		internal bool Authenticated { get {return false;}}
	}
}
