// Stand-in for the modelling tool's COM API (PlexAPILib.PlexAPIClass): the tool is an outside host
// program that cannot be had here. It has only the members Plex.Common calls and answers them from
// a small model read from an XML file, named by PlexAPIClass.ModelFile (at start the environment
// variable PLEXAPI_MODEL); a changed ModelFile is read on the next call. Format:
//   <model path="Shop.mdl">                     local model path, relative to the model file
//     <object type="Function" name="Order.Place" narrative="..." literal="..."/>
//     <triple source="Entity:Order" verb="EntFunctionFnc" target="Function:Order.Place"/>
//   </model>
// A triple names its ends as Type:Name (an end not listed as an object is made with no text); a
// triple nested in a triple has the outer triple as its source (a continuation). Types are the
// tool's object types; their codes are their places in Types (as Plex.Common.Meta.ObjectType).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PlexAPILib
{
    public class PlexAPIClass
    {
        static readonly string[] Types = { "Any", "Attribute", "Comment", "Component", "Diagram", "Entity",
            "Field", "Function", "Interface", "Label", "List", "Message", "Name", "Number", "Package", "Panel",
            "Qualifier", "Report", "Set", "SourceCode", "State", "SubjectArea", "System", "Table", "Topic",
            "Triple", "Value", "Variable", "View", "HTML", "WML", "XML", "ZEncrypted", "Page", "CodeLibrary" };
        static readonly int TripleType = Array.IndexOf(Types, "Triple");

        public static string ModelFile = Environment.GetEnvironmentVariable("PLEXAPI_MODEL");

        // Objects and triples share one reference space (a triple is an object of the tool); 0 is none.
        class Obj { public int Type, Source, Verb, Target; public string Name, Narrative = "", Literal = ""; }
        static List<Obj> _objs;
        static List<string> _verbs;
        static string _loadedFile, _modelPath;

        static List<Obj> Model()
        {
            if (ModelFile == null) throw new InvalidOperationException("No model: set PLEXAPI_MODEL or PlexAPIClass.ModelFile");
            if (_loadedFile != ModelFile)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ModelFile);
                _objs = new List<Obj> { null };
                _verbs = new List<string> { null };
                _modelPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(ModelFile)), doc.DocumentElement.GetAttribute("path"));
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("object"))
                {
                    Obj o = _objs[Ref(e.GetAttribute("type") + ":" + e.GetAttribute("name"))];
                    o.Narrative = e.GetAttribute("narrative");
                    o.Literal = e.GetAttribute("literal");
                }
                foreach (XmlElement e in doc.DocumentElement.SelectNodes("triple"))
                    AddTriple(Ref(e.GetAttribute("source")), e);
                _loadedFile = ModelFile;
            }
            return _objs;
        }

        static int Ref(string typeAndName)
        {
            int colon = typeAndName.IndexOf(':');
            int type = colon < 0 ? -1 : Array.IndexOf(Types, typeAndName.Substring(0, colon));
            if (type < 0) throw new FormatException("Not Type:Name with a known type: " + typeAndName);
            string name = typeAndName.Substring(colon + 1);
            int found = _objs.FindIndex(o => o != null && o.Type == type && o.Name == name);
            if (found > 0) return found;
            _objs.Add(new Obj { Type = type, Name = name });
            return _objs.Count - 1;
        }

        static void AddTriple(int source, XmlElement e)
        {
            string verb = e.GetAttribute("verb");
            if (!_verbs.Contains(verb)) _verbs.Add(verb);
            _objs.Add(new Obj { Type = TripleType, Name = "", Source = source, Verb = _verbs.IndexOf(verb), Target = Ref(e.GetAttribute("target")) });
            int triple = _objs.Count - 1;
            foreach (XmlElement c in e.SelectNodes("triple")) AddTriple(triple, c);
        }

        static Obj At(int objRef)
        {
            List<Obj> objs = Model();
            if (objRef <= 0 || objRef >= objs.Count) throw new ArgumentException("No object with reference " + objRef);
            return objs[objRef];
        }

        static object Refs(Predicate<Obj> match)
        {
            List<int> refs = new List<int>();
            List<Obj> objs = Model();
            for (int i = 1; i < objs.Count; i++) if (match(objs[i])) refs.Add(i);
            return refs.ToArray();
        }

        public void FindObj(string name, int type, ref int objRef)
        {
            objRef = Math.Max(0, Model().FindIndex(o => o != null && o.Type == type && o.Name == name));
        }

        public void FindVerbByName(string verb, int type, ref int verbRef, ref int verbType)
        {
            Model();
            verbRef = verbType = Math.Max(0, _verbs.IndexOf(verb));
        }

        public object EnumSafearrayTriplesBySource(int src, int verbType)
        {
            return Refs(o => o.Type == TripleType && o.Source == src && o.Verb == verbType);
        }

        public object EnumSafearrayTriplesByTarget(int tgt, int verbType)
        {
            return Refs(o => o.Type == TripleType && o.Target == tgt && o.Verb == verbType);
        }

        // Unscoped objects are those not named within another object (no "Scope." part).
        public object EnumSafearrayUnscopedObjects(int type)
        {
            return Refs(o => o.Type == type && o.Name.IndexOf('.') < 0);
        }

        public void GetTripleTarget(int triple, ref int target, ref int verb)
        {
            Obj t = At(triple);
            target = t.Target;
            verb = t.Verb;
        }

        public void GetTripleSource(int triple, ref int source, ref int verb)
        {
            Obj t = At(triple);
            source = t.Source;
            verb = t.Verb;
        }

        public void GetObjName(int obj, ref string name) { name = At(obj).Name; }
        public void GetNarrative(int obj, ref string text) { text = At(obj).Narrative; }
        public void GetLPText(int obj, ref string text) { text = At(obj).Literal; }
        public void GetLocalModelPath(ref string path) { Model(); path = _modelPath; }
        public void LogPlexMessage(string text) { Console.WriteLine("[model tool] " + text); }
    }
}
