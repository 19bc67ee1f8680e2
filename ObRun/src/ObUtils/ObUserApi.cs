/*
 * Static entry points for generated code to call server functions and to build DataSets for a
 * function's parameters. Each method that needs an application creates its own ObApplicationUser,
 * uses it, and calls clearReferences on it before returning or instantiating anything. Parameter
 * groups are found by type name through ObApplication.getClassForName, created with Activator, and
 * turned into DataSets by ObVariableGroupX.
 */
using System;
using ObRun.ObMain;
using System.Diagnostics;
using System.Data;
using ObRun.ObEnvironment;

namespace ObRun.ObUtils
{
	/// <summary>
	///	This class is the interface between procedures and the runtime library
	/// for functions that need to keep state
	/// </summary>
    public sealed class ObUserApi
    {
        public ObUserApi() { }

        public static readonly string STR_ObIn = "_ObIn";
        public static readonly string STR_Default = "Default";

        /// <summary>
        /// called by C# generated code (if IPC) to call an Open Business Server function
        /// </summary>
        static public string[] callFunction(string strFunction, 
                                            string strPath, 
                                            string[] strArray, 
                                            string strEnv, 
                                            bool hasPanel) {
            if (hasPanel)
                return callFunctionWithPanel(strFunction, strPath, strArray, strEnv);
            else
                return callFunctionNoPanel(strFunction, strPath, strArray, strEnv);
        }

        private static string[] callFunctionNoPanel(string strFunction, 
                                                    string strPath, 
                                                    string[] strArray, 
                                                    string strEnv) {
            // A new ObApplicationUser is built from strPath for each call and passed to
            // obCallFunction as the calling application.
            ObApplicationUser impl = new ObApplicationUser(strPath);
            // strArray carries the inputs in, and is replaced by obCallFunction's result, which is
            // returned.
            strArray = impl.M_ObCallMgr.obCallFunction(strArray,
                                                       strFunction, 
                                                       strEnv, 
                                                       impl);
            impl.clearReferences();
            impl = null;
            return strArray;
        }
        private static string[] callFunctionWithPanel(string strFunction, 
                                                    string strPath, 
                                                    string[] strArray, 
                                                    string strEnv) {
            return strArray;
        }
        public static bool execProcess(string exeName, string params_, bool showTrace) {
            try {
                System.Diagnostics.Process prMine = System.Diagnostics.Process.GetCurrentProcess();
                // The method returns true as soon as Start returns, without waiting for the
                // program or checking its exit code. Any exception yields false and is logged only
                // when showTrace is set.
                System.Diagnostics.Process prPgm = System.Diagnostics.Process.Start(exeName, params_);
            }
            catch (Exception e) { 
                if (showTrace) {
                    ObApplication.log(ObLog.ERROR, "Error executing " + exeName);
                    ObApplication.WriteStackTrace(e);
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// called by C# generated code (if DCOM)
        /// </summary>
        static public DataSet callFunction(DataSet parm, bool hasPanel) {
            // hasPanel is not consulted; every DataSet call takes the no-panel path.
            return callFunctionNoPanel(parm);
        }
        private static DataSet callFunctionNoPanel(DataSet parm) {
            ObApplicationUser impl = new ObApplicationUser();
            DataSet ds = impl.M_ObCallMgr.obCallFunction(parm);
            impl.clearReferences();
            impl = null;
            return ds;
        }

        public static DataSet getInputParmDataSet(string name) {
            ObApplicationUser impl = new ObApplicationUser();
            // The input-parameter class name always ends in _ObIn: "X" becomes "X_ObIn", while
            // "X_ObIn" is left as is.
            if (!name.EndsWith(STR_ObIn)) name += STR_ObIn;
            Object type = ObApplication.getClassForName(name, true, impl);
            // The temporary application is cleared right after the type lookup, before the
            // instance is created.
            impl.clearReferences();
            impl = null;
            if (type != null) {
                // The found type must derive from ObVariableGroupX, or the cast throws
                // InvalidCastException.
                ObVariableGroupX inputParms = (ObVariableGroupX)Activator.CreateInstance((Type)type);
                return inputParms.ToDataSetForFunctionCall(name);
            }
            else
                return null;
        }
        public static DataSet getInputParmDataSet(string name, string environment, string language, string location) {
            DataSet ds = getInputParmDataSet(name);
            // This overwrites environment, language and location in the first row of the first
            // table. name must resolve to a type, since a null DataSet from the overload would
            // make this line throw.
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Environment] = environment;
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Language] = language;
            ds.Tables[0].Rows[0][ObVariableGroupX.STR_Location] = location;
            return ds;
        }
        public static DataSet getInputParmDataSet(ObVariableGroupX inputGroup) {
            // The group's runtime type name, not a declared name, labels the DataSet.
            return inputGroup.ToDataSetForFunctionCall(inputGroup.GetType().FullName);
        }
        public static DataSet getObVariableGroupXAsDataSet(string name) {
            ObApplicationUser impl = new ObApplicationUser();
            // Unlike getInputParmDataSet, no _ObIn suffix is added, so name is used as given. Any
            // exception while creating or converting the instance returns null.
            Object type = ObApplication.getClassForName(name, true, impl);
            impl.clearReferences();
            impl = null;
            if (type != null) {
                try {
                    ObVariableGroupX inputParms = (ObVariableGroupX)Activator.CreateInstance((Type)type);
                    return inputParms.ToDataSet();
                }
                catch (Exception e) {
                    return null;
                }
            }
            else
                return null;
        }
        public static DataSet getObVariableGroupXAsDataSet(ObVariableGroupX ovg) {
            return ovg.ToDataSet();
        }
        public static DataSet getObFncParameterAsDataSet(ObVariableGroupX inputGroup, ObVariableGroupX outputGroup) {
            // The groups are wrapped in an ObFncParameter with a null first argument and the name
            // Default, and the output group's full type name labels the DataSet.
            ObFncParameter outputObFuncParameter = new ObFncParameter(null, inputGroup, outputGroup, STR_Default);
            return outputObFuncParameter.ToDataSetForOutputParm(outputGroup.GetType().FullName);
        }
    }
}
