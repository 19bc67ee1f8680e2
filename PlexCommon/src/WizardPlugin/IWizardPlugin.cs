namespace Plex.Common.WizardPlugin
{
    /// <summary>
    /// Contract a wizard plugin implements so it can be named and can change a code library.
    /// </summary>
    public interface IWizardPlugin
    {
        /// <summary>
        /// Returns the name of the plugin.
        /// </summary>
        string PluginName { get;}

        /// <summary>
        /// Any process that requires the modification of a code library use this call.
        /// </summary>
        /// <param name="codeLibrary">The code library.</param>
        /// <returns>TRUE if successful, otherwise FALSE.</returns>
        bool ProcessCodeLibrary(Meta.CodeLibrary codeLibrary);
    }
}
