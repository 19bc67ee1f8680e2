/*
 * Two ServiceGenerator subclasses run the template engine over the test model. ExampleGenerator
 * writes one listing down to each method's function. BindingGenerator goes down to binding names
 * and fills a placeholder of its own. Each sets the template resource namespace, its output
 * subdirectory and its properties in Initialization, then calls GenerateFile from
 * GenerateServiceFiles. The tests run ProcessCodeLibrary on the Shop library and compare the
 * written file exactly, writing to a fresh temp folder that Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using Plex.Common.Meta;
using Plex.Common.ServiceGenerator;
using Plex.Common.WizardPlugin;
using Xunit;

namespace PlexCommon.Tests
{
    // The README example: one template (Templates/Example.tml) with one entry template
    // (Templates/Example.ENTRY1.tml), repeated for each method of each service interface.
    [WizardPlugin("Example", "Lists the methods of each service")]
    public class ExampleGenerator : ServiceGenerator
    {
        private readonly string _sourceDirectory;

        public ExampleGenerator(string sourceDirectory) { _sourceDirectory = sourceDirectory; }

        protected override void Initialization()
        {
            ResourceNamespace = "PlexCommon.Tests.Templates";
            ServiceSubdirectory = "Example";
            // The directory given here receives the output; files land in Services and then the
            // generator's subdirectory below it.
            ServiceGeneratorProperties = new WizardPluginProperties(null, _sourceDirectory, null, false);
        }

        protected override void GenerateServiceFiles()
        {
            // The output is named after the library, so the Shop library writes Shop.txt.
            GenerateFile(SelectedCodeLibrary, "Example", SelectedCodeLibrary.FriendlyName + ".txt", "", ObjectType.Function);
        }
    }

    // Entries down to names: the endpoint bindings of each interface, filled by an own placeholder.
    public class BindingGenerator : ServiceGenerator
    {
        public string Source;

        protected override void Initialization()
        {
            ResourceNamespace = "PlexCommon.Tests.Templates";
            ServiceSubdirectory = "Bindings";
            ServiceGeneratorProperties = new WizardPluginProperties(null, Source, null, false);
        }

        protected override void GenerateServiceFiles()
        {
            GenerateFile(SelectedCodeLibrary, "Bindings", "bindings.txt", "", ObjectType.Name);
        }

        protected override void ScanAndReplace(CalroRia calroRia, ref string fileInfo)
        {
            base.ScanAndReplace(calroRia, ref fileInfo);
            // The base call replaces the standard placeholders first; after that, each Name
            // object, a binding here, puts its own name into the placeholder.
            if (calroRia is Name) fileInfo = fileInfo.Replace("_BINDINGNAME_", calroRia.Name);
        }
    }

    public class ServiceGeneratorTests : IDisposable
    {
        readonly string _out = Path.Combine(Path.GetTempPath(), "plexgen-" + Guid.NewGuid().ToString("N"));

        public ServiceGeneratorTests() { ModelTests.UseShopModel(); }

        /// <summary>
        /// Only deletes the folder if a generator created it.
        /// </summary>
        public void Dispose() { if (Directory.Exists(_out)) Directory.Delete(_out, true); }

        [Fact]
        public void HostRunsPluginOnCodeLibraryAndItWritesTheFilledTemplate()
        {
            // The plugin host finds plugins by type: they implement IWizardPlugin and carry
            // WizardPluginAttribute. Exactly one such type must exist here, since BindingGenerator
            // has no attribute.
            Type type = typeof(ExampleGenerator).Assembly.GetTypes().Single(t =>
                typeof(IWizardPlugin).IsAssignableFrom(t) && t.IsDefined(typeof(WizardPluginAttribute), false));
            Assert.Equal("Example", ((WizardPluginAttribute)type.GetCustomAttributes(typeof(WizardPluginAttribute), false)[0]).PluginName);

            IWizardPlugin plugin = new ExampleGenerator(_out);
            // The plugin's own PluginName is the assembly name, not the name given in the
            // attribute.
            Assert.Equal("PlexCommon.Tests", plugin.PluginName);
            Assert.True(plugin.ProcessCodeLibrary(new CodeLibrary("Shop", false, null)));

            // The template lines end in "\n", while entries are joined by Environment.NewLine.
            // Methods without a function get a NotImplemented name and an empty language.
            Assert.Equal("// Shop services (Release)\n" +
                "Orders.PlaceOrder calls Order_Place (C#)" + Environment.NewLine +
                "Orders.CancelOrder calls CancelOrderNotImplemented ()" + Environment.NewLine +
                "Admin.Reset calls ResetNotImplemented ()\n",
                File.ReadAllText(Path.Combine(_out, "Services", "Example", "Shop.txt")));
        }

        [Fact]
        public void EntriesStopAtTheFirstMissingEntryTemplateAndAnInterfaceWithoutBindingsGivesItsName()
        {
            new BindingGenerator { Source = _out }.ProcessCodeLibrary(new CodeLibrary("Shop", false, null));

            // Orders gives its one binding. Admin has none, so its name stands, and the _ENTRY2_
            // marker stays unreplaced because entries stop at the first missing entry template.
            Assert.Equal("netTcpBinding" + Environment.NewLine + "Admin|_ENTRY2_",
                File.ReadAllText(Path.Combine(_out, "Services", "Bindings", "bindings.txt")));
        }
    }
}
