/*
 * Offers two choices for runtime exceptions, Log and Throw.
 */
namespace Plex.Common.Configuration
{
	public enum RuntimeException
	{
		Log,
		Throw
	}
}
