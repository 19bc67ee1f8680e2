/*
 * Builds a package object from the model entirely in its constructor. It reads the identifier,
 * language, package type and host type, then recursively constructs nested packages and
 * components, and, only when loadFunctions is true, functions, entities, subject areas and views.
 * If any component is found, the package marks the root code library as containing a service
 * through CodeLibraryContainsService. Functions owned by entities, subject areas and views are
 * gathered into ContainedFunctions, filtered by the language that CodeLibraryLanguage finds by
 * walking up the parent chain. Every list is returned by reference, not copied.
 */
using System;
using System.Collections.Generic;

namespace Plex.Common.Meta
{
    /// <summary>
    /// A model package loaded recursively: nested packages, components, and when requested,
    /// contained functions, entities, subject areas and views.
    /// </summary>
    public class Package : CalroRia
    {
        /// <summary>
        /// The package's own language, read once at construction and exposed read-only.
        /// </summary>
        private LanguageSys _language;
        private PkgTypeSys _packageType;
        private PkgServiceHostTypeSys _hostType;
        
        /// <summary>
        /// Lists are filled only in the constructor; no method reloads them, so they change
        /// afterwards only if callers modify the returned lists.
        /// </summary>
        private List<Package> _scopedPackages = new List<Package>();
        private List<Component> _scopedComponents = new List<Component>();
        private List<Entity> _containedEntities = new List<Entity>();
        /// <summary>
        /// Holds functions named directly by the package, followed by those taken from entities,
        /// then subject areas, then views, with no de-duplication.
        /// </summary>
        private List<Function> _containedFunctions = new List<Function>();
        private List<SubjectArea> _containedSubjectAreas = new List<SubjectArea>();
        private List<View> _containedViews = new List<View>();
        private Guid _uuid;

        public Package(string name, bool loadFunctions, CalroRia parentObject)
            : base(name, ObjectType.Package, parentObject)
        {
            // Uses the stored identifier when present; otherwise a fresh one is made, so a package
            // without one gets a different value on every load.
            string tUUID = PlexAPI.getTargetName(this, "PkgUUIDNme");
            if (tUUID == null)
            {
                this._uuid = Guid.NewGuid();
            }
            else
            {
                // Throws if the stored text is not a valid Guid format.
                this._uuid = new Guid(tUUID);
            }

            this._language = PlexAPI.getPlexLanguage(this);

            //Load PackageType
            string targetName = PlexAPI.getTargetName(this, "PkgTypeSys");
            // Any unrecognized or missing package type maps to Unknown; comparisons are ordinal
            // and case-sensitive.
            if (targetName == null)
            {
                this._packageType = PkgTypeSys.Unknown;
            }
            else if (targetName.CompareTo("COMConnector") == 0)
            {
                this._packageType = PkgTypeSys.COMConnector;
            }
            else if (targetName.CompareTo("COMWrapper") == 0)
            {
                this._packageType = PkgTypeSys.COMWrapper;
            }
            else if (targetName.CompareTo("EJBConnector") == 0)
            {
                this._packageType = PkgTypeSys.EJBConnector;
            }
            else if (targetName.CompareTo("ServiceConnector") == 0)
            {
                this._packageType = PkgTypeSys.ServiceConnector;
            }
            else
            {
                this._packageType = PkgTypeSys.Unknown;
            }

            //Load HostType
            targetName = PlexAPI.getTargetName(this, "PkgServiceHostTypeSys");
            // A missing host type means None, while an unrecognized value means Unknown, so the
            // two cases stay distinguishable.
            if (targetName == null)
            {
                this._hostType = PkgServiceHostTypeSys.None;
            }
            else if (targetName.CompareTo("Application") == 0)
            {
                this._hostType = PkgServiceHostTypeSys.Application;
            }
            else if (targetName.CompareTo("IIS") == 0)
            {
                this._hostType = PkgServiceHostTypeSys.IIS;
            }
            else if (targetName.CompareTo("None") == 0)
            {
                // An explicit "None" gives the same result as a missing value.
                this._hostType = PkgServiceHostTypeSys.None;
            }
            else if (targetName.CompareTo("Service") == 0)
            {
                this._hostType = PkgServiceHostTypeSys.Service;
            }
            else if (targetName.CompareTo("WAS") == 0)
            {
                this._hostType = PkgServiceHostTypeSys.WAS;
            }
            else
            {
                // For example, "iis" in lower case lands here as Unknown, not IIS.
                this._hostType = PkgServiceHostTypeSys.Unknown;
            }

            //Load Packages
            string scope = PlexAPI.getNextTargetName(this, "PkgPackagePkg");
            // Both nested-package relations feed one list, packages from the first relation before
            // those from the second.
            while (scope != null)
            {
                // Nested packages get this package as parent and the same loadFunctions flag, so
                // the whole subtree loads to the same depth.
                Package scopedPackage = new Package(scope, loadFunctions, this);
                this._scopedPackages.Add(scopedPackage);
                scope = PlexAPI.getNextTargetName(this, "PkgPackagePkg");
            }

            scope = PlexAPI.getNextTargetName(this, "PkgContainsPkg");
            while (scope != null)
            {
                // A name returned by both relations is constructed twice, giving two entries.
                this._scopedPackages.Add(new Package(scope, loadFunctions,
                    this));
                scope = PlexAPI.getNextTargetName(this, "PkgContainsPkg");
            }

            //Load Components
            string componentName = PlexAPI.getNextTargetName(this, "PkgComponentCom");
            while (componentName != null)
            {
                // Components are built with this package as parent; whether any are found decides
                // the service flag set just below.
                Component component = new Component(componentName, this);
                this._scopedComponents.Add(component);
                componentName = PlexAPI.getNextTargetName(this, "PkgComponentCom");
            }

            //Code Library Contains a Service
            if (this._scopedComponents.Count > 0)
                CodeLibraryContainsService();

            //Load Contained Objects
            if (loadFunctions)
            {
                // Functions named directly on the package come first in ContainedFunctions.
                string functionName = PlexAPI.getNextTargetName(this, "PkgContainsFnc");
                while (functionName != null)
                {
                    this._containedFunctions.Add(new Function(functionName, this));
                    functionName = PlexAPI.getNextTargetName(this, "PkgContainsFnc");
                }

                string entityName = PlexAPI.getNextTargetName(this, "PkgContainsEnt");
                while (entityName != null)
                {
                    Entity entity = new Entity(entityName, this);
                    this._containedEntities.Add(entity);
                    entityName = PlexAPI.getNextTargetName(this, "PkgContainsEnt");
                }

                // Entity functions are filtered by the enclosing code library's language, not this
                // package's own language.
                foreach (Entity entity in _containedEntities)
                {
                    // Runs once per entity after all entities are loaded; CodeLibraryLanguage
                    // walks the parent chain again on each read.
                    this._containedFunctions.AddRange(entity.GetFunctionsByLanguage(CodeLibraryLanguage));
                }

                string subjectAreaName = PlexAPI.getNextTargetName(this, "PkgContainsSbj");
                while (subjectAreaName != null)
                {
                    SubjectArea subjectArea = new SubjectArea(subjectAreaName, this);
                    this._containedSubjectAreas.Add(subjectArea);
                    subjectAreaName = PlexAPI.getNextTargetName(this, "PkgContainsSbj");
                }

                foreach (SubjectArea subjectArea in this._containedSubjectAreas)
                {
                    this._containedFunctions.AddRange(
                        subjectArea.GetFunctionsByLanguage(this.CodeLibraryLanguage));
                }

                string viewName = PlexAPI.getNextTargetName(this, "PkgContainsVw");
                while (viewName != null)
                {
                    View view = new View(viewName, this);
                    this._containedViews.Add(view);
                    viewName = PlexAPI.getNextTargetName(this, "PkgContainsVw");
                }

                // View functions are appended last, after those of entities and subject areas.
                foreach (View view in this._containedViews)
                {
                    this._containedFunctions.AddRange(
                        view.GetFunctionsByLanguage(this.CodeLibraryLanguage));
                }
            }
        }

        /// <summary>
        /// Walks to the topmost ancestor and flags it only if that root is a code library; assumes
        /// this package has a parent.
        /// </summary>
        private void CodeLibraryContainsService()
        {
            // Starts from the parent, not this package, and stops at the first object whose
            // ParentObject is null.
            CalroRia codeLibraryCandidate = this.ParentObject;
            while (codeLibraryCandidate.ParentObject != null)
            {
                codeLibraryCandidate = codeLibraryCandidate.ParentObject;
            }

            // Checked by ObjectType rather than runtime type; when the root has any other object
            // type, nothing is flagged.
            if (codeLibraryCandidate.ObjectType == ObjectType.CodeLibrary)
            {
                CodeLibrary codeLibrary = (CodeLibrary)codeLibraryCandidate;
                // Only the root is flagged; a code library between this package and the root keeps
                // its own flag unchanged.
                codeLibrary.ContainsService = true;
            }
        }

        /// <summary>
        /// Returns the language of the nearest ancestor code library whose language is known,
        /// skipping ancestors with Unknown; Unknown when none qualifies.
        /// </summary>
        public LanguageSys CodeLibraryLanguage
        {
            get
            {
                CalroRia parent = this.ParentObject;
                while (parent != null)
                {
                    // Exact type match: an object of a subclass of CodeLibrary is skipped and the
                    // walk goes on to its parent.
                    if (parent.GetType().Equals(typeof(CodeLibrary)))
                    {
                        CodeLibrary library = (CodeLibrary)parent;
                        if (library.Language != LanguageSys.Unknown)
                        {
                            // For example, a package whose direct library has Unknown, but which
                            // sits inside a library with a known language, gets the outer
                            // library's language.
                            return library.Language;
                        }
                    }
                    // Ancestors that are not code libraries, such as enclosing packages, are
                    // passed over.
                    parent = parent.ParentObject;
                }
                // Also the result for a package with no parent.
                return LanguageSys.Unknown;
            }
        }

        public LanguageSys Language
        {
            get { return this._language; }
        }

        public PkgTypeSys PackageType
        {
            get { return this._packageType; }
        }

        public PkgServiceHostTypeSys HostType
        {
            get { return this._hostType; }
        }

        /// <summary>
        /// Returns the live list; a caller's changes are seen by every later reader of this
        /// package.
        /// </summary>
        public List<Package> ScopedPackages
        {
            get { return this._scopedPackages; }
        }

        public List<Component> ScopedComponents
        {
            get { return this._scopedComponents; }
        }

        public List<Entity> ContainedEntities
        {
            get { return this._containedEntities; }
        }

        /// <summary>
        /// Empty when the package was built with loadFunctions false, as are the entity, subject
        /// area and view lists.
        /// </summary>
        public List<Function> ContainedFunctions
        {
            get { return this._containedFunctions; }
        }

        public List<SubjectArea> ContainedSubjectAreas
        {
            get { return this._containedSubjectAreas; }
        }

        public List<View> ContainedViews
        {
            get { return this._containedViews; }
        }

        public Guid Uuid
        {
            get { return _uuid; }
        }
    }
}
