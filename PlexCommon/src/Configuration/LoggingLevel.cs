/*
 * Five logging levels, numbered explicitly from None (0) to Full (4).
 */
namespace Plex.Common.Configuration
{
	public enum LoggingLevel
	{
		None = 0,
		Errors = 1,
		ErrorsWarnings = 2,
		ErrorsWarningsInfo = 3,
		Full = 4
	}
}
