/*
 * Names two API versions, Version_2_0 and Version_3_0.
 */
namespace Plex.Common.Meta
{
	public enum PlexApiVersion 
	{
		Version_2_0,
		Version_3_0
	}
}
