using System;
using PlexAPILib;
using System.Collections;
using System.Collections.Generic;


namespace Plex.Common.Meta
{
    /// <summary>
    /// This class provdies access to a subset of the methods in the Plex API. More features should be added as these become needed.
    /// </summary>
	public static class PlexAPI
    {
        /********
         * PRIVATE FIELDS
         ********/		
        private static PlexAPIClass _plex = new PlexAPIClass();		
        // provides functionality similar to a java HashTable.
		private static Dictionary<string, Queue> _arrayList = new Dictionary<string, Queue>();


        /********
         * PRIVATE METHODS
         ********/
        /// <summary>
        /// sets the CalroRiaRef for and existing plex object.
        /// </summary>
        /// <param name="calroRia"></param>
        private static void setCalroRiaRef(CalroRia calroRia)
        {
            // A reference of zero means not yet resolved; a non-zero reference is kept and never
            // looked up again.
            if (calroRia.CalroRiaRef == 0)
            {
                int calroRiaRef = 0;
                _plex.FindObj(calroRia.Name, (int)calroRia.ObjectType, ref calroRiaRef);
                calroRia.CalroRiaRef = calroRiaRef;
            }
        }

        /// <summary>
        /// returns the object ref for the object that is the target of the specified calroRia.verbName
        /// </summary>
        /// <param name="calroRia"></param>
        /// <param name="verbName"></param>
        /// <returns></returns>
        private static int getTargetObjectRef(CalroRia calroRia, string verbName)
        {

            int verbRef = 0;
            int verbType = 0;
            int triple = 0;
            int targetObjectRef = 0;
            int verbIconRef = 0;

            // assign plex object reference if not assigned to do.
            setCalroRiaRef(calroRia);

            // get the plex object reference for the verb Icon with the specified name 'verbName'
            _plex.FindVerbByName(verbName,(int)ObjectType.List,ref verbRef,ref verbType);

            // find all triples for the verb icon with the specified reference.
                Array tripleRefs = (Array)_plex.EnumSafearrayTriplesBySource(calroRia.CalroRiaRef,verbType);

                if(tripleRefs.Length > 0)
                {
                    triple = (int)tripleRefs.GetValue(0);
                    // get the target object for the triple ref determined above
                    _plex.GetTripleTarget(triple,ref targetObjectRef,ref verbIconRef);
                }

            return targetObjectRef;
        }

        /// <summary>
        /// Returns the next target object reference for the provided Plex object and verb. 
        /// </summary>
        /// <remarks>On the first invocation the target object reference of the first element in the list is returned.
        /// On subsequent calls the next element in the list is returned. Once the last element in the list has been returned,
        /// the list is reset and on the next invocation the first element of the list will be returned.</remarks>
        /// <param name="calroRia">Plex object to retrieve the list from.</param>
        /// <param name="verbName">Verb for which to retrieve the association objects.</param>
        /// <returns>Object reference of the next object in the list.</returns>
        private static int getNextTargetObjectRef(CalroRia calroRia, string verbName)
        {
            int triple=0;
            int verbIconRef=0;
            int targetObjectRef=0;
            System.Array tripleRefs;

            // The key uses the object name, not its reference, so two objects with the same name
            // and verb share one enumeration.
            string keyName = calroRia.Name+"_"+verbName;

            // if this is the first time requesting enumeration of these triples. Create a new list.
            if (_arrayList.ContainsKey(keyName) == false)
            {
                // retrieve all triples for the associated source and verb
                tripleRefs = enumerateTriples(calroRia,verbName);
                if(tripleRefs.Length > 0)
                {
                    _arrayList.Add(keyName, new Queue(tripleRefs));
                }
                else
                {
                    // Nothing is cached for an empty result, so every later call enumerates again.
                    return 0;
                }
            }

            if (_arrayList[keyName].Count > 0)
            {
                triple = (int)_arrayList[keyName].Dequeue();
                // get the target object for the triple ref determined above
                _plex.GetTripleTarget(triple,ref targetObjectRef,ref verbIconRef);
            }
            else
            {
                // This call returns zero; the enumeration restarts on the next call.
                _arrayList.Remove(keyName);
            }
            
            return targetObjectRef;
        }

        /// <summary>
        /// Returns the next continuation target object reference for the provided Plex object and verb. 
        /// </summary>
        /// <remarks>On the first invocation the target object of the continuation verb of the first element in the list is returned.
        /// On subsequent calls the continuation target object of the next element in the list is returned. Once the last element in the list 
        /// has been returned, the list is reset and on the next invocation the first element of the list will be returned.</remarks>
        /// <param name="calroRia">Plex object to retrieve the list from.</param>
        /// <param name="verbName">Verb for which to retrieve the association objects.</param>
        /// <param name="continuationVerbName">Continuation verb for which to retrieve the continuation target object.</param>
        /// <returns>Object reference of the next continuation target object in the list.</returns>
        private static int getNextContinuationTargetObjectRef(CalroRia calroRia, string verbName, string continuationVerbName)
        {
            int triple = 0;
            int verbIconRef = 0;
            int targetObjectRef = 0;
            System.Array tripleRefs;
            int sourceObjectRef = 0;
            int verbRef = 0;
            int verbType = 0;
            System.Array continuationTripleRefs;
            // The key includes both verbs, so this enumeration does not share a queue with
            // getNextTargetObjectRef.
            string keyName = calroRia.Name+"_"+verbName+"_"+continuationVerbName;

            // if this is the first time requesting enumeration of these triples. Create a new list.
            if (_arrayList.ContainsKey(keyName) == false)
            {
                // retrieve all triples for the associated source and verb
                tripleRefs = enumerateTriples(calroRia,verbName);
                if(tripleRefs.Length > 0)
                {
                    _arrayList.Add(keyName, new Queue(tripleRefs));
                }
                else
                {
                    return 0;
                }
            }

            if (_arrayList[keyName].Count > 0)
            {
                // The queued value is a triple reference, and it is used below as the source
                // object of the continuation lookup.
                sourceObjectRef = (int)_arrayList[keyName].Dequeue();
            }
            else
            {
                _arrayList.Remove(keyName);
                return 0;
            }

            // The queue is dropped as soon as it is drained, so the call after the last element
            // starts a fresh enumeration instead of returning zero once.
            if (_arrayList[keyName].Count == 0)
            {
                _arrayList.Remove(keyName);
            }

            // get the plex object reference for the verb Icon with the specified name 'verbName'
            _plex.FindVerbByName(continuationVerbName,(int)ObjectType.List,ref verbRef,ref verbType);

            // find all continuation triples for the classified object
            continuationTripleRefs = (Array)_plex.EnumSafearrayTriplesBySource(sourceObjectRef,verbType);

                // An element without a continuation triple returns zero, which callers cannot tell
                // apart from the end of the list.
                if(continuationTripleRefs.Length > 0)
                {
                    // get the continuation target object for the triple ref determined above
                    _plex.GetTripleTarget((int)continuationTripleRefs.GetValue(0),ref targetObjectRef,ref verbIconRef);
                }

            return targetObjectRef;
        }

        /// <summary>
        /// Maps the ObjectType type to the short Plex object type code.
        /// </summary>
        /// <param name="objectType">Object type enumeration to map to the Plex object code.</param>
        /// <returns>String containing the short Plex object code.</returns>
        private static string getShortObjectTypeName(ObjectType objectType) 
        {
            // Types not listed return null, and a verb name built from null starts with no prefix.
            string shortObjectType=null;

            switch (objectType) 
            {
                case ObjectType.Attribute:
                    shortObjectType = "Atr";
                    break;
                case ObjectType.CodeLibrary:
                    shortObjectType = "Cdl";
                    break;
                case ObjectType.Comment:
                    shortObjectType = "Cmt";
                    break;
                case ObjectType.Component:
                    shortObjectType = "Com";
                    break;
                case ObjectType.Diagram:
                    shortObjectType = "Dgm";
                    break;
                case ObjectType.Entity:
                    shortObjectType = "Ent";
                    break;
                case ObjectType.Field:
                    shortObjectType = "Fld";
                    break;
                case ObjectType.Function:
                    shortObjectType = "Fnc";
                    break;
                case ObjectType.HTML:
                    shortObjectType = "Htm";
                    break;
                case ObjectType.Interface:
                    shortObjectType = "Int";
                    break;
                case ObjectType.Label:
                    shortObjectType = "Lbl";
                    break;
                case ObjectType.List:
                    shortObjectType = "Lst";
                    break;
                case ObjectType.Message:
                    shortObjectType = "Msg";
                    break;
                case ObjectType.Name:
                    shortObjectType = "Nme";
                    break;
                case ObjectType.Number:
                    shortObjectType = "Nbr";
                    break;
                case ObjectType.Page:
                    shortObjectType = "Pge";
                    break;
                case ObjectType.Package:
                    shortObjectType = "Pkg";
                    break;
                case ObjectType.Panel:
                    shortObjectType = "Pnl";
                    break;
                case ObjectType.Qualifier:
                    shortObjectType = "Qlf";
                    break;
                case ObjectType.Report:
                    shortObjectType = "Rpt";
                    break;
                case ObjectType.Set:
                    shortObjectType = "Set";
                    break;
                case ObjectType.SourceCode:
                    shortObjectType = "Src";
                    break;
                case ObjectType.State:
                    shortObjectType = "Ste";
                    break;
                case ObjectType.SubjectArea:
                    shortObjectType = "Sbj";
                    break;
                case ObjectType.System:
                    shortObjectType = "Sys";
                    break;
                case ObjectType.Table:
                    shortObjectType = "Tbl";
                    break;
                case ObjectType.Topic:
                    shortObjectType = "Tpc";
                    break;
                case ObjectType.Triple:
                    shortObjectType = "Trp";
                    break;
                case ObjectType.Value:
                    shortObjectType = "Val";
                    break;
                case ObjectType.Variable:
                    shortObjectType = "Var";
                    break;
                case ObjectType.View:
                    shortObjectType = "Vw";
                    break;
                case ObjectType.WML:
                    shortObjectType = "Wml";
                    break;
                case ObjectType.XML:
                    shortObjectType = "Xml";
                    break;
                case ObjectType.ZEncrypted:
                    shortObjectType = "Enc";
                    break;
            }
            return shortObjectType;
        }

        /// <summary>
        /// Locate all of the triples associated with the specified ObjectType via the specified verb.
        /// </summary>
        /// <param name="calroRia">Plex object to start locating the triples from.</param>
        /// <param name="verbName">Verb that is part of the triple from which to retrieve the triple object.</param>
        /// <returns>Array containing triple object references of the triples that were located.</returns>
        private static System.Array enumerateTriples(CalroRia calroRia, string verbName) 
        {
            int objectRef = 0;
            int verbRef=0;
            int verbType=0;
            System.Array tripleRefs;

            Console.WriteLine("enumerateTriples ("+calroRia.Name+","+verbName+")");

            // get the plex object reference for the plex object with the specified name.
            _plex.FindObj(calroRia.Name, (int)calroRia.ObjectType, ref objectRef);

            // get the plex object reference for the verb Icon with the specified name 'verbName'
            _plex.FindVerbByName(verbName,(int)ObjectType.List,ref verbRef,ref verbType);

            // find all triples for the classified object
            tripleRefs = (Array)_plex.EnumSafearrayTriplesBySource(objectRef, verbType);

            return tripleRefs;
        }

        /// <summary>
        /// Locate all of the plex objects with an unspecified subject area, which are of the specified ObjectType.
        /// </summary>
        /// <param name="objectType">ObjectType to retrieve</param>
        /// <returns>Array containing object references of the triples that were located.</returns>
        private static System.Array enumerateUnscopedObjects(ObjectType objectType)
        {
            System.Array objectRefs = (Array)_plex.EnumSafearrayUnscopedObjects((int)objectType);
            return objectRefs;
        }


        /********
         * PUBLIC METHODS
         ********/
        /// <summary>
        /// Returns a string that contains the narrative associated with the plex object.
        /// </summary>
        /// <param name="calroRia">Plex object that has an narrative associated.</param>
        /// <returns>Narrative associated with the calroRia.</returns>
        public static string getObjectNarrative(CalroRia calroRia)
        {
            Console.WriteLine("getObjectNarrative ("+calroRia.Name+")");
            string narrative=null;

            // assign plex object reference if not assigned to do.
            setCalroRiaRef(calroRia);

            // get the name of the primary literal for the current plex object.
            _plex.GetNarrative(calroRia.CalroRiaRef,ref narrative);

            return narrative;
        }

        /// <summary>
        /// Returns a string that contains the literal of the plex object.
        /// </summary>
        /// <param name="calroRia">Plex object that has an literal associated.</param>
        /// <returns>Literal associated with the calroRia.</returns>
        public static string getObjectLiteral(CalroRia calroRia)
        {
            Console.WriteLine("getObjectLiteral ("+calroRia.Name+")");
            string literal=null;

            // assign plex object reference if not assigned to do.
            setCalroRiaRef(calroRia);

            // get the name of the primary literal for the current plex object.
            _plex.GetLPText(calroRia.CalroRiaRef,ref literal);

            return literal;
        }

        /// <summary>
        /// Gets the name of the target object for the specified verb.
        /// </summary>
        /// <param name="calroRia">Plex object to retrieve the name from.</param>
        /// <param name="verbName">Verb for which to retrieve the target name.</param>
        /// <returns>String containg the name of the target object.</returns>
        public static string getTargetName(CalroRia calroRia, string verbName)
        {
            Console.WriteLine("getTargetName ("+calroRia.Name+","+verbName+")");

            string name=null;
            int objectRef=0;

            objectRef = getTargetObjectRef(calroRia,verbName);
            if (objectRef != 0)
            {
                // get the name of the plex object.
                _plex.GetObjName(objectRef,ref name);
            }
            return name;
        }

        /// <summary>
        /// Gets the literal of the target object for the specified verb.
        /// </summary>
        /// <param name="calroRia">Plex object to retrieve the literal from.</param>
        /// <param name="verbName">Verb for which to retrieve the target literal.</param>
        /// <returns>String containing literal of the target object.</returns>
        public static string getTargetLiteral(CalroRia calroRia, string verbName)
        {
            Console.WriteLine("getTargetLiteral ("+calroRia.Name+","+verbName+")");

            string literal=null;
            int objectRef=0;

            objectRef = getTargetObjectRef(calroRia,verbName);
            if (objectRef != 0)
            {
                // get the literal of the plex object.
                _plex.GetLPText(objectRef,ref literal);
            }
            return literal;
        }

        /// <summary>
        /// Gets the narrative of the target object for the specified verb.
        /// </summary>
        /// <param name="calroRia">Plex object to retrieve the narrative from.</param>
        /// <param name="verbName">Verb for which to retrieve the target narrative.</param>
        /// <returns>String containing narrative of the target object.</returns>
        public static string getTargetNarrative(CalroRia calroRia, string verbName)
        {
            Console.WriteLine("getTargetNarrative ("+calroRia.Name+","+verbName+")");

            string narrative=null;
            int objectRef=0;

            objectRef = getTargetObjectRef(calroRia,verbName);
            if (objectRef != 0)
            {
                // get the narrative of the plex object.
                _plex.GetNarrative(objectRef,ref narrative);
            }
            return narrative;
        }

        /// <summary>
        /// Locates the next plex object name, that is the tail end of a triple with the specified verb and originating in the the provided
        /// plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the source object</param>
        /// <returns>Name of the next target object, removes the list if last object has been returned.</returns>
        public static string getNextTargetName(CalroRia calroRia, string verbName)
        {
            string name=null;
            int objectRef = getNextTargetObjectRef(calroRia,verbName);
            if(objectRef!=0)
            {
                // get the name of the plex object.
                _plex.GetObjName(objectRef,ref name);
            }
            return name;
        }

        /// <summary>
        /// Locates the next plex object narrative, that is the tail end of a triple with the specified verb and originating in the the provided
        /// plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the source object</param>
        /// <returns>Narrative of the next target object. Removes list, when last object has been returned.</returns>
        public static string getNextTargetNarrative(CalroRia calroRia, string verbName)
        {
            Console.WriteLine("getNextTargetNarrative ("+calroRia.Name+","+verbName+")");

            string narrative=null;
            int objectRef = getNextTargetObjectRef(calroRia,verbName);
            if(objectRef!=0)
            {
                // get the narrative of the plex object.
                _plex.GetNarrative(objectRef,ref narrative);
            }
            return narrative;
        }

        /// <summary>
        /// Locates the next plex object literal, that is the tail end of a triple with the specified verb and originating in the the provided
        /// plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the source object</param>
        /// <returns>Literal of the next target object. Removes the list, when last object has been returned.</returns>
        public static string getNextTargetLiteral(CalroRia calroRia, string verbName)
        {
            Console.WriteLine("getTargetLiteral ("+calroRia.Name+","+verbName+")");

            string literal=null;
            int objectRef=0;

            objectRef = getNextTargetObjectRef(calroRia,verbName);
            if (objectRef != 0)
            {
                // get the literal of the plex object.
                _plex.GetLPText(objectRef,ref literal);
            }
            return literal;
        }

        /// <summary>
        /// Locates the continuation target object of the next plex object name, that is the tail end of a triple with the specified verb 
        /// and originating in the the provided continuation plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the provided plex object.</param>
        /// <param name="continuationVerbName">The name of verb from the next object in the list.</param>
        /// <returns>Name of the continuation target object, removes the list if last object has been returned.</returns>
        public static string getNextContinuationTargetName(CalroRia calroRia, string verbName, string continuationVerbName)
        {
            Console.WriteLine("getNextContinuationTargetName ("+calroRia.Name+","+verbName+","+continuationVerbName+")");

            string name=null;
            int objectRef = getNextContinuationTargetObjectRef(calroRia,verbName,continuationVerbName);
            if(objectRef!=0)
            {
                // get the name of the plex object.
                _plex.GetObjName(objectRef,ref name);
            }
            return name;
        }

        /// <summary>
        /// Locates the continuation target object of the next plex object narrative, that is the tail end of a triple with the specified verb 
        /// and originating in the the provided continuation plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the provided plex object.</param>
        /// <param name="continuationVerbName">The name of verb from the next object in the list.</param>
        /// <returns>Narrative of the continuation target object. Removes the list, when last object has been returned.</returns>
        public static string getNextContinuationTargetNarrative(CalroRia calroRia, string verbName, string continuationVerbName)
        {
            Console.WriteLine("getNextContinuationTargetNarrative ("+calroRia.Name+","+verbName+","+continuationVerbName+")");

            string narrative=null;
            int objectRef = getNextContinuationTargetObjectRef(calroRia,verbName,continuationVerbName);
            if(objectRef!=0)
            {
                // get the narrative of the plex object.
                _plex.GetNarrative(objectRef,ref narrative);
            }
            return narrative;
        }

        /// <summary>
        /// Locates the continuation target object of the next plex object literal, that is the tail end of a triple with the specified verb 
        /// and originating in the the provided continuation plex object. 
        /// </summary>
        /// <param name="calroRia">The Plex object from which the header is taken.</param>
        /// <param name="verbName">The name of the verb from the provided plex object.</param>
        /// <param name="continuationVerbName">The name of verb from the next object in the list.</param>
        /// <returns>Literal of the continuation target object. Removes the list, when last object has been returned.</returns>
        public static string getNextContinuationTargetLiteral(CalroRia calroRia, string verbName, string continuationVerbName)
        {
            Console.WriteLine("getNextContinuationTargetLiteral ("+calroRia.Name+","+verbName+","+continuationVerbName+")");

            string literal=null;
            int objectRef = getNextContinuationTargetObjectRef(calroRia,verbName,continuationVerbName);
            if(objectRef!=0)
            {
                // get the literal of the plex object.
                _plex.GetLPText(objectRef,ref literal);
            }
            return literal;
        }

        /// <summary>
        /// Calling this method will return the next object type name that is not scoped to the specified subject area and is an
        /// object type not equal to 0.
        /// </summary>
        /// <param name="objectType">ObjectType to return the next unscoped object for.</param>
        /// <returns>Name of the next unscoped object, removes the list if last object has been returned.</returns>
        public static string getNextUnscopedObjectName(ObjectType objectType)
        {
            int objectRef=0;
            System.Array objectRefs;
            string name=null;

            if (_arrayList.ContainsKey(objectType.ToString()) == false)
            {
                objectRefs = enumerateUnscopedObjects(objectType);
                if(objectRefs.Length > 0)
                {
                    _arrayList.Add(objectType.ToString() , new Queue(objectRefs));
                }
                else
                {
                    return null;
                }
            }

            if (_arrayList[objectType.ToString()].Count > 0)
            {
                objectRef = (int)_arrayList[objectType.ToString()].Dequeue();
                _plex.GetObjName(objectRef,ref name);
            }
            else
            {
                _arrayList.Remove(objectType.ToString());
            }

            return name;
        }

        /// <summary>
        /// Gets the Plex language of the provided plex object.
        /// </summary>
        /// <param name="calroRia">Plex object that has a Plex language target.</param>
        /// <returns>Returns an enumeration of Plex languages.</returns>
        public static LanguageSys getPlexLanguage(CalroRia calroRia)
        {
            string languageVerb = null;
            string languageName= null;

            Console.WriteLine("getPlexLanguage ("+calroRia.Name+")");

            // assign plex object reference if not assigned to do.
            setCalroRiaRef(calroRia);

            // retrieve the language verb
            languageVerb = getShortObjectTypeName(calroRia.ObjectType)+"LanguageSys";
            // The first language target; read without the shared queue, so each load of the
            // same object reads the same language.
            languageName = getTargetName(calroRia, languageVerb);
            if (languageName == null)
            {
                return LanguageSys.Unknown;
            }

            // Matches are exact and case-sensitive; an unlisted name gives Unknown.
            if (languageName.CompareTo("RPG400")==0)
            {
                return LanguageSys.RPG400;
            }

            if (languageName.CompareTo("RPGIV")==0)
            {
                return LanguageSys.RPGIV;
            }

            if (languageName.CompareTo("SQLRPG400")==0)
            {
                return LanguageSys.SQLRPG400;
            }

            if (languageName.CompareTo("SQLRPGIV")==0)
            {
                return LanguageSys.SQLRPGIV;
            }

            if (languageName.CompareTo("WinC")==0)
            {
                return LanguageSys.WinC;
            }

            if (languageName.CompareTo("HPUXC")==0)
            {
                return LanguageSys.HPUXC;
            }

            if (languageName.CompareTo("ODBC")==0)
            {
                return LanguageSys.ODBC;
            }

            if (languageName.CompareTo("Oracle")==0)
            {
                return LanguageSys.Oracle;
            }

            if (languageName.CompareTo("WinNTC")==0)
            {
                return LanguageSys.WinNTC;
            }

            if (languageName.CompareTo("ODBCWinNT")==0)
            {
                return LanguageSys.ODBCWinNT;
            }

            if (languageName.CompareTo("OracleWinNT")==0)
            {
                return LanguageSys.OracleWinNT;
            }

            if (languageName.CompareTo("Java")==0)
            {
                return LanguageSys.Java;
            }

            if (languageName.CompareTo("JDBC")==0)
            {
                return LanguageSys.JDBC;
            }

            if (languageName.CompareTo("C#")==0)
            {
                return LanguageSys.CSharp;
            }

            if (languageName.CompareTo("SMS")==0)
            {
                return LanguageSys.SMS;
            }
            
            if (languageName.CompareTo("COOL:Plex")==0)
            {
                return LanguageSys.COOLPlex;
            }
            
            if (languageName.CompareTo("AllFusionPlex")==0)
            {
                return LanguageSys.AllFusionPlex;
            }
            if (languageName.CompareTo("DDS")==0)
            {
                return LanguageSys.DDS;
            }
            
            if (languageName.CompareTo("JDBC")==0)
            {
                return LanguageSys.JDBC;
            }

            if (languageName.CompareTo("JDBCOracle")==0)
            {
                return LanguageSys.JDBCOracle;
            }

            return LanguageSys.Unknown;
        }

        /// <summary>
        /// Returns a string containing the classified source with the specified name and object type.
        /// </summary>
        /// <param name="objectType">Plex object type.</param>
        /// <param name="fileName">Name of the source object to retrieve.</param>
        /// <returns>Returns a string containing the name of the source object of the requested FileNme.</returns>
        public static string getSourceNameByFileName(ObjectType objectType, string fileName)
        {
            int objectRef = 0;
            string verbName=null;
            int fileNameVerbIconRef=0;
            int fileNameVerbIconType = 0;
            int fileNameTripleRef=0;
            int tripleSourceRef=0;
            int tripleVerbRef=0;
            string sourceName=null;

            System.Console.WriteLine("getSourceNameByFileName ("+objectType.GetTypeCode()+","+fileName+")");
            
            // get the plex object reference for the plex object with the specified name.
            _plex.FindObj(fileName, (int)ObjectType.Name, ref objectRef);

            // get name of classified object verb
            verbName = getShortObjectTypeName(objectType)+"FileNme";

            // get the plex object reference for the verb Icon with the specified name 'verbName'
            _plex.FindVerbByName(verbName,(int)ObjectType.List,ref fileNameVerbIconRef,ref fileNameVerbIconType);

            // find all triples where the name is the target
            Array tripleRefs = (Array)_plex.EnumSafearrayTriplesByTarget(objectRef, fileNameVerbIconType);
            if(tripleRefs.Length > 0)
            {
                fileNameTripleRef = (int)tripleRefs.GetValue(0);
            }

            // get the classified object
            _plex.GetTripleSource(fileNameTripleRef,ref tripleSourceRef,ref tripleVerbRef);
            _plex.GetObjName(tripleSourceRef,ref sourceName);

            return sourceName;
        }

        /// <summary>
        /// Calling this method will return the Api version deteremined by implicitly calling part of the Api exposed only in v3.0
        /// </summary>
        public static PlexApiVersion plexApiVersion
        {
            get
            {
                // The result is version 3.0 unless the probe call throws an access violation,
                // which is taken to mean version 2.0.
                PlexApiVersion currentApiVersion = PlexApiVersion.Version_3_0;

                try
                {
                    // Called only as a probe of the API version; the result is discarded.
                    _plex.EnumSafearrayUnscopedObjects((int)ObjectType.XML);
                }
                catch (AccessViolationException)
                {
                    currentApiVersion = PlexApiVersion.Version_2_0;
                }

                return currentApiVersion;
            }
        }

        /// <summary>
        /// Intended to flush queued enumerators; currently has no effect.
        /// </summary>
        public static void flushEnumerators()
        {
        }

        /// <summary>
        /// Logs a message in Plex.
        /// </summary>
        /// <param name="messageText">Text of the message to log.</param>
        public static void logPlexMessage(string messageText)
        {
            _plex.LogPlexMessage(messageText);
        }
    }
}
