using System;
namespace ObRun.ObEnvironment
{
	public sealed class ObCommonValue
	{
		public ObCommonValue()
		{
		}
		static public readonly System.String PlexVersion = String.Intern("610");
		/// <summary>
		/// Four-digit, zero-padded form of PlexVersion, so "610" becomes "0610"; change it together
		/// with PlexVersion and PlexVersion_int.
		/// </summary>
		static public readonly System.String PlexVersion4digit = String.Intern("0610");
		static public readonly int PlexVersion_int = 610;
		static public readonly System.String ObStringResource = "ObRun.ObRun.ObEnvironment.ObStringResource";
		static public readonly System.String ObProductname = "CA Plex";
		static public readonly int PlexSPVersion = 0; // Used in the admin command status sent to the dispatcher.  The default is 0. Plex version 7.5 and 9 are set default to 0 incase a dot net client program connects to the dispatcher which is not from a Plex build.  ObClientAdapter does not handle situation!
	}
}
