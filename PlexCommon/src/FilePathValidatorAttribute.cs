/*
 * Lets a configuration property carry an attribute that hands the configuration system a
 * FilePathValidator for checking that property's value.
 */
using System;
using System.Configuration; 


namespace Plex.Common
{
    /// <summary>
    /// Validator Attribute for the Configuration Settings
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FilePathValidatorAttribute: ConfigurationValidatorAttribute
    {
        public FilePathValidatorAttribute()
        {
        }
        
        public override ConfigurationValidatorBase ValidatorInstance
        {		
            // A new validator is built on every read of this property; none is cached.
            get { return new FilePathValidator();}
        }
    }
}
