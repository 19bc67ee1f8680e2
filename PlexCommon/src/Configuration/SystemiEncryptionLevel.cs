/*
 * Lists four encryption levels, from None to UserAndComputer.
 */
namespace Plex.Common.Configuration
{
	public enum SystemiEncryptionLevel
	{
		None,
		User,
		Computer,
		UserAndComputer
	}
}
