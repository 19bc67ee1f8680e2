namespace ObRun.ObEnvironment
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Provides a means for reading string resources
    /// from the ObStringResources resource bundle.
    /// </summary>
    public sealed class ObStringResource
    {
        /// <summary>
        /// The resource manager is created once per process; the assembly is the one calling when
        /// the type is first initialized.
        /// </summary>
        public static System.Resources.ResourceManager m_stringResources=
            new ResourceManager(ObCommonValue.ObStringResource, Assembly.GetCallingAssembly());
    	
        /// <summary>
        /// Returns null when the name is not found for the culture or its fallbacks.
        /// </summary>
        public static String GetString(String name, CultureInfo culture)
        {
            return(m_stringResources.GetString(name, culture));
        }
    }
}
