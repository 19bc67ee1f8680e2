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
        /// The resource manager is created once per process; the assembly is the one that
        /// declares this type.
        /// </summary>
        public static System.Resources.ResourceManager m_stringResources=
            new ResourceManager(ObCommonValue.ObStringResource, typeof(ObStringResource).Assembly);
    	
        /// <summary>
        /// Returns null when the name is not found for the culture or its fallbacks.
        /// </summary>
        public static String GetString(String name, CultureInfo culture)
        {
            return(m_stringResources.GetString(name, culture));
        }
    }
}
