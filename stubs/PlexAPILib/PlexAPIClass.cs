// Stand-in for the modelling tool's COM API (PlexAPILib.PlexAPIClass): an outside host program
// that cannot be had here. Only the members Plex.Common calls. (skeleton: filled in by issue 8)
using System;

namespace PlexAPILib
{
    public class PlexAPIClass
    {
        public void FindObj(string name, int type, ref int objRef) { throw new NotImplementedException(); }
        public void FindVerbByName(string verb, int type, ref int verbRef, ref int verbType) { throw new NotImplementedException(); }
        public object EnumSafearrayTriplesBySource(int src, int verbType) { throw new NotImplementedException(); }
        public object EnumSafearrayTriplesByTarget(int tgt, int verbType) { throw new NotImplementedException(); }
        public object EnumSafearrayUnscopedObjects(int type) { throw new NotImplementedException(); }
        public void GetTripleTarget(int triple, ref int target, ref int verb) { throw new NotImplementedException(); }
        public void GetTripleSource(int triple, ref int source, ref int verb) { throw new NotImplementedException(); }
        public void GetObjName(int obj, ref string name) { throw new NotImplementedException(); }
        public void GetNarrative(int obj, ref string text) { throw new NotImplementedException(); }
        public void GetLPText(int obj, ref string text) { throw new NotImplementedException(); }
        public void GetLocalModelPath(ref string path) { throw new NotImplementedException(); }
        public void LogPlexMessage(string text) { throw new NotImplementedException(); }
    }
}
