/*
 * Wraps an existing PropertyDescriptor so that a TypeDescriptor consumer sees localized names and
 * descriptions, while every value operation passes straight to the wrapped descriptor. DisplayName
 * and Description each scan the wrapped property's attributes for a GlobalizedPropertyAttribute.
 * Each derives a resource table name and key from that attribute or from the component type. Each
 * then looks the string up with a fresh ResourceManager over the component type's assembly.
 * Lookups run on every get, so there is no caching and no call order to keep.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace Plex.Common.Globalization
{
    public class GlobalizedPropertyDescriptor : PropertyDescriptor 
    {
        /// <summary>
        /// Target of every forwarded call; set once by the constructor.
        /// </summary>
        private PropertyDescriptor basePropertyDescriptor = null;

        /// <summary>
        /// Hold the last string returned by DisplayName and Description; each get overwrites them
        /// and nothing else in this class reads them.
        /// </summary>
        private String localizedName = "";
        private String localizedDescription = "";

        /// <summary>
        /// Passing the descriptor to base copies its name and attributes into the base
        /// PropertyDescriptor.
        /// </summary>
        public GlobalizedPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
        {
            this.basePropertyDescriptor = basePropertyDescriptor;
        }

        public override bool CanResetValue(Object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get 
            {
                return basePropertyDescriptor.ComponentType;
            }
        }

        public override string DisplayName
        {
            get 
            {
                // We will allow the following attributes on the base property to override the default localization...

                String resourceName = "";
                String resourceKeyName = "";

                foreach (Attribute attribute in basePropertyDescriptor.Attributes) 
                {
                    // The type must match exactly, so a subclass of GlobalizedPropertyAttribute is
                    // ignored; with several matches the last one wins.
                    if (attribute.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        resourceKeyName = ((GlobalizedPropertyAttribute)attribute).Name;
                        resourceName = ((GlobalizedPropertyAttribute)attribute).Table;
                    }
                }


                // Example: a component type Plex.Demo.Settings with no attribute gives table
                // Plex.Demo.Settings and a key equal to the wrapped display name, such as Timeout.
                if (resourceName.Length == 0)
                    resourceName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
    
                if (resourceKeyName.Length == 0)
                    resourceKeyName = basePropertyDescriptor.DisplayName;

                ResourceManager resourceManager = new ResourceManager(resourceName, basePropertyDescriptor.ComponentType.Assembly);

                // GetString returns null when the key is absent, and the next line then falls back
                // to the unlocalized display name.
                String defaultLocalizedName = resourceManager.GetString(resourceKeyName);

                localizedName = (defaultLocalizedName == null) ? basePropertyDescriptor.DisplayName : defaultLocalizedName;

                return localizedName;
            }
        }

        public override string Description
        {
            get 
            {
                // We will allow the following attributes on the base property to override the default localization...

                String resourceName = "";
                String resourceKeyName = "";

                foreach (Attribute attribute in basePropertyDescriptor.Attributes) 
                {
                    if (attribute.GetType().Equals(typeof(GlobalizedPropertyAttribute)))
                    {
                        resourceKeyName = ((GlobalizedPropertyAttribute)attribute).Description;
                        resourceName = ((GlobalizedPropertyAttribute)attribute).Table;
                    }
                }


                if (resourceName.Length == 0)
                    resourceName = basePropertyDescriptor.ComponentType.Namespace + "." + basePropertyDescriptor.ComponentType.Name;
    
                // Without an attribute key, the key is the display name plus Description, for
                // example TimeoutDescription.
                if (resourceKeyName.Length == 0)
                    resourceKeyName = basePropertyDescriptor.DisplayName + "Description";

                ResourceManager resourceManager = new ResourceManager(resourceName, basePropertyDescriptor.ComponentType.Assembly);

                // This lookup uses the current UI culture, as DisplayName does.
                String defaultLocalizedDescription = resourceManager.GetString(resourceKeyName, CultureInfo.CurrentUICulture);

                // A missing description yields an empty string, not the property name.
                localizedDescription = (defaultLocalizedDescription == null) ? "" : defaultLocalizedDescription;

                return localizedDescription;
            }
        }

        /// <summary>
        /// Value access, reset and serialization go straight to the wrapped descriptor, untouched
        /// by localization.
        /// </summary>
        public override Object GetValue(Object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return basePropertyDescriptor.IsReadOnly; }
        }


        public override string Name
        {
            get { return basePropertyDescriptor.Name; }
        }


        public override Type PropertyType
        {
            get { return basePropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(Object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override bool ShouldSerializeValue(Object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override void SetValue(Object component, Object value)
        {
            basePropertyDescriptor.SetValue(component, value);
        }

    }
}
