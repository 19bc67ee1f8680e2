/*
 * Reads the build file beside the local model: the model path from the Plex API gets a .bld
 * extension, so model.mdl becomes model.bld, and then its sections load.
 */
using System.IO;

namespace Plex.Common.Support
{
    public class BuildFileReader :
        IniFileReader
    {
        public BuildFileReader()
        {
            string BuildFileName = null;
            PlexAPILib.PlexAPIClass plexApi = new PlexAPILib.PlexAPIClass();
            plexApi.GetLocalModelPath(ref BuildFileName);
            BuildFileName = System.IO.Path.ChangeExtension(BuildFileName,
                ".bld");

            this.FileName = BuildFileName;
            this.LoadSections();
        }
    }
}
