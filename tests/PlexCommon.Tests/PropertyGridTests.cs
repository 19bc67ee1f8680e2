/*
 * Checks what a property grid sees for the settings classes and the wizard plugin properties. It
 * covers which properties are browsable, that they come through GlobalizedPropertyDescriptor with
 * display names and descriptions, and which UITypeEditor each file, assembly or configuration-file
 * property uses.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Plex.Common.Configuration;
using Plex.Common.Globalization;
using Plex.Common.WizardPlugin;
using Xunit;

namespace PlexCommon.Tests
{
    public class PropertyGridTests
    {
        // What a property grid asks for: the browsable properties, their names, descriptions and editors.
        static PropertyDescriptorCollection Browsable(object component)
        {
            // Filtering with BrowsableAttribute.Yes drops the properties marked not browsable,
            // which is why ConnectionString is absent below.
            return TypeDescriptor.GetProperties(component, new Attribute[] { BrowsableAttribute.Yes });
        }

        [Fact]
        public void SettingsAndPluginPropertiesShowNamesDescriptionsAndEditors()
        {
            PropertyDescriptorCollection db = Browsable(new DatabaseSettings());
            Assert.Null(db["ConnectionString"]);
            PropertyDescriptor user = db["User"];
            Assert.IsType<GlobalizedPropertyDescriptor>(user);
            Assert.Equal("User", user.DisplayName);
            Assert.Equal("User name used to connect to the database.", user.Description);
            UITypeEditor editor = (UITypeEditor)db["UDLFileName"].GetEditor(typeof(UITypeEditor));
            Assert.IsType<Plex.Controls.FileUITypeEditor>(editor);
            // A modal edit style makes the grid show a button that opens a dialog.
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));

            // Every browsable property of each of these three settings types must carry a
            // non-empty description.
            foreach (PlexSettings settings in new PlexSettings[] { new RuntimeSettings(), new EnvironmentSettings(), new LocationSettings() })
                Assert.All(Browsable(settings).Cast<PropertyDescriptor>(), p => Assert.NotEqual("", p.Description));
            Assert.IsType<Plex.Controls.AssemblyUITypeEditor>(Browsable(new EnvironmentSettings())["AssemblyList"].GetEditor(typeof(UITypeEditor)));
            // A location built for the C# TCP/IP protocol exposes SecureConnection.
            Assert.NotNull(Browsable(new LocationSettings(Protocol.CSHARPTCPIP))["SecureConnection"]);

            PropertyDescriptorCollection plugin = Browsable(new WizardPluginProperties());
            Assert.Equal("Specifies whether you want to build for debug or not.", plugin["Debug"].Description);
            Assert.IsType<Plex.Controls.ConfigurationFileUITypeEditor>(plugin["PlexConfigurationFile"].GetEditor(typeof(UITypeEditor)));
        }
    }
}
