/*
 * Declares the serializable input and output variable groups of AA9F_ObFnc, which creates them
 * lazily through its InVariable and OutVariable properties. The input group holds one variable,
 * AA9F_InsertData, with the fields AAgA, AAbA and the blob AAcA that ObSbr_AA9F4 reads. The output
 * group adds no variables in any of its constructors.
 */
using System;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObRTTypes;

namespace TUTORIALWIN
{
	/// <summary>
    /// Inputs for AA9F_ObFnc
	/// </summary>
	/*===============================================*/
    [Serializable()]
	public sealed class AA9F_ObIn : ObVariableGroupX
	{
		/*===============================================*/
		protected AA9F_ObIn(SerializationInfo info, StreamingContext context) : base(info, context)
        {
		}
		/*===============================================*/
        public AA9F_ObIn(ObFunction fnc):base(ObVariableGroupX.VT_INPUT,fnc)
		{
            // All three public constructors add this same single variable. The deserialization
            // constructor adds none itself and passes the serialized data on to the base
            // constructor.
            addVariable("AA9F_InsertData", initvarAA9F_AA9F_InsertData());
		}//end-fnc-constructor
		/*===============================================*/
        public AA9F_ObIn(ObApplication obapp): base(obapp, ObVariableGroupX.VT_INPUT)
        {
            addVariable("AA9F_InsertData", initvarAA9F_AA9F_InsertData());
        }
		/*===============================================*/
        public AA9F_ObIn():base(ObVariableGroupX.VT_INPUT,null)
		{
            addVariable("AA9F_InsertData", initvarAA9F_AA9F_InsertData());
		}//end-normal-constructor
		/*===============================================*/
        public ObRun.ObMain.ObVariableX initvarAA9F_AA9F_InsertData()
        {
            var grp = new ObRun.ObMain.ObVariableX(this, "varAA9F_AA9F_InsertData");
            // AAgA is copied into AA4F_CheckKey before the call and also becomes the first INSERT
            // parameter. AAbA and the blob AAcA reach table AA6V only when Sqmx0rg is blank and
            // Sqmx0r6 reads "INF".
            grp.addField("AAgA",new ObCharFld(2,10,'c', "AAgA", false, false, false, "", M_ObApp));
            grp.addField("AAbA",new ObCharFld(2,25,'c', "AAbA", false, false, false, "", M_ObApp));
            grp.addField("AAcA",new ObBlobFld(2,1024,0,'h', "AAcA", "", M_ObApp));
            return grp;
        }
    }//-- end-Class AA9F_ObIn *-------------
    /*===============================================*/


	/// <summary>
    /// Outputs for AA9F_ObFnc
	/// </summary>
	/*===============================================*/
    [Serializable()]
	public sealed class AA9F_ObOut : ObVariableGroupX
	{
		/*===============================================*/
		protected AA9F_ObOut(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		/*===============================================*/
        public AA9F_ObOut(ObFunction fnc):base(ObVariableGroupX.VT_OUTPUT,fnc)
		{
		}//end-fnc-
		/*===============================================*/
        public AA9F_ObOut(ObApplication obapp):base(obapp,ObVariableGroupX.VT_OUTPUT)
		{
		}
		/*===============================================*/
        public AA9F_ObOut():base(ObVariableGroupX.VT_OUTPUT,null)
		{
		}//end-normal-constructor
		/*===============================================*/
    }//---------------- end-Class AA9F_ObOut *-------------
	/*===============================================*/
}//end-namespace
