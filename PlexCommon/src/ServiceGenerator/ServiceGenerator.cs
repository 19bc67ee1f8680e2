/*
 * Base for wizard plugins that write service source files from text templates embedded in the
 * plugin assembly. ProcessCodeLibrary stores the code library and runs the subclass's
 * Initialization. Only when the library contains a service does it go on to load scoped objects,
 * create the output directory and call GenerateServiceFiles. Subclasses then call GenerateFile for
 * each template: ScanAndReplace fills the main template's placeholders, and each numbered entry
 * template is expanded once per object found by GenerateEntries and spliced into its _ENTRYn_
 * placeholder. The method-name map and the solution GUID live as long as the instance, so every
 * file it writes shares them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Plex.Common.Meta;
using Plex.Common.Support;
using Plex.Common.WizardPlugin;

namespace Plex.Common.ServiceGenerator
{
    public abstract class ServiceGenerator :
        Plex.Common.WizardPlugin.IWizardPlugin
    {
        /// <summary>
        /// GenerateEntries appends an entry only where an object's type equals the target. With Any
        /// as the target, walks through services, components and interfaces end at Name objects and
        /// add nothing, so their entry placeholders become empty.
        /// </summary>
        protected const Plex.Common.Meta.ObjectType NoIteration = Plex.Common.Meta.ObjectType.Any;

        #region Private Member Variables

        private Plex.Common.WizardPlugin.WizardPluginProperties _serviceGeneratorProperties;
        private string _serviceSubDirectory  = null;
        private string _resourceNamespace    = null;
        private Plex.Common.Meta.CodeLibrary _codeLibrary      = null;
        private System.Reflection.Assembly _pluginAssembly = null;
        /// <summary>
        /// Made once per instance, so every file from one run gets the same _SOLUTIONGUID_, written
        /// in upper case.
        /// </summary>
        private System.Guid _solutionGuid = System.Guid.NewGuid();
        /// <summary>
        /// Maps a method's friendly name to the full Name of the first method seen with it. It is
        /// never cleared, so name collisions are detected across all files this instance generates.
        /// </summary>
        private Dictionary<string, string> _methodNames = new Dictionary<string, string>();

        #endregion

        #region Constructors and Destructors

        public ServiceGenerator()
        {
            // GetCallingAssembly returns the assembly whose code invoked this constructor,
            // normally the derived plugin's constructor. Templates and PluginName therefore come
            // from the plugin's own assembly.
            _pluginAssembly = System.Reflection.Assembly.GetCallingAssembly();
        }

        #endregion

        #region IWizardPlugin Interface

        /// <summary>
        /// Initialization runs before any path is built, because GetServiceGenerationDirectory
        /// reads ServiceSubdirectory and ServiceGeneratorProperties. The result is always true,
        /// even when nothing is generated.
        /// </summary>
        public bool ProcessCodeLibrary(Plex.Common.Meta.CodeLibrary codeLibrary)
        {
            _codeLibrary = codeLibrary;
            Initialization();

            // Without a service nothing is generated. Otherwise scoped objects are loaded first
            // when needed, so the walks over services, components, interfaces and methods see the
            // whole tree.
            if (_codeLibrary.ContainsService)
            {
                // if not fully loaded load objects
                if (!_codeLibrary.FullyLoaded)
                    _codeLibrary.LoadScopedObjects(true);

                CheckAndCreateDirectory(GetServiceGenerationDirectory());

                GenerateServiceFiles();
            }

            return true;
        }

        public string PluginName
        {
            // The assembly file name without folder or extension; for example, a plugin loaded
            // from "Gen.dll" is named "Gen".
            get { return System.IO.Path.GetFileNameWithoutExtension(this.PluginAssembly.Location); }
        }

        public System.Reflection.Assembly PluginAssembly
        {
            get { return _pluginAssembly; }
        }

        #endregion

        #region Protected Member Functions and Properties

        protected abstract void Initialization();
        protected abstract void GenerateServiceFiles();

        /// <summary>
        /// Writes one file to
        /// &lt;SourceDirectory&gt;\Services\&lt;ServiceSubdirectory&gt;\&lt;subDirectory&gt;\&lt;fileName&gt;,
        /// deleting any existing file there first. The main template resource is named
        /// ResourceNamespace + "." + templateName + ".tml". When that resource is absent nothing is
        /// written, although the old file has already been deleted.
        /// </summary>
        protected void GenerateFile(Plex.Common.Meta.CalroRia forObject, string templateName, string fileName, string subDirectory, ObjectType iterateToObjectType)
        {
            // open writer for destination file
            string serviceDirectory = System.IO.Path.Combine(GetServiceGenerationDirectory(), subDirectory);
            string filePath = System.IO.Path.Combine(serviceDirectory, fileName);
            CheckAndCreateDirectory(serviceDirectory);
            CheckAndDeleteFile(filePath);

            // open main template file
            Stream fileStream = this.PluginAssembly.GetManifestResourceStream(_resourceNamespace + "." + templateName + ".tml");
            if (fileStream != null)
            {
                StreamReader fileReader = new StreamReader(fileStream);
                try
                {
                    string fileInfo = fileReader.ReadToEnd();
                    // The main template is filled for forObject before entries are spliced in.
                    // Entry text therefore keeps its own placeholders until it is filled later,
                    // once per iterated object.
                    ScanAndReplace(forObject, ref fileInfo);

                    // read multiple entries if necessary
                    int entryCount = 1;
                    bool moreEntries = true;
                    while (moreEntries)
                    {
                        // With ResourceNamespace "Gen.T" and templateName "Svc", the first pass
                        // looks for "Gen.T.Svc.ENTRY1.tml" and fills "_ENTRY1_". Numbering stops
                        // at the first missing resource, so ENTRY3 is never read if ENTRY2 is
                        // absent.
                        string entryTemplate = string.Format("{0}.{1}.ENTRY{2}.tml", _resourceNamespace, templateName, entryCount.ToString());
                        Stream entryStream = this.PluginAssembly.GetManifestResourceStream(entryTemplate);
                        if (entryStream != null)
                        {
                            StreamReader entryReader = new StreamReader(entryStream);
                            try
                            {
                                string entryTemplateContent = entryReader.ReadToEnd();
                                StringBuilder entries = new StringBuilder();
                                GenerateEntries(ref entries, forObject, entryTemplateContent, iterateToObjectType);
                                string entryPlaceholder = "_ENTRY" + entryCount.ToString() + "_";
                                // Every occurrence of the placeholder receives the same joined
                                // entries; if no object matched, it becomes empty text.
                                fileInfo = fileInfo.Replace(entryPlaceholder, entries.ToString());
                            }
                            finally
                            {
                                if (entryReader != null) entryReader.Dispose();
                            }
                            entryCount++;
                        }
                        else
                        {
                            moreEntries = false;
                        }
                    }

                    // write resulting template to destination
                    StreamWriter fileWriter = new StreamWriter(filePath);
                    // The writer created above creates or overwrites the file at filePath with the
                    // filled template.
                    fileWriter.Write(fileInfo);
                    fileWriter.Close();
                }
                finally
                {
                    if (fileReader != null) fileReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies the runtime assemblies from &lt;PlexDirectory&gt;\ob.Net\&lt;Debug|Release&gt;
        /// into &lt;service generation directory&gt;\&lt;library friendly name&gt;\bin. It also
        /// copies the config file from a Plex folder under common application data, and copies
        /// debug symbols only when Debug is set. The ja-JP resource assemblies go into bin\ja-JP.
        /// Existing targets are overwritten, and a missing source file makes File.Copy throw.
        /// </summary>
        protected void CopyPlexNetRuntime()
        {
            // copy plex.net runtime dlls
            string sourceDir = GetPlexDotNetRuntimePath();
            string targetDir = GetServiceGenerationDirectory() + "\\" + _codeLibrary.FriendlyName + "\\bin\\";
            CopyFile("Interop.PlexAPILib.dll", sourceDir, targetDir);
            CopyFile("Plex.Common.dll", sourceDir, targetDir);
            CopyFile("Plex.Controls.dll", sourceDir, targetDir);
            CopyFile("Plex.ObRun.dll", sourceDir, targetDir);
            CopyFile("Plex.ObRun.dll.config", Configuration.ConfigurationHelper.GetPlexSubdirectory(System.Environment.SpecialFolder.CommonApplicationData), targetDir);
            if (ServiceGeneratorProperties.Debug)
            {
                CopyFile("Plex.Common.dll.pdb", sourceDir, targetDir);
                CopyFile("Plex.Controls.dll.pdb", sourceDir, targetDir);
                CopyFile("Plex.ObRun.dll.pdb", sourceDir, targetDir);
            }

            sourceDir = System.IO.Path.Combine(GetPlexDotNetRuntimePath(), "ja-JP");
            targetDir = GetServiceGenerationDirectory() + "\\" + _codeLibrary.FriendlyName + "\\bin\\ja-JP";
            CopyFile("Plex.Common.resources.dll", sourceDir, targetDir);
            CopyFile("Plex.ObRun.resources.dll", sourceDir, targetDir);
        }

        /// <summary>
        /// The target folder is created when absent, and File.Copy is told to overwrite an existing
        /// file.
        /// </summary>
        protected void CopyFile(string fileName, string sourcePath, string targetPath)
        {
            if (!System.IO.Directory.Exists(targetPath))
            {
                System.IO.Directory.CreateDirectory(targetPath);
            }
            string sourceFile = System.IO.Path.Combine(sourcePath, fileName);
            string targetFile = System.IO.Path.Combine(targetPath, fileName);
            System.IO.File.Copy(sourceFile, targetFile, true);
        }

        protected string ServiceSubdirectory
        {
            set { _serviceSubDirectory = value; }
            get { return _serviceSubDirectory; }
        }

        protected string ResourceNamespace
        {
            set { _resourceNamespace = value; }
            get { return _resourceNamespace; }
        }

        protected WizardPluginProperties ServiceGeneratorProperties
        {
            set { _serviceGeneratorProperties = value; }
            get { return _serviceGeneratorProperties; }
        }

        protected string GetServiceGenerationDirectory()
        {
            // For SourceDirectory "C:\Src" and ServiceSubdirectory "Wcf" this gives
            // "C:\Src\Services\Wcf". A null ServiceSubdirectory makes Path.Combine throw.
            return System.IO.Path.Combine(GetMainSourceDirectory(), ServiceSubdirectory);
        }

        protected string GetMainPlexBuildDirectory()
        {
            return System.IO.Path.Combine(ServiceGeneratorProperties.BuildDirectory, "Bld");
        }

        protected CodeLibrary SelectedCodeLibrary
        {
            get { return _codeLibrary; }
        }

        #endregion

        #region Private Member Functions
        
        /// <summary>
        /// Entries are joined by newlines, with none before the first. Each copy of the entry
        /// format is filled for its own object.
        /// </summary>
        private void AppendEntry(ref StringBuilder current, string entryFormat, Plex.Common.Meta.CalroRia forObject)
        {
            if (current.Length > 0)
            {
                current.Append(System.Environment.NewLine);
            }
            string replaced = entryFormat;
            ScanAndReplace(forObject, ref replaced);
            current.Append(replaced);
        }

        /// <summary>
        /// Walks depth first from forObject: from a code library to its services, a package to its
        /// components, a component to its implemented interfaces, and an interface either to its
        /// methods (when the target type is Function) or to its endpoint binding names. An object
        /// whose type equals the target gets one entry and is not walked further. Other types
        /// without a case add nothing. Entry order follows the order of the collections.
        /// </summary>
        private void GenerateEntries(ref StringBuilder entries, Plex.Common.Meta.CalroRia forObject, string entryFormat, ObjectType iterateToObjectType)
        {
            if (forObject.ObjectType != iterateToObjectType)
            {
                switch (forObject.ObjectType)
                {
                    case ObjectType.CodeLibrary:

                        Plex.Common.Meta.CodeLibrary checkLibrary = (Plex.Common.Meta.CodeLibrary)forObject;
                        foreach (Plex.Common.Meta.Package ser in checkLibrary.ContainedServices)
                        {
                            GenerateEntries(ref entries, ser, entryFormat, iterateToObjectType);
                        }
                        break;

                    case ObjectType.Package:

                        Plex.Common.Meta.Package checkService = (Plex.Common.Meta.Package)forObject;
                        foreach (Plex.Common.Meta.Component checkComponent in checkService.ScopedComponents)
                        {
                            GenerateEntries(ref entries, checkComponent, entryFormat, iterateToObjectType);
                        }
                        break;

                    case ObjectType.Component:

                        Plex.Common.Meta.Component checkComponent1 = (Plex.Common.Meta.Component)forObject;
                        foreach (Plex.Common.Meta.Interface checkComponentInterface in checkComponent1.ImplementedInterfaces)
                        {
                            GenerateEntries(ref entries, checkComponentInterface, entryFormat, iterateToObjectType);
                        }
                        break;

                    case ObjectType.Interface:

                        Plex.Common.Meta.Interface checkInterface = (Plex.Common.Meta.Interface)forObject;
                        if (iterateToObjectType == ObjectType.Function)
                        {
                            foreach (Plex.Common.Meta.Method checkFunction in checkInterface.ScopedMethods)
                            {
                                GenerateEntries(ref entries, checkFunction, entryFormat, iterateToObjectType);
                            }
                        }
                        else
                        {
                            // Every target type other than Function is sought among the
                            // interface's binding names.
                            if (checkInterface.EndpointBindingNames.Count > 0)
                            {
                                foreach (Name checkTriple in checkInterface.EndpointBindingNames)
                                {
                                    GenerateEntries(ref entries, checkTriple, entryFormat, iterateToObjectType);
                                }
                            }
                            else
                            {
                                // With no binding names, one Name built from the interface's
                                // friendly name and scoped to the interface stands in, giving a
                                // single entry.
                                Plex.Common.Meta.Name triple = new Plex.Common.Meta.Name(checkInterface.FriendlyName, checkInterface);
                                GenerateEntries(ref entries, triple, entryFormat, iterateToObjectType);
                            }
                        }
                        break;
                }
            }
            else
            {
                AppendEntry(ref entries, entryFormat, forObject);
            }
        }
        /// <summary>
        /// Global placeholders are filled first, even when calroRia is null. Object placeholders
        /// depend on how deep the object sits; for example, a Function fills the method, interface,
        /// component and package placeholders.
        /// </summary>
        protected virtual void ScanAndReplace(Plex.Common.Meta.CalroRia calroRia, ref string fileInfo)
        {
            // search for targets to replace
            fileInfo = fileInfo.Replace("_BUILDDIRECTORY_",     this.ServiceGeneratorProperties.BuildDirectory);
            fileInfo = fileInfo.Replace("_PLEXINSTALLDIRECTORY_", this.ServiceGeneratorProperties.PlexDirectory);
            fileInfo = fileInfo.Replace("_SOURCEDIRECTORY_",    this.ServiceGeneratorProperties.SourceDirectory);
            fileInfo = fileInfo.Replace("_CONFIGURATION_",      GetConfiguration());
            fileInfo = fileInfo.Replace("_CODELIBRARYNAME_",    this._codeLibrary.FriendlyName);
            fileInfo = fileInfo.Replace("_SOLUTIONGUID_",       this._solutionGuid.ToString().ToUpper());

            // With no object, only the global placeholders above are filled.
            if (calroRia == null)
                return;

            // individual CalroRia replacements
            Plex.Common.Meta.Package checkPackage = null;
            Plex.Common.Meta.Component checkComponent = null;
            Plex.Common.Meta.Interface checkInterface = null;
            Plex.Common.Meta.Method checkMethod = null;

            // Each case climbs parent links to reach the enclosing package. An object typed
            // Function must be a Method scoped by an interface whose component has a package;
            // otherwise the cast or a null link throws. Types without a case, such as Name, leave
            // the object placeholders untouched.
            switch (calroRia.ObjectType)
            {
                case (ObjectType.Package):
                    checkPackage = (Plex.Common.Meta.Package)calroRia;
                    break;
                case (ObjectType.Component):
                    checkComponent = (Plex.Common.Meta.Component)calroRia;
                    checkPackage = checkComponent.ScopingPackage;
                    break;
                case (ObjectType.Interface):
                    checkInterface = (Plex.Common.Meta.Interface)calroRia;
                    checkComponent = checkInterface.ScopingComponent;
                    checkPackage = checkComponent.ScopingPackage;
                    break;
                case (ObjectType.Function):
                    checkMethod = (Plex.Common.Meta.Method)calroRia;
                    checkInterface = checkMethod.ScopingInterface;
                    checkComponent = checkInterface.ScopingComponent;
                    checkPackage = checkComponent.ScopingPackage;
                    break;
            }

            if (checkPackage != null)
            {
                fileInfo = fileInfo.Replace("_PACKAGENAME_", checkPackage.FriendlyName);
                fileInfo = fileInfo.Replace("_PACKAGEUUID_", checkPackage.Uuid.ToString().ToUpper());
            }

            if (checkComponent != null)
            {
                fileInfo = fileInfo.Replace("_PACKAGENAME_", checkComponent.ScopingPackage.FriendlyName);
                fileInfo = fileInfo.Replace("_PACKAGEUUID_", checkComponent.ScopingPackage.Uuid.ToString().ToUpper());
                fileInfo = fileInfo.Replace("_COMPONENTNAME_", checkComponent.FriendlyName);
                fileInfo = fileInfo.Replace("_INTERFACELIST_", checkComponent.InterfaceList());
            }

            if (checkInterface != null)
            {
                fileInfo = fileInfo.Replace("_INTERFACENAME_", checkInterface.FriendlyName);
            }

            if (checkMethod != null)
            {
                // since different interface have functions which derive from the same base function (there is no concept of interface
                // inheritence) we need to check to see if we are using the friendly name for function name and if so if there might be a
                // such naming collision.  If this is the case, use the fully qualified method name for the friendly name.

                string methodName;
                // Example: the first method with friendly name F and Name "A.X" records F → "A.X"
                // and uses F. A later "B.X" with the same F gets formatFriendlyName("B_X") instead
                // and is not recorded. "A.X" seen again still gets F.
                if (_methodNames.ContainsKey(checkMethod.FriendlyName))
                {
                    if (_methodNames[checkMethod.FriendlyName] != checkMethod.Name)
                    {
                        methodName = Plex.Common.Support.Utility.formatFriendlyName(checkMethod.Name.Replace('.', '_'));
                    }
                    else
                    {
                        methodName = checkMethod.FriendlyName;
                    }
                }
                else
                {
                    methodName = checkMethod.FriendlyName;
                    _methodNames.Add(checkMethod.FriendlyName, checkMethod.Name);
                }

                fileInfo = fileInfo.Replace("_METHODNAME_", methodName);

                if (checkMethod.ImplementedFunction != null)
                {
                    fileInfo = fileInfo.Replace("_FUNCTIONIMPLEMENTATIONNAME_", checkMethod.ImplementedFunction.ImplementationName);
                    // The package name comes from the first code library package, searched depth
                    // first, that holds the implementing function.
                    fileInfo = fileInfo.Replace("_FUNCTIONPACKAGENAME_", Plex.Common.Support.Utility.formatFriendlyName(locatePackageName(checkMethod.ImplementedFunction)));
                    fileInfo = fileInfo.Replace("_FUNCTIONLANGUAGE_", checkMethod.ImplementedFunction.CallLanguage);
                    fileInfo = fileInfo.Replace("_FUNCTIONLOCATION_", checkMethod.ImplementedFunction.LocatedOn);
                }
                else
                {
                    // Without an implementing function, the implementation name is the method name
                    // plus "NotImplemented", so "GetCust" gives "GetCustNotImplemented". The
                    // package is the method's own, and language and location become empty.
                    fileInfo = fileInfo.Replace("_FUNCTIONIMPLEMENTATIONNAME_", methodName + "NotImplemented");
                    fileInfo = fileInfo.Replace("_FUNCTIONPACKAGENAME_", checkPackage.FriendlyName);
                    fileInfo = fileInfo.Replace("_FUNCTIONLANGUAGE_", "");
                    fileInfo = fileInfo.Replace("_FUNCTIONLOCATION_", "");
                }
            }
        }

        private string GetPlexDotNetRuntimePath()
        {
            // This gives, for example, <PlexDirectory>\ob.Net\Debug when Debug is set, and
            // ...\Release otherwise.
            string plexNet = Path.Combine(this.ServiceGeneratorProperties.PlexDirectory, "ob.Net");
            return System.IO.Path.Combine(plexNet, GetConfiguration());
        }

        private string GetConfiguration()
        {
            if (ServiceGeneratorProperties.Debug)
                return "Debug";
            else
                return "Release";
        }

        private string GetMainSourceDirectory()
        {
            return Path.Combine(this.ServiceGeneratorProperties.SourceDirectory, "Services");
        }

        private void CheckAndDeleteFile(string filePath)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        private void CheckAndCreateDirectory(string directoryName)
        {
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        /// <summary>
        /// Objects are compared by CalroRiaRef only. It checks entity functions, entity view
        /// functions, package functions and package view functions.
        /// </summary>
        private bool packageContainsFunction(Plex.Common.Meta.Package package, Plex.Common.Meta.Function function)
        {
            foreach(Plex.Common.Meta.Entity ent in package.ContainedEntities)
            {
                foreach (Plex.Common.Meta.Function pFun in ent.ScopedFunctions)
                {
                    if (pFun.IsEqual(function))
                        return true;
                }
                foreach (Plex.Common.Meta.View vw in ent.ScopedViews)
                {
                    foreach (Plex.Common.Meta.Function pFun in vw.ScopedFunctions)
                    {
                        if (pFun.IsEqual(function))
                            return true;
                    }
                }
            }
            
            // After the entities, the functions and views held directly by the package are
            // searched; the first match ends the search.
            foreach (Plex.Common.Meta.Function pFun in package.ContainedFunctions)
            {
                if (pFun.IsEqual(function))
                    return true;
            }
            
            foreach (Plex.Common.Meta.View vw in package.ContainedViews)
            {
                foreach (Plex.Common.Meta.Function pFun in vw.ScopedFunctions)
                {
                    if (pFun.IsEqual(function))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks this package before its nested packages and returns the full Name of the first
        /// one that holds the function, or null when none does.
        /// </summary>
        private string locatePackageName(Plex.Common.Meta.Package package, Plex.Common.Meta.Function function)
        {
            if (this.packageContainsFunction(package, function))
            {
                return package.Name;
            }
            foreach (Plex.Common.Meta.Package pack in package.ScopedPackages)
            {
                string name = locatePackageName(pack, function);
                if (name != null)
                {
                    return name;
                }
            }
            return null;
        }

        /// <summary>
        /// Top-level packages are tried in order; null means no package in the library holds the
        /// function.
        /// </summary>
        private string locatePackageName(Plex.Common.Meta.Function function)
        {
            // search top level packages
            foreach (Plex.Common.Meta.Package pac in this._codeLibrary.ContainedPackages)
            {
                string name = locatePackageName(pac, function);
                if (name != null)
                {
                    return name;
                }
            }
            return null;
        }

        #endregion
    }
}
