/*
 * Lists three protocol choices: CSHARPTCPIP, JAVATCPIP and AS400TCPIP.
 */
namespace Plex.Common.Configuration
{
	public enum Protocol
	{
		CSHARPTCPIP,
		JAVATCPIP,
		AS400TCPIP
	}
}
