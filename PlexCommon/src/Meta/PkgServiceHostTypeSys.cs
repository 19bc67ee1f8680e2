/*
 * Lists six service host kinds, ending with Unknown.
 */
namespace Plex.Common.Meta
{
	public enum PkgServiceHostTypeSys
	{
		Application,
		IIS,
		None,
		Service,
		WAS,
		Unknown
	}
}
