/*
 * Defines the output variable group that carries one variable, AA5F_FetchedData, with the same
 * three fields (AAgA, AAbA, AAcA) as the AA6V row used by the blob update in AA7F_.cs. Each
 * non-serialization constructor adds that variable, so the group has the same layout whichever way
 * it is built.
 */
using System;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObDatabase;


namespace TUTORIALWIN
{
    #region "AA5F_ObOut"
    [Serializable]
    public sealed class AA5F_ObOut : ObVariableGroupX
    {

        /// <summary>
        /// Passes serialized state straight to the base class and adds no variable itself.
        /// </summary>
        protected AA5F_ObOut(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public AA5F_ObOut(ObFunction fnc) : base(ObVariableGroupX.VT_OUTPUT, fnc)
        {


            addVariable("AA5F_FetchedData", initvarAA5F_AA5F_FetchedData());
        }

        public AA5F_ObOut(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_OUTPUT)
        {

            addVariable("AA5F_FetchedData", initvarAA5F_AA5F_FetchedData());
        }

        public AA5F_ObOut() : base(ObVariableGroupX.VT_OUTPUT, null)
        {

            addVariable("AA5F_FetchedData", initvarAA5F_AA5F_FetchedData());
        }



        /// <summary>
        /// Builds a new variable on each call. The field names must match the names callers use to
        /// look fields up, and AAcA is a blob field rather than a char field.
        /// </summary>
        public ObVariableX initvarAA5F_AA5F_FetchedData()
        {


            ObVariableX obvarx = new ObVariableX(this, "varAA5F_AA5F_FetchedData");
            obvarx.addField("AAgA", new ObCharFld(Convert.ToSByte(3), 10, 'c', "AAgA", false, false, false, "", M_ObApp));
            obvarx.addField("AAbA", new ObCharFld(Convert.ToSByte(3), 25, 'c', "AAbA", false, false, false, "", M_ObApp));
            obvarx.addField("AAcA", new ObBlobFld(Convert.ToSByte(3), 1024, 0, 'h', "AAcA", "", M_ObApp));


            return obvarx;
        }

    }
    #endregion

}
