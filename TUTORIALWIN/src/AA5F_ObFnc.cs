/*
 * Fetches one row of table AA2V by key and, when the fetch status matches the blank value, copies
 * the row into the output variable AA5F_FetchedData. ObRun runs three steps in order. ObSbr_AA5F1
 * blanks Sqmx0r8 in AA5F_Environment. ObSbr_AA5F4 runs the keyed fetch into AA5F_View, stores the
 * I/O status in Sqmx0r4 and Sqmx0r8, and copies AAgA, AAbA and AAcA out if the status check
 * passes. ObSbr_AA5F2 marks the function as returned. The status properties map onto Environment
 * fields, so callers read the fetch status through ReturningStatus.
 */
namespace TUTORIALWIN
{
    using System.Collections;
    using ObRun;
    using ObRun.ObDatabase;
    using ObRun.ObMain;
    using ObRun.ObRTTypes;
    using Plex;

    /// <summary>
    /// Offline blob function AA5F_SingleFetch.
    /// </summary>
    public sealed class AA5F_ObFnc : ObFunction
    {
        /// <summary>
        /// One-space value of length 7 that serves both as the reset value for Sqmx0r8 and as the
        /// value Sqmx0r4 is compared with to decide whether the fetched row is copied out.
        /// </summary>
        ObCharFld    m_obvalfld_0 = new ObCharFld(" ", 7);

        /// <summary>
        /// Name strings for lookups by name; each must equal a name given to addVariable or
        /// addField in AA5F_ObDat, AA5F_ObIn or the output group.
        /// </summary>
        public string   m_strFldSqmx0r8 = "Sqmx0r8";
        public string   m_strVarAA5F_Environment = "AA5F_Environment";
        public string   m_strVarAAgA = "AAgA";
        /// <summary>
        /// AAcA is the one column read with getAsObBlobFldField, because the view defines it as a
        /// blob field.
        /// </summary>
        public string   m_strVarAAcA = "AAcA";
        public string   m_strVarAA5F_View = "AA5F_View";
        public string   m_strVarAAbA = "AAbA";
        public string   m_strVarAA5F_FetchKey = "AA5F_FetchKey";
        /// <summary>
        /// Name of the output variable that receives the fetched row in ObSbr_AA5F4.
        /// </summary>
        public string   m_strVarAA5F_FetchedData = "AA5F_FetchedData";
        public string   m_strVarSqmx0r4 = "Sqmx0r4";
        public string   m_strFldSqmx0rg = "Sqmx0rg";
        public string   m_strFldSqmx0r6 = "Sqmx0r6";
        public string   m_strVarSqmx0r8 = "Sqmx0r8";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="obcallmgr">object call manager</param>
        public AA5F_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr)
        {
            // Builds the local variable group at construction and passes it to the base through
            // LocalVariable.
            AA5F_ObDat  locVa = new AA5F_ObDat(this);
            LocalVariable = locVa;
            FunctionName = "Blob.Fetch.SingleFetch";
            setDBConnectionName("", false);
            setVioKeys();
        }

        /// <summary>
        /// In variable accessor.
        /// </summary>
        public override ObVariableGroupX InVariable
        {
            // Builds the input group on first access and reuses it afterwards, so a caller's value
            // for AA5F_FetchKey.AAgA persists into ObRun.
            get 
            {
                if (m_in == null)
                {
                    m_in = new AA5F_ObIn(this);
                }
                return m_in;
            }
        }

        /// <summary>
        /// Out variable accessor.
        /// </summary>
        public override ObVariableGroupX OutVariable
        {
            // Output group, created once; ObSbr_AA5F4 writes the fetched row into it only when the
            // fetch status matches the blank value.
            get 
            {
                if (m_out == null)
                {
                    m_out = new AA5F_ObOut(this);
                }
                return m_out;
            }
        }

        /// <summary>
        /// Dat variable accessor.
        /// </summary>
        public override ObVariableGroupX DatVariable
        {
            // Every step casts this result to AA5F_ObDat, so a replacement group must keep that
            // type.
            get 
            {
                if (m_locVariable == null)
                {
                    m_locVariable = new AA5F_ObDat(this);
                }
                return m_locVariable;
            }
        }

        /// <summary>
        /// Registers AAgA as the single key column, the same column the fetch filters and orders
        /// by.
        /// </summary>
        public void setVioKeys() 
        {
            global::System.Collections.ArrayList keyseq = new global::System.Collections.ArrayList();
            
            keyseq.Add("AAgA");
            KeySequencex = keyseq;
        }

        /// <summary>
        /// Returned status.
        /// </summary>
        public override ObCharFld ReturnedStatus 
        {
            // Stores an incoming status in Sqmx0r6 of the Environment variable.
            set 
            {
                ((AA5F_ObDat)DatVariable).getVariable(m_strVarAA5F_Environment).getField(m_strFldSqmx0r6).assign(value);
            }
        }

        /// <summary>
        /// Returning status.
        /// </summary>
        public override ObCharFld ReturningStatus 
        {
            // Reads Sqmx0r8, which holds the fetch status after ObSbr_AA5F4 runs.
            get 
            {
                return (ObCharFld)((AA5F_ObDat)DatVariable).getVariable(m_strVarAA5F_Environment).getField(m_strFldSqmx0r8);
            }
            set 
            {
                ((AA5F_ObDat)DatVariable).getVariable(m_strVarAA5F_Environment).getField(m_strFldSqmx0r8).assign(value);
            }
        }

        /// <summary>
        /// Call status.
        /// </summary>
        public override ObCharFld CallStatus 
        {
            // Stores the call status in Sqmx0rg.
            set 
            {
                ((AA5F_ObDat)DatVariable).getVariable(m_strVarAA5F_Environment).getField(m_strFldSqmx0rg).assign(value);
            }
        }

        /// <summary>
        /// Main logic.
        /// </summary>
        public override void ObRun()
        {
            // Each step is followed by a hasReturned check, so a return flagged during a step
            // stops the later steps.
            AA5F_ObDat  locVa = (AA5F_ObDat)DatVariable;
            /*Ref AA5F_SingleFetch-1.4.*/
            ObSbr_AA5F1();
            if (hasReturned())
            {
                /*Cond AA5F_SingleFetch-1.5.*/
                return;
            }
            /*Ref AA5F_SingleFetch-1.6.*/
            ObSbr_AA5F4();
            if (hasReturned())
            {
                /*Cond AA5F_SingleFetch-1.7.*/
                return;
            }
            /*Ref AA5F_SingleFetch-1.16.*/
            ObSbr_AA5F2();
            // ObSbr_AA5F2 always calls setReturn, so this branch is taken whenever that step runs.
            if (hasReturned())
            {
                /*Cond AA5F_SingleFetch-1.18.*/
                /*Ref AA5F_SingleFetch-1.20.*/
                return;
            }
        }

        /// <summary>
        /// AA5F_SingleFetch-1.4.var "SQLMXIO Fetch Status" (1h) = c(", 7)
        /// </summary>
        private void ObSbr_AA5F1()
        {
            // Blanks the returning status first, so a run that stops before the fetch does not
            // report a status from a previous call.
            AA5F_ObDat  locVa = (AA5F_ObDat)DatVariable;
            ((ObField)locVa.getVariable(m_strVarAA5F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(m_obvalfld_0);
        }

        /// <summary>
        /// AA5F_SingleFetch-1.16.var "SQLMXIO Call Status" (1g) = c"&lt;'SUCCESS_STATUS'&gt;"
        /// AA5F_SingleFetch-1.20.RET
        /// </summary>
        private void ObSbr_AA5F2()
        {
            AA5F_ObDat  locVa = (AA5F_ObDat)DatVariable;
            // Sets the returned flag that ObRun tests with hasReturned.
            setReturn();
        }

        /// <summary>
        /// AA5F_SingleFetch-1.18.var "SQLMXIO Return Status" (1i) = c(", 7)
        /// </summary>
        private void ObSbr_AA5F3()
        {
            AA5F_ObDat  locVa = (AA5F_ObDat)DatVariable;
        }

        /// <summary>
        /// AA5F_SingleFetch-1.6.if ( string ( IMP_AA5F_FetchKey.RelKey.AAgA ) = c"" )
        /// AA5F_SingleFetch-1.7.THEN
        /// AA5F_SingleFetch-1.8.call DB:IO.Fetch( Key = IMP_AA5F_FetchKey.RelKey -&gt;AA5F_View -&gt;AA5F_Environment &gt;OMIT(OUT.AAgA, OUT.AAbA, OUT.AAcA) )
        /// AA5F_SingleFetch-1.10.CLEAR OUT
        /// AA5F_SingleFetch-1.11.LET OUT.AAgA = IMP_AA5F_FetchKey.RelKey.AAgA
        /// AA5F_SingleFetch-1.12.LET VMOVE OFFSET AA5F_View.AAbA TO OFFSET OUT.AAbA LENGTH ( AA5F_View.AAbA )
        /// AA5F_SingleFetch-1.13.LET VMOVE OFFSET AA5F_View.AAcA TO OFFSET OUT.AAcA LENGTH ( AA5F_View.AAcA )
        /// AA5F_SingleFetch-1.15.var "SQLMXIO Call Status" (1g) = c"&lt;'SUCCESS_STATUS'&gt;"
        /// AA5F_SingleFetch-1.19.ELSE
        /// AA5F_SingleFetch-1.17.var "SQLMXIO Return Status" (1i) = c(SQLMXIO_Fetch_Status in x a).
        /// </summary>
        private void ObSbr_AA5F4()
        {
            // Unlike the check-only function, this step calls fetchx and then copies the view into
            // the output when the status comparison passes.
            AA5F_ObDat  locVa = (AA5F_ObDat)DatVariable;
            ArrayList  oblaryObRTxpssn0  = new ArrayList();
            // The key field object is bound to the one ? placeholder in the SQL.
            oblaryObRTxpssn0.Add(InVariable.getVariable(m_strVarAA5F_FetchKey).getAsObCharFldField(m_strVarAAgA));
            ArrayList  oblstrha1  = new ArrayList(1);
            // Columns are selected in the view's field order, AAgA, AAbA, AAcA, which is also the
            // order of the copies below.
            oblstrha1.Add("SELECT AAgA, AAbA, AAcA FROM AA2V WHERE ( AAgA = ? ) ORDER BY AAgA ");
            // Fetches into AA5F_View; the fields copied out below are read from that variable.
            DBMgr.fetchx(oblstrha1, oblaryObRTxpssn0, locVa.getVariable(m_strVarAA5F_View), 
                1, this, ObDatabaseMgr.MinusOne);
            // Records the I/O status of this fetch in Sqmx0r4, then copies it to Sqmx0r8 for
            // ReturningStatus.
            DBMgr.setViewIOStatusx(locVa.getVariable(m_strVarAA5F_Environment).getAsObCharFldField(m_strVarSqmx0r4), 
                this);
            ((ObField)locVa.getVariable(m_strVarAA5F_Environment).getAsObCharFldField(m_strVarSqmx0r8
                )).assign(locVa.getVariable(m_strVarAA5F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
            // Copies only when Sqmx0r4 is not unequal to the blank value: a status equal to it
            // copies all three fields, and any other 7-character status leaves the output group as
            // it was.
            if (!((ObField)locVa.getVariable(m_strVarAA5F_Environment).getAsObCharFldField(m_strVarSqmx0r4
                )).isNotEqual(m_obvalfld_0))
            {
                ((ObField)OutVariable.getVariable(m_strVarAA5F_FetchedData).getAsObCharFldField(
                    m_strVarAAgA)).assign(locVa.getVariable(m_strVarAA5F_View).getAsObCharFldField(
                    m_strVarAAgA));
                ((ObField)OutVariable.getVariable(m_strVarAA5F_FetchedData).getAsObCharFldField(
                    m_strVarAAbA)).assign(locVa.getVariable(m_strVarAA5F_View).getAsObCharFldField(
                    m_strVarAAbA));
                ((ObField)OutVariable.getVariable(m_strVarAA5F_FetchedData).getAsObBlobFldField(
                    m_strVarAAcA)).assign(locVa.getVariable(m_strVarAA5F_View).getAsObBlobFldField(
                    m_strVarAAcA));
            }
        }

        #region Inner classes

        /// <summary>
        /// Local data holding the Environment status fields and the View row buffer; all three
        /// constructors add the same two variables.
        /// </summary>
        internal sealed class AA5F_ObDat : ObVariableGroupX
        {
            /// <summary>
            /// Constructor for non-Blobs.
            /// </summary>
            /// <param name="fnc">the function in which this object is created</param>
            public AA5F_ObDat(ObFunction fnc) : base(VT_LOCAL, fnc)
            {
                // These names must match m_strVarAA5F_Environment and m_strVarAA5F_View.
                addVariable("AA5F_Environment", initvarAA5F_AA5F_Environment());
                addVariable("AA5F_View", initvarAA5F_AA5F_View());
            }

            /// <summary>
            /// Constructor for Blobs.
            /// </summary>
            /// <param name="obapp">the object application</param>
            public AA5F_ObDat(ObApplication obapp) : base(obapp, VT_LOCAL)
            {
                addVariable("AA5F_Environment", initvarAA5F_AA5F_Environment());
                addVariable("AA5F_View", initvarAA5F_AA5F_View());
            }
            
            /// <summary>
            /// Constructor.
            /// </summary>
            public AA5F_ObDat() : base(VT_LOCAL, null)
            {
                addVariable("AA5F_Environment", initvarAA5F_AA5F_Environment());
                addVariable("AA5F_View", initvarAA5F_AA5F_View());
            }
            
            /// <summary>
            /// Variable initializer
            /// </summary>
            public ObVariableX initvarAA5F_AA5F_Environment()
            {
                // Builds the Environment character fields; the four status fields used by this
                // class are each 7 characters long, matching m_obvalfld_0.
                ObVariableX  varLo = new ObVariableX(this, "varAA5F_AA5F_Environment");

                varLo.addField("Sqmx1ac", new ObCharFld((sbyte)4, 1, 'c', "Sqmx1ac", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1bm", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1bm", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1bo", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1bo", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1c9", new ObCharFld((sbyte)4, 512, 'c', "Sqmx1c9", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1e9", new ObCharFld((sbyte)4, 7, 'c', "Sqmx1e9", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1ed", new ObCharFld((sbyte)4, 256, 'c', "Sqmx1ed", false, true, false, "", M_ObApp));
                varLo.addField("Sqmx1eq", new ObCharFld((sbyte)4, 1, 'c', "Sqmx1eq", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1eu", new ObCharFld((sbyte)4, 128, 'c', "Sqmx1eu", false, true, false, "", M_ObApp));
                varLo.addField("Sqmx1g5", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1g5", false, false, false, "", M_ObApp));
                // Target of setViewIOStatusx, and the field compared in ObSbr_AA5F4 to decide
                // whether to copy.
                varLo.addField("Sqmx0r4", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0r4", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0r6", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0r6", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0r8", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0r8", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0ra", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0ra", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0rc", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0rc", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0re", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0re", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0rg", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0rg", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0s3", new ObCharFld((sbyte)4, 1, 'c', "Sqmx0s3", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0xh", new ObCharFld((sbyte)4, 32, 'c', "Sqmx0xh", false, false, false, "", M_ObApp));
                
                return varLo;
            }
            
            /// <summary>
            /// Variable initializer
            /// </summary>
            public ObVariableX initvarAA5F_AA5F_View()
            {
                // Row buffer filled by fetchx; AAgA has the same length, 10, as the input key
                // field.
                ObVariableX  varLo = new ObVariableX(this, "varAA5F_AA5F_View");

                varLo.addField("AAgA", new ObCharFld((sbyte)5, 10, 'c', "AAgA", false, false, false, "", M_ObApp));
                varLo.addField("AAbA", new ObCharFld((sbyte)6, 25, 'c', "AAbA", false, false, false, "", M_ObApp));
                // The blob column is copied to output with getAsObBlobFldField, since it is
                // defined here as an ObBlobFld.
                varLo.addField("AAcA", new ObBlobFld((sbyte)6, 1024, 0, 'h', "AAcA", "", M_ObApp));
                
                return varLo;
            }
        }

        #endregion
    }
}
