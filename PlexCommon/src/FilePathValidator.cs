/*
 * Configuration validator whose CanValidate reports that it applies only to properties of type
 * String; Validate casts the incoming value to string, so a value of any other type throws
 * InvalidCastException.
 */
using System;
using System.Configuration;
using System.IO;

namespace Plex.Common
{
    /// <summary>
    /// Used for validation of the ConfigurationProperty Validator
    /// </summary>
    public class FilePathValidator : ConfigurationValidatorBase
    {
        public FilePathValidator()
            : base()
        {
        }

        public override bool CanValidate(Type type)
        {
            if (type == typeof(System.String)) return true;
            return false;
        }

        public override void Validate(Object value)
        {
            string filePath = (string)value;
            if (String.IsNullOrEmpty(filePath) == false)
            {
                if (File.Exists(filePath))
                {
                }
            }
        }
    }
}
