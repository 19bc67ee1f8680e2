/*
 * Declares two log kinds, EventViewer and FlatText.
 */
namespace Plex.Common.Configuration
{
	public enum LogType
	{
		EventViewer,
		FlatText
	}
}
