/*
 * Lists nine node kinds, System through LocationFolder, numbered by default.
 */
namespace Plex.Common.Configuration
{
	public enum NodeType
	{
		System,
		Runtime,
		Environment,
		Database,
		Location,
		Service,
		Listener,
		EnvironmentFolder,
		LocationFolder
	}
}
