/*
 * Builds an in-memory description of a code library from the model, reading each property through
 * PlexAPI in the constructor and then, unless a shallow load is asked for, filling three lists
 * through LoadScopedObjects. Included libraries are built recursively as new CodeLibrary
 * instances. Contained packages and service packages are built as Package instances, each given
 * this library as its scoping object. Packages that find components walk up to the root code
 * library and set its ContainsService flag. Version, build and revision values are kept as text
 * and parsed only when read.
 */
using System;
using System.Collections.Generic;

namespace Plex.Common.Meta
{
    /// <summary>
    /// A model code library with its build and assembly details, included libraries, packages and
    /// service packages.
    /// </summary>
    public class CodeLibrary :
        CalroRia
    {
        /// <summary>
        /// True only after LoadScopedObjects(true); false after a shallow construction or
        /// LoadScopedObjects(false), unless the public setter later writes another value.
        /// </summary>
        private bool _fullyLoaded;
        /// <summary>
        /// Set to true from outside by Package during loading; this class itself only clears it, in
        /// the constructor.
        /// </summary>
        private bool _containsService;

        private string _companyName;
        private string _copyrightInformation;
        /// <summary>
        /// Version, build and revision values hold the raw text read from the model; their int
        /// properties parse it again on every read.
        /// </summary>
        private string _majorVersion;
        private string _minorVersion;
        private string _trademarkInformation;
        private string _productInformation;
        private string _description;
        private string _fileName;
        private string _implementationName;
        private string _buildNumber;
        private string _revisionNumber;
        private LanguageSys _language;
        private string _signFileName;
        private string _assemblyInformation;
        private CdlNetTypeSys _netType;
        /// <summary>
        /// Filled by Guid.NewGuid in the constructor; only the public setter can give it a chosen
        /// value.
        /// </summary>
        private Guid _guid;

        /// <summary>
        /// The three lists are created once here, then cleared and refilled in place by
        /// LoadScopedObjects, so the same list objects last for the life of the instance.
        /// </summary>
        private List<CodeLibrary> _scopedCodeLibraries = new List<CodeLibrary>();
        private List<Package> _containedPackages = new List<Package>();
        private List<Package> _containedServices = new List<Package>();

        public CodeLibrary(string name, bool shallowLoad, CalroRia scopingObject)
            : base(name, ObjectType.CodeLibrary, scopingObject)
        {
            //Load CodeLibrary Properties
            string cdlFileNme = PlexAPI.getTargetName(this, "CdlFileNme");
            if (cdlFileNme == null)
            {
                // Without an explicit file name the formatted friendly name is used, then
                // characters invalid in file names are replaced.
                cdlFileNme = formatFriendlyName(name);
            }
            this._fileName = Plex.Common.Support.Utility.replaceInvalidFileNameChars(cdlFileNme);

            string cdlImplNme = PlexAPI.getTargetName(this, "CdlImplNme");
            if (cdlImplNme == null)
            {
                cdlImplNme = formatFriendlyName(name);
            }
            // The implementation name uses the same fallback as the file name but is kept as read,
            // without replaceInvalidFileNameChars, so the two can differ.
            this._implementationName = cdlImplNme;

            this._language = PlexAPI.getPlexLanguage(this);

            // These values have no fallback, so each stays null when the model gives nothing for
            // it.
            this._signFileName = PlexAPI.getTargetName(this, "CdlSignFileNme");
            this._assemblyInformation = PlexAPI.getTargetLiteral(this, "CdlAssemblyInfoSrc");
            this._companyName = PlexAPI.getTargetLiteral(this, "CdlCompanyLbl");
            this._copyrightInformation = PlexAPI.getTargetLiteral(this, "CdlCopyrightLbl");
            this._trademarkInformation = PlexAPI.getTargetLiteral(this, "CdlTrademarkLbl");
            this._productInformation = PlexAPI.getTargetLiteral(this, "CdlProductLbl");
            this._description = PlexAPI.getObjectNarrative(this);
            // A null here later makes the matching number property return 0 instead of parsing.
            this._majorVersion = PlexAPI.getTargetName(this, "CdlMajorVersionNbr");
            this._minorVersion = PlexAPI.getTargetName(this, "CdlMinorVersionNbr");
            this._buildNumber = PlexAPI.getTargetName(this, "CdlBuildNumberNbr");
            this._revisionNumber = PlexAPI.getTargetName(this, "CdlRevisionNumberNbr");
            string netTypeName = PlexAPI.getTargetName(this, "CdlNetTypeSys");
            // Only the exact value "Module" selects a module; anything else, including a missing
            // value, means an assembly.
            if (netTypeName != null && netTypeName.CompareTo("Module") == 0)
            {
                // A value such as "module" in lower case does not reach here, because CompareTo is
                // case-sensitive and must return exactly 0.
                this.NetType = CdlNetTypeSys.Module;
            }
            else
            {
                this.NetType = CdlNetTypeSys.Assembly;
            }

            // A new Guid is generated on every construction, so it is not stable across loads.
            this._guid = Guid.NewGuid();

            // Cleared before loading, so packages with components found by the load can set it.
            this._containsService = false;

            // A shallow load skips all scoped objects; LoadScopedObjects must be called later to
            // fill them.
            if (!shallowLoad)
            {
                // Package constructors run inside this call and may set ContainsService on the
                // topmost code library above them, so after a full load the flag already reflects
                // the packages found.
                LoadScopedObjects(true);
            }
            else
            {
                // All three lists stay empty until LoadScopedObjects is called.
                this._fullyLoaded = false;
            }
        }
 
        /// <summary>
        /// Rebuilds all three lists from scratch, so calling it again replaces rather than appends;
        /// included libraries are always fully loaded.
        /// </summary>
        public void LoadScopedObjects(bool includeFunctions)
        {
            //
            //Contained Scoped Objects.
            //
            if (this._scopedCodeLibraries.Count > 0)
            {
                // Clearing the existing list object means a caller still holding the list from
                // ScopedCodeLibraries sees it emptied and refilled.
                this._scopedCodeLibraries.Clear();
            }

            // getNextTargetName is called with the same arguments until it returns null; each name
            // it returns becomes one entry, in the order returned.
            string option = PlexAPI.getNextTargetName(this, "CdlIncludesCdl");
            while (option != null)
            {
                // Each included library is built with shallowLoad false, so it loads its own
                // libraries and packages recursively, with functions, whatever includeFunctions is
                // here.
                this._scopedCodeLibraries.Add(new CodeLibrary(option, false,
                    this));
                option = PlexAPI.getNextTargetName(this, "CdlIncludesCdl");
            }

            //
            //Contained Structural Objects
            //
            if (this._containedPackages.Count > 0)
            {
                this._containedPackages.Clear();
            }

            option = PlexAPI.getNextTargetName(this, "CdlComprisesPkg");
            while (option != null)
            {
                // includeFunctions is passed on, so with false the packages still load nested
                // packages and components but no functions, entities, subject areas or views.
                this._containedPackages.Add(new Package(option, includeFunctions,
                    this));
                option = PlexAPI.getNextTargetName(this, "CdlComprisesPkg");
            }

            if (this._containedServices.Count > 0)
            {
                this._containedServices.Clear();
            }

            // Service packages are built like contained packages but kept in their own list; a
            // name returned by both relations becomes two separate Package objects.
            option = PlexAPI.getNextTargetName(this, "CdlServicePkg");
            while (option != null)
            {
                this._containedServices.Add(new Package(option, includeFunctions,
                    this));
                option = PlexAPI.getNextTargetName(this, "CdlServicePkg");
            }

            // Counts as fully loaded only when functions were included.
            this._fullyLoaded = includeFunctions;
        }

        /// <summary>
        /// The setter changes only the flag; it does not load or clear any list.
        /// </summary>
        public bool FullyLoaded
        {
            get { return this._fullyLoaded; }
            set { this._fullyLoaded = value; }
        }

        /// <summary>
        /// The public setter lets callers change the flag without any load taking place.
        /// </summary>
        public bool ContainsService
        {
            get { return this._containsService; }
            set { this._containsService = value; }
        }

        #region Properties

        public string CompanyName
        {
            get { return this._companyName; }
            set { this._companyName = value; }
        }

        public string CopyrightInformation
        {
            get { return this._copyrightInformation; }
            set { this._copyrightInformation = value; }
        }

        /// <summary>
        /// A missing value gives 0; a non-numeric stored value throws from Int32.Parse, as with the
        /// other number properties.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                if (this._majorVersion == null)
                {
                    return 0;
                }
                else
                {
                    // For example, a stored "3" returns 3, while "3.1" or an empty string throws
                    // FormatException and a value beyond the Int32 range throws OverflowException.
                    return Int32.Parse(this._majorVersion);
                }
            }
        }

        /// <summary>
        /// Read-only and parsed on each read like MajorVersion: a stored "7" gives 7.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                if (this._minorVersion == null)
                {
                    return 0;
                }
                else
                {
                    return Int32.Parse(this._minorVersion);
                }
            }
        }

        public string TrademarkInformation
        {
            get { return this._trademarkInformation; }
            set { this._trademarkInformation = value; }
        }

        public string ProductInformation
        {
            get { return this._productInformation; }
            set { this._productInformation = value; }
        }

        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Holds the cleaned name from the constructor, but a value assigned here is stored without
        /// replacing invalid characters.
        /// </summary>
        public string FileName
        {
            get { return this._fileName; }
            set { this._fileName = value; }
        }

        public string ImplementationName
        {
            get { return this._implementationName; }
            set { this._implementationName = value; }
        }

        /// <summary>
        /// Parsed on every read, so a bad stored value throws at each access rather than once at
        /// load.
        /// </summary>
        public int BuildNumber
        {
            get
            {
                if (this._buildNumber == null)
                {
                    return 0;
                }
                else
                {
                    return Int32.Parse(this._buildNumber);
                }
            }
        }

        public int RevisionNumber
        {
            get
            {
                if (this._revisionNumber == null)
                {
                    return 0;
                }
                else
                {
                    return Int32.Parse(this._revisionNumber);
                }
            }
        }

        public LanguageSys Language
        {
            get { return this._language; }
            set { this._language = value; }
        }

        public string SignFileName
        {
            get { return this._signFileName; }
            set { this._signFileName = value; }
        }

        public string AssemblyInformation
        {
            get { return this._assemblyInformation; }
            set { this._assemblyInformation = value; }
        }

        public CdlNetTypeSys NetType
        {
            get { return this._netType; }
            set { this._netType = value; }
        }

        /// <summary>
        /// Assigning here overrides the constructor's random value for this instance only.
        /// </summary>
        public Guid Guid
        {
            get { return this._guid; }
            set { this._guid = value; }
        }

        #endregion

        #region References
        /// <summary>
        /// Returns the live list, not a copy, so a caller's additions or removals change this
        /// library's contents until LoadScopedObjects clears them.
        /// </summary>
        public List<CodeLibrary> ScopedCodeLibraries
        {
            get { return this._scopedCodeLibraries; }
        }

        public List<Package> ContainedPackages
        {
            get { return this._containedPackages; }
        }

        /// <summary>
        /// Packages here are separate objects from those in ContainedPackages, even when both lists
        /// name the same package.
        /// </summary>
        public List<Package> ContainedServices
        {
            get { return this._containedServices; }
        }
        #endregion
    }
}
