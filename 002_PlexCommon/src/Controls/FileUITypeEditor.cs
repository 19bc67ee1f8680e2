using System.Drawing.Design;

namespace Plex.Controls
{
    // skeleton: filled in by issue 8
    public class FileUITypeEditor : UITypeEditor { }
    public class ConfigurationFileUITypeEditor : UITypeEditor { }
    public class AssemblyUITypeEditor : UITypeEditor { }
}
