/*
 * Represents a function whose file name, implementation name, location and language are fetched at
 * construction through PlexAPI.getTargetName, keyed by this object and a tag. The scoped
 * constructor normalises the names through Utility and maps the language text to LanguageSys. The
 * file-name constructor stores the looked-up values as they come and does not set a language.
 * CallLanguage then reduces the language to the string used for calls.
 */
namespace Plex.Common.Meta
{
    public class Function : CalroRia
    {
        #region Private Member Variables

        private string _fileName = null;
        private string _implementationName = null;
        private LanguageSys _language;
        private string _locatedOn = null;

        #endregion

        #region Constructors and Destructors
        public Function(string name, CalroRia scopingObject) : base(name, ObjectType.Function, scopingObject)
	    {
            // These lookups run after the base constructor has set Name and parent, so PlexAPI
            // receives the fully scoped object.
            string fileName = PlexAPI.getTargetName(this, "FncFileNme");
            this.FileName = Plex.Common.Support.Utility.formatPlexFileName(fileName);

            string implName = PlexAPI.getTargetName(this, "FncImplNme");
            this.ImplementationName = Plex.Common.Support.Utility.formatPlexImplName(implName);

            this.LocatedOn = PlexAPI.getTargetName(this, "FncLocatedNme");

            string cSys = PlexAPI.getTargetName(this, "FncLanguageSys");
            // The null test must come first, because CompareTo on a null reference would throw.
            // Any text that matches none of the four names also maps to Unknown.
            if (cSys == null)
            {
                this.Language = LanguageSys.Unknown;
            }
            else if (cSys.CompareTo("C#")==0)
            {
                this.Language = LanguageSys.CSharp;
            }
            else if (cSys.CompareTo("Java") == 0)
            {
                this.Language = LanguageSys.Java;
            }
            else if (cSys.CompareTo("RPG400") == 0)
            {
                this.Language = LanguageSys.RPG400;
            }
            else if (cSys.CompareTo("RPGIV") == 0)
            {
                this.Language = LanguageSys.RPGIV;
            }
            else
            {
                this.Language = LanguageSys.Unknown;
            }
	    }

        /// <summary>
        /// With a null name, the name is found from the file name and that file name is kept.
        /// Otherwise the file name is looked up from the name. Neither value goes through the
        /// Utility formatters here.
        /// </summary>
        public Function(string name, string fileName) : base(name, ObjectType.Function)
        {
            if (name == null)
            {
                this.Name = PlexAPI.getSourceNameByFileName(ObjectType.Function, fileName);
                this.FileName = fileName;
            }
            else
            {
                this.FileName = PlexAPI.getTargetName(this, "FncFileNme");
            }
            this.ImplementationName = PlexAPI.getTargetName(this, "FncImplNme");    
            this.LocatedOn = PlexAPI.getTargetName(this, "FncLocatedNme");
        }
        #endregion

        #region Public Member Functions and Properties

        public string FileName { 
            set { _fileName = value; }
            get { return _fileName; }
        }

        public string ImplementationName
        {
            set { _implementationName = value; }
            get { return _implementationName; }
        }

        public LanguageSys Language
        {
            set { _language = value; }
            get { return _language; }
        }

        public string CallLanguage
        {
            get 
            {
                // Both RPG variants call as "RPG"; Unknown and any other value give "UNSUPPORTED".
                switch (_language)
                {
                    case LanguageSys.RPG400:
                    case LanguageSys.RPGIV:
                        return "RPG";
                    case LanguageSys.CSharp:
                        return "C#";
                    case LanguageSys.Java:
                        return "Java";
                    default:
                        return "UNSUPPORTED";
                }
            }
        }

        public string LocatedOn
        {
            set { _locatedOn = value; }
            get { return _locatedOn; }
        }

        #endregion
    }
}
