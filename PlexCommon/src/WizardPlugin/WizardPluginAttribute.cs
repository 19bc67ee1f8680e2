/*
 * Attaches a name and a description to a wizard plugin class; the attribute can be applied to
 * classes only.
 */
using System;

namespace Plex.Common.WizardPlugin
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WizardPluginAttribute : System.Attribute
    {
        public string PluginName = null;
        public string PluginDescription = null;

        public WizardPluginAttribute(string PluginName, string PluginDescription)
        {
            this.PluginName = PluginName;
            this.PluginDescription = PluginDescription;
        }
    }
}
