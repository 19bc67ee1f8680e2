/*
 * Lists three type kinds: Assembly, Module and Unknown.
 */
namespace Plex.Common.Meta
{
	public enum CdlNetTypeSys
	{
		Assembly,
		Module,
		Unknown
	}
}
