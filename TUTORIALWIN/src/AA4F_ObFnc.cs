/*
 * Looks up one row of table AA2V by key and reports the outcome only as a status; nothing is
 * written to the output group. ObRun runs three steps in a fixed order. ObSbr_AA4F1 blanks Sqmx0r8
 * in the AA4F_Environment variable. ObSbr_AA4F4 positions on the row whose AAgA equals the input
 * AA4F_CheckKey.AAgA and stores the I/O status in Sqmx0r4 and then in Sqmx0r8. ObSbr_AA4F2 marks
 * the function as returned. The status properties use fields of that same Environment variable, so
 * ReturningStatus gives callers the status the lookup left in Sqmx0r8.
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
    /// Offline blob function AA4F_CheckRow.
    /// </summary>
    public sealed class AA4F_ObFnc : ObFunction
    {
        /// <summary>
        /// One-space value declared with length 7, the same width as the 7-character status fields;
        /// ObSbr_AA4F1 assigns it to Sqmx0r8 at the start of each run.
        /// </summary>
        ObCharFld    m_obvalfld_0 = new ObCharFld(" ", 7);

        /// <summary>
        /// Name strings used to look up variables and fields by name; each must equal a name passed
        /// to addVariable or addField in AA4F_ObDat or AA4F_ObIn, or the lookup will not find it.
        /// </summary>
        public string   m_strFldSqmx0r8 = "Sqmx0r8";
        public string   m_strVarAA4F_Environment = "AA4F_Environment";
        public string   m_strVarAAgA = "AAgA";
        public string   m_strVarAA4F_View = "AA4F_View";
        public string   m_strVarAA4F_CheckKey = "AA4F_CheckKey";
        public string   m_strVarSqmx0r4 = "Sqmx0r4";
        public string   m_strFldSqmx0rg = "Sqmx0rg";
        public string   m_strFldSqmx0r6 = "Sqmx0r6";
        /// <summary>
        /// Holds the same name as m_strFldSqmx0r8: the properties pass that one to getField, while
        /// the steps pass this one to getAsObCharFldField.
        /// </summary>
        public string   m_strVarSqmx0r8 = "Sqmx0r8";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="obcallmgr">object call manager</param>
        public AA4F_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr)
        {
            // Builds the local variable group at construction and passes it to the base through
            // LocalVariable before any step runs.
            AA4F_ObDat  locVa = new AA4F_ObDat(this);
            LocalVariable = locVa;
            FunctionName = "Blob.Fetch.CheckRow";
            setDBConnectionName("", false);
            // Key registration has to be in place by the end of construction, before ObRun uses
            // the database manager.
            setVioKeys();
        }

        /// <summary>
        /// In variable accessor.
        /// </summary>
        public override ObVariableGroupX InVariable
        {
            get 
            {
                // Builds the input group on first access and returns the same instance afterwards,
                // so key values a caller assigns before ObRun are still there when ObSbr_AA4F4
                // reads them.
                if (m_in == null)
                {
                    m_in = new AA4F_ObIn(this);
                }
                return m_in;
            }
        }

        /// <summary>
        /// Out variable accessor.
        /// </summary>
        public override ObVariableGroupX OutVariable
        {
            // Output group, created lazily like the input group; the shown steps never write to
            // it.
            get 
            {
                if (m_out == null)
                {
                    m_out = new AA4F_ObOut(this);
                }
                return m_out;
            }
        }

        /// <summary>
        /// Dat variable accessor.
        /// </summary>
        public override ObVariableGroupX DatVariable
        {
            // Recreates the local group only if m_locVariable is still null; every step casts this
            // result to AA4F_ObDat, so it must keep that type.
            get 
            {
                if (m_locVariable == null)
                {
                    m_locVariable = new AA4F_ObDat(this);
                }
                return m_locVariable;
            }
        }

        /// <summary>
        /// Registers a single key column, AAgA, which is the same column the lookup in ObSbr_AA4F4
        /// filters and orders by.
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
            // Stores an incoming status in Sqmx0r6, a different Environment field from the one the
            // lookup writes.
            set 
            {
                ((AA4F_ObDat)DatVariable).getVariable(m_strVarAA4F_Environment).getField(m_strFldSqmx0r6).assign(value);
            }
        }

        /// <summary>
        /// Returning status.
        /// </summary>
        public override ObCharFld ReturningStatus 
        {
            // Reads Sqmx0r8, which ObSbr_AA4F1 blanks and ObSbr_AA4F4 then overwrites with the I/O
            // status, so this getter reports the lookup's outcome.
            get 
            {
                return (ObCharFld)((AA4F_ObDat)DatVariable).getVariable(m_strVarAA4F_Environment).getField(m_strFldSqmx0r8);
            }
            set 
            {
                ((AA4F_ObDat)DatVariable).getVariable(m_strVarAA4F_Environment).getField(m_strFldSqmx0r8).assign(value);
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
                ((AA4F_ObDat)DatVariable).getVariable(m_strVarAA4F_Environment).getField(m_strFldSqmx0rg).assign(value);
            }
        }

        /// <summary>
        /// Main logic.
        /// </summary>
        public override void ObRun()
        {
            // Each step is followed by a hasReturned check, so a return flagged during a step
            // stops the later steps; the order matters because the status must be blanked before
            // the lookup writes it.
            AA4F_ObDat  locVa = (AA4F_ObDat)DatVariable;
            /*Ref AA4F_CheckRow-1.4.*/
            ObSbr_AA4F1();
            if (hasReturned())
            {
                /*Cond AA4F_CheckRow-1.5.*/
                return;
            }
            /*Ref AA4F_CheckRow-1.6.*/
            ObSbr_AA4F4();
            if (hasReturned())
            {
                /*Cond AA4F_CheckRow-1.7.*/
                return;
            }
            /*Ref AA4F_CheckRow-1.12.*/
            ObSbr_AA4F2();
            // ObSbr_AA4F2 always calls setReturn, so this check is true whenever that step is
            // reached.
            if (hasReturned())
            {
                /*Cond AA4F_CheckRow-1.14.*/
                /*Ref AA4F_CheckRow-1.16.*/
                return;
            }
        }

        /// <summary>
        /// AA4F_CheckRow-1.4.var "SQLMXIO Fetch Status" (1h) = c(", 7)
        /// </summary>
        private void ObSbr_AA4F1()
        {
            // Resets the returning status to the blank value, so a run that stops before the
            // lookup does not report a status left by an earlier call.
            AA4F_ObDat  locVa = (AA4F_ObDat)DatVariable;
            ((ObField)locVa.getVariable(m_strVarAA4F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(m_obvalfld_0);
        }

        /// <summary>
        /// AA4F_CheckRow-1.12.var "SQLMXIO Call Status" (1g) = c"&lt;'SUCCESS_STATUS'&gt;"
        /// AA4F_CheckRow-1.16.RET
        /// </summary>
        private void ObSbr_AA4F2()
        {
            AA4F_ObDat  locVa = (AA4F_ObDat)DatVariable;
            // Sets the returned flag that hasReturned in ObRun tests.
            setReturn();
        }

        /// <summary>
        /// AA4F_CheckRow-1.14.var "SQLMXIO Return Status" (1i) = c(", 7)
        /// </summary>
        private void ObSbr_AA4F3()
        {
            AA4F_ObDat  locVa = (AA4F_ObDat)DatVariable;
        }

        /// <summary>
        /// AA4F_CheckRow-1.6.if ( string ( IMP_AA4F_CheckKey.RelKey.AAgA ) = c"" )
        /// AA4F_CheckRow-1.7.THEN
        /// AA4F_CheckRow-1.9.call DB:IO.Fetch( Key = IMP_AA4F_CheckKey.RelKey -&gt;AA4F_View -&gt;AA4F_Environment )
        /// AA4F_CheckRow-1.10.IF ( SQLMXIO_Fetch_Status = c" " )
        /// AA4F_CheckRow-1.11.THEN
        /// AA4F_CheckRow-1.12.var "SQLMXIO Call Status" (1g) = c"&lt;'SUCCESS_STATUS'&gt;"
        /// AA4F_CheckRow-1.15.ELSE
        /// AA4F_CheckRow-1.13.var "SQLMXIO Return Status" (1i) = c(SQLMXIO_Fetch_Status in x a).
        /// </summary>
        private void ObSbr_AA4F4()
        {
            // Binds the input key as the single query parameter, runs the query through
            // DBMgr.positionx with the view variable as target, then reads the view I/O status.
            AA4F_ObDat  locVa = (AA4F_ObDat)DatVariable;
            ArrayList  oblaryObRTxpssn0  = new ArrayList();
            // The key field object is added, not a copy of its text, and it fills the one ?
            // placeholder in the SQL below.
            oblaryObRTxpssn0.Add(InVariable.getVariable(m_strVarAA4F_CheckKey).getAsObCharFldField(m_strVarAAgA));
            ArrayList  oblstrha1  = new ArrayList(1);
            // The selected columns are listed in the same order as the fields of AA4F_View: AAgA,
            // AAbA, AAcA.
            oblstrha1.Add("SELECT AAgA, AAbA, AAcA FROM AA2V WHERE ( AAgA = ? ) ORDER BY AAgA ");
            DBMgr.positionx(oblstrha1, oblaryObRTxpssn0, locVa.getVariable(m_strVarAA4F_View), 
                1, this, ObDatabaseMgr.MinusOne);
            // Captures the I/O status of the positionx call just made into Sqmx0r4, then copies it
            // to Sqmx0r8 so that ReturningStatus exposes it.
            DBMgr.setViewIOStatusx(locVa.getVariable(m_strVarAA4F_Environment).getAsObCharFldField(m_strVarSqmx0r4), 
                this);
            ((ObField)locVa.getVariable(m_strVarAA4F_Environment).getAsObCharFldField(m_strVarSqmx0r8
                )).assign(locVa.getVariable(m_strVarAA4F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
        }

        #region Inner classes

        /// <summary>
        /// Local data holding two variables, AA4F_Environment for status fields and AA4F_View for
        /// the row columns; all three constructors add the same pair, so lookups by name work
        /// whichever constructor built the group.
        /// </summary>
        internal sealed class AA4F_ObDat : ObVariableGroupX
        {
            /// <summary>
            /// Constructor for non-Blobs.
            /// </summary>
            /// <param name="fnc">the function in which this object is created</param>
            public AA4F_ObDat(ObFunction fnc) : base(VT_LOCAL, fnc)
            {
                // These names must match m_strVarAA4F_Environment and m_strVarAA4F_View in the
                // outer class.
                addVariable("AA4F_Environment", initvarAA4F_AA4F_Environment());
                addVariable("AA4F_View", initvarAA4F_AA4F_View());
            }

            /// <summary>
            /// Constructor for Blobs.
            /// </summary>
            /// <param name="obapp">the object application</param>
            public AA4F_ObDat(ObApplication obapp) : base(obapp, VT_LOCAL)
            {
                addVariable("AA4F_Environment", initvarAA4F_AA4F_Environment());
                addVariable("AA4F_View", initvarAA4F_AA4F_View());
            }
            
            /// <summary>
            /// Constructor.
            /// </summary>
            public AA4F_ObDat() : base(VT_LOCAL, null)
            {
                addVariable("AA4F_Environment", initvarAA4F_AA4F_Environment());
                addVariable("AA4F_View", initvarAA4F_AA4F_View());
            }
            
            /// <summary>
            /// Variable initializer
            /// </summary>
            public ObVariableX initvarAA4F_AA4F_Environment()
            {
                // Builds the Environment variable's character fields; the status fields Sqmx0r4,
                // Sqmx0r6, Sqmx0r8 and Sqmx0rg are each 7 characters long.
                ObVariableX  varLo = new ObVariableX(this, "varAA4F_AA4F_Environment");

                varLo.addField("Sqmx1ac", new ObCharFld((sbyte)4, 1, 'c', "Sqmx1ac", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1bm", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1bm", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1bo", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1bo", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1c9", new ObCharFld((sbyte)4, 512, 'c', "Sqmx1c9", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1e9", new ObCharFld((sbyte)4, 7, 'c', "Sqmx1e9", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1ed", new ObCharFld((sbyte)4, 256, 'c', "Sqmx1ed", false, true, false, "", M_ObApp));
                varLo.addField("Sqmx1eq", new ObCharFld((sbyte)4, 1, 'c', "Sqmx1eq", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx1eu", new ObCharFld((sbyte)4, 128, 'c', "Sqmx1eu", false, true, false, "", M_ObApp));
                varLo.addField("Sqmx1g5", new ObCharFld((sbyte)4, 32, 'c', "Sqmx1g5", false, false, false, "", M_ObApp));
                // Receives the view I/O status from setViewIOStatusx in ObSbr_AA4F4.
                varLo.addField("Sqmx0r4", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0r4", false, false, false, "", M_ObApp));
                varLo.addField("Sqmx0r6", new ObCharFld((sbyte)4, 7, 'c', "Sqmx0r6", false, false, false, "", M_ObApp));
                // Status field behind ReturningStatus; blanked at the start of a run, then set to
                // the copy of Sqmx0r4.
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
            public ObVariableX initvarAA4F_AA4F_View()
            {
                // Row buffer for the lookup: AAgA is 10 characters, the same length as the input
                // key AA4F_CheckKey.AAgA, and AAbA is 25 characters.
                ObVariableX  varLo = new ObVariableX(this, "varAA4F_AA4F_View");

                varLo.addField("AAgA", new ObCharFld((sbyte)5, 10, 'c', "AAgA", false, false, false, "", M_ObApp));
                varLo.addField("AAbA", new ObCharFld((sbyte)6, 25, 'c', "AAbA", false, false, false, "", M_ObApp));
                // The third column is a blob field of size 1024 rather than a character field.
                varLo.addField("AAcA", new ObBlobFld((sbyte)6, 1024, 0, 'h', "AAcA", "", M_ObApp));
                
                return varLo;
            }
        }

        #endregion
    }
}
