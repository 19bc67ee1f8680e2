/*
 * Checks that CodeLibrary builds its object tree from the model file that UseShopModel sets. It
 * covers library properties, the service with its component, interfaces, methods and bindings, and
 * the logic package with its subject area, entity view and functions. The constructor sets the
 * model file before every test, and ServiceGeneratorTests and SupportTests call UseShopModel as
 * well. The second test loads the same library twice and checks that the two reads agree.
 */
using System;
using System.IO;
using System.Linq;
using Plex.Common.Meta;
using Xunit;

namespace PlexCommon.Tests
{
    public class ModelTests
    {
        // Points the modelling tool stand-in at the test model beside this assembly.
        internal static void UseShopModel()
        {
            // CodeBase gives the assembly's location as a URI, and LocalPath turns it into a file
            // path, so the model is found beside the built test assembly.
            string dir = Path.GetDirectoryName(new Uri(typeof(ModelTests).Assembly.CodeBase).LocalPath);
            // ModelFile is static, so it holds for every later load in the process.
            PlexAPILib.PlexAPIClass.ModelFile = Path.Combine(dir, "Model", "Shop.model.xml");
        }

        public ModelTests() { UseShopModel(); }

        [Fact]
        public void CodeLibraryIsBuiltFromTheModel()
        {
            CodeLibrary lib = new CodeLibrary("Shop", false, null);

            Assert.Equal(LanguageSys.CSharp, lib.Language);
            Assert.Equal("Example Shop Ltd", lib.CompanyName);
            Assert.Equal(2, lib.MajorVersion);
            Assert.True(lib.ContainsService);
            Package service = lib.ContainedServices.Single();
            Assert.Equal(new Guid("6B2C55D1-7E0A-4C1D-9E64-2E7F0B4C9A10"), service.Uuid);
            Component component = service.ScopedComponents.Single();
            // InterfaceList joins the implemented interface names in model order with a comma and
            // a space.
            Assert.Equal("Orders, Admin", component.InterfaceList());
            Interface orders = component.ImplementedInterfaces[0];
            Assert.Equal(new[] { "Place order", "Cancel order" }, orders.ScopedMethods.Select(m => m.Name));
            // A method's implementation name comes from the function it implements.
            Assert.Equal("Order_Place", orders.ScopedMethods[0].ImplementedFunction.ImplementationName);
            Assert.Equal("netTcpBinding", orders.EndpointBindingNames.Single().Name);

            Package logic = lib.ContainedPackages.Single();
            Assert.Equal("Sales", logic.ContainedSubjectAreas.Single().Name);
            Assert.Equal("Order.Open", logic.ContainedEntities.Single().ScopedViews.Single().Name);
            // Functions of the library's language only: the Java report of the subject area is left out.
            Assert.Equal(new[] { "Order.Place", "Order.Open.List" }, logic.ContainedFunctions.Select(f => f.Name));
            // A Function built with no parent and only an identifier still reads its full name
            // from the model.
            Assert.Equal("Order.Place", new Function(null, "ORDPLC").Name);
        }

        [Fact]
        public void LoadingTheSameLibraryAgainReadsTheSameLanguageAndPackageId()
        {
            CodeLibrary first = new CodeLibrary("Shop", false, null);
            CodeLibrary second = new CodeLibrary("Shop", false, null);

            Assert.Equal(LanguageSys.CSharp, second.Language);
            Assert.Equal(first.ContainedServices[0].Uuid, second.ContainedServices[0].Uuid);
            // The second load again leaves out the function in the other language.
            Assert.Equal(2, second.ContainedPackages[0].ContainedFunctions.Count);
        }
    }
}
