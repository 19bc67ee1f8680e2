/*
 * Lists four package kinds plus Unknown.
 */
namespace Plex.Common.Meta
{
	public enum PkgTypeSys
	{
		COMConnector,
		COMWrapper,
		EJBConnector,
		ServiceConnector,
		Unknown
	}
}
