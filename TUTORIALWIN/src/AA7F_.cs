/*
 * Implements the function named Blob.Update.CheckedUpdate, a checked update of one AA6V row keyed
 * by AAgA. ObRun first clears the status field Sqmx0r8 in the local Environment variable. It then
 * fetches the current row into the local View variable and compares it with the caller's
 * AA7F_Original values, writing "ERR" to Sqmx0r8 on any difference. Only if Sqmx0r8 is still blank
 * does the next step copy the AA7F_UpdateData values into View and issue the UPDATE. After that,
 * setReturn ends the run. The input, output and local variable groups are created lazily by the
 * property getters and hold all state the steps share.
 */
using System;
using System.Collections;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObDatabase;


namespace TUTORIALWIN
{
    #region "AA7F_ObFnc"
    public sealed class AA7F_ObFnc : ObFunction
    {
        /// <summary>
        /// Status written to Sqmx0r8 when the fetched row differs from AA7F_Original. Because it is
        /// not blank, ObSbr_AA7F4 then skips the update.
        /// </summary>
        ObCharFld m_obvalfld_1 = new ObCharFld("ERR", 7);

        /// <summary>
        /// Blank status. Sqmx0r8 is reset to it at the start of a run and must still equal it for
        /// the UPDATE in ObSbr_AA7F4 to run.
        /// </summary>
        ObCharFld m_obvalfld_0 = new ObCharFld(" ", 7);

        /// <summary>
        /// Lookup names for variables and fields. m_strFldSqmx0r8 and m_strVarSqmx0r8 hold the same
        /// name, so ReturningStatus and the subroutines read and write the same Environment field.
        /// </summary>
        public string m_strFldSqmx0r8 = "Sqmx0r8";

        public string m_strVarAAgA = "AAgA";

        public string m_strVarAA7F_Environment = "AA7F_Environment";

        public string m_strVarAA7F_UpdateData = "AA7F_UpdateData";

        public string m_strVarAAcA = "AAcA";

        public string m_strVarAAbA = "AAbA";

        public string m_strVarAA7F_View = "AA7F_View";

        public string m_strVarAA7F_UpdateKey = "AA7F_UpdateKey";

        public string m_strVarSqmx0r4 = "Sqmx0r4";

        public string m_strFldSqmx0rg = "Sqmx0rg";

        public string m_strVarAA7F_Original = "AA7F_Original";

        public string m_strFldSqmx0r6 = "Sqmx0r6";

        public string m_strVarSqmx0r8 = "Sqmx0r8";



        /// <summary>
        /// Creates the local group up front and stores it as LocalVariable, names the function,
        /// sets an empty connection name and registers the key sequence. The key, AAgA, is the same
        /// column that both the SELECT and the UPDATE filter on.
        /// </summary>
        public AA7F_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr)
        {

            AA7F_ObDat obdat = new AA7F_ObDat(this);
            LocalVariable = obdat;

            this.FunctionName = "Blob.Update.CheckedUpdate";

            setDBConnectionName("", false);
            setVioKeys();

        }

        #region "InVariable"
        /// <summary>
        /// Created on first access and reused afterwards, so values a caller assigns to the input
        /// group stay in place for ObRun to read.
        /// </summary>
        public override ObVariableGroupX InVariable
        {
            get
            {
                if (m_in == null)
                    m_in = new AA7F_ObIn(this);
                return m_in;
            }
        }
        #endregion



        #region "OutVariable"
        /// <summary>
        /// Lazily created like InVariable. AA7F_ObOut adds no variables, so this group carries no
        /// fields.
        /// </summary>
        public override ObVariableGroupX OutVariable
        {
            get
            {
                if (m_out == null)
                    m_out = new AA7F_ObOut(this);
                return m_out;
            }
        }
        #endregion



        #region "DatVariable"
        /// <summary>
        /// Creates an AA7F_ObDat only while m_locVariable is null. Every subroutine and status
        /// property casts this result to AA7F_ObDat, so a group of another type here would throw
        /// InvalidCastException.
        /// </summary>
        public override ObVariableGroupX DatVariable
        {
            get
            {
                if (m_locVariable == null)
                    m_locVariable = new AA7F_ObDat(this);
                return m_locVariable;
            }
        }
        #endregion




        /// <summary>
        /// Builds a one-entry list, so the key sequence is just AAgA.
        /// </summary>
        public void setVioKeys()
        {
            ArrayList arraylstKeys = new ArrayList();

            arraylstKeys.Add("AAgA");
            KeySequencex = arraylstKeys;

        }



        #region "ReturnedStatus"
        /// <summary>
        /// Write-only: copies the given status into Environment field Sqmx0r6.
        /// </summary>
        public override ObCharFld ReturnedStatus
        {
            set
            {
                AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)this.DatVariable;
                obvargrp.getVariable(m_strVarAA7F_Environment).getField(m_strFldSqmx0r6).assign(value);
            }
        }
        #endregion

        #region "ReturningStatus"
        /// <summary>
        /// Exposes Environment field Sqmx0r8, the field that ObSbr_AA7F1, ObSbr_AA7F5 and
        /// ObSbr_AA7F4 clear, set and test. After a run, a caller reads here blank, "ERR", or the
        /// status copied from the last database I/O.
        /// </summary>
        public override ObCharFld ReturningStatus
        {
            get
            {
                AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)this.DatVariable;
                return (ObCharFld)(obvargrp.getVariable(m_strVarAA7F_Environment).getField(m_strFldSqmx0r8));
            }
            set
            {
                AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)this.DatVariable;
                obvargrp.getVariable(m_strVarAA7F_Environment).getField(m_strFldSqmx0r8).assign(value);
            }
        }
        #endregion




        #region "CallStatus"
        /// <summary>
        /// Write-only: copies the given status into Environment field Sqmx0rg.
        /// </summary>
        public override ObCharFld CallStatus
        {
            set
            {
                AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)this.DatVariable;
                obvargrp.getVariable(m_strVarAA7F_Environment).getField(m_strFldSqmx0rg).assign(value);
            }
        }
        #endregion

        #region "ObRun"
        /// <summary>
        /// Runs the steps in a fixed order: clear status, fetch and compare, conditional update,
        /// return. The hasReturned check after each call stops the sequence once setReturn has been
        /// called. Running ObSbr_AA7F4 before ObSbr_AA7F5 would update with no comparison, binding
        /// a View key that has not been fetched.
        /// </summary>
        public override void ObRun()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;

            ObSbr_AA7F1();
            if (this.hasReturned())
                return;

            ObSbr_AA7F5();
            if (this.hasReturned())
                return;

            // Runs even after ObSbr_AA7F5 flagged a mismatch or a failed fetch. ObSbr_AA7F4's own
            // status test is what skips the UPDATE in those cases.
            ObSbr_AA7F4();
            if (this.hasReturned())
                return;

            ObSbr_AA7F2();
            if (this.hasReturned())
                return;
        }
        #endregion



        #region "ObSbr_AA7F1"
        /// <summary>
        /// Resets Sqmx0r8 to blank because the local group persists on this instance. Without the
        /// reset, a status left from an earlier run would block the update in ObSbr_AA7F4.
        /// </summary>
        void ObSbr_AA7F1()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;

            obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_0);
        }
        #endregion



        #region "ObSbr_AA7F2"
        void ObSbr_AA7F2()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;


            // Marks the function as returned, so ObRun's following hasReturned check exits.
            this.setReturn();
        }
        #endregion



        #region "ObSbr_AA7F3"
        void ObSbr_AA7F3()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;

        }
        #endregion



        #region "ObSbr_AA7F4"
        void ObSbr_AA7F4()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;

            // Skips the update unless the status is still blank; a non-blank fetch status and the
            // "ERR" mismatch marker both stop here. For example, if Original.AAbA is "Old" but the
            // stored row has "New", ObSbr_AA7F5 sets Sqmx0r8 to "ERR" and no row is written.
            if (obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).isNotEqual(m_obvalfld_0))
                return;


            // Only AAbA and AAcA come from the caller's new data. View.AAgA keeps the value loaded
            // by the fetch, which equals UpdateKey.AAgA when the fetch succeeded.
            obvargrp.getVariable(m_strVarAA7F_View).getAsObCharFldField(m_strVarAAbA).assign(InVariable.getVariable(m_strVarAA7F_UpdateData).getAsObCharFldField(m_strVarAAbA));
            obvargrp.getVariable(m_strVarAA7F_View).getAsObBlobFldField(m_strVarAAcA).assign(InVariable.getVariable(m_strVarAA7F_UpdateData).getAsObBlobFldField(m_strVarAAcA));
            // The parameter order AAbA, AAcA, AAgA must match the three ? placeholders in the
            // UPDATE text. Swapping entries would bind values to the wrong columns or to the WHERE
            // clause.
            ArrayList arraylstPreselectedFlds_1 = new ArrayList();
            arraylstPreselectedFlds_1.Add(obvargrp.getVariable(m_strVarAA7F_View).getAsObCharFldField(m_strVarAAbA));
            arraylstPreselectedFlds_1.Add(obvargrp.getVariable(m_strVarAA7F_View).getAsObBlobFldField(m_strVarAAcA));
            arraylstPreselectedFlds_1.Add(obvargrp.getVariable(m_strVarAA7F_View).getAsObCharFldField(m_strVarAAgA));
            ArrayList arraylstSQLs_1 = new ArrayList(1);
            arraylstSQLs_1.Add("UPDATE AA6V SET AAbA=?, AAcA=? WHERE ( AAgA = ? ) ");
            DBMgr.updatex(arraylstSQLs_1, arraylstPreselectedFlds_1, this);
            // The database I/O status goes first into Sqmx0r4 and is then copied into Sqmx0r8, the
            // field ReturningStatus exposes.
            DBMgr.setViewIOStatusx(obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r4), this);
            obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
        }
        #endregion



        #region "ObSbr_AA7F5"
        void ObSbr_AA7F5()
        {

            ObFunction obthis = this;
            AA7F_ObFnc.AA7F_ObDat obvargrp = (AA7F_ObFnc.AA7F_ObDat)obthis.DatVariable;

            // The single bind value is the caller's UpdateKey.AAgA, matching the one ? in the
            // SELECT.
            ArrayList arraylstPreselectedFlds_2 = new ArrayList();
            arraylstPreselectedFlds_2.Add(InVariable.getVariable(m_strVarAA7F_UpdateKey).getAsObCharFldField(m_strVarAAgA));
            ArrayList arraylstSQLs_2 = new ArrayList(1);
            arraylstSQLs_2.Add("SELECT AAgA, AAbA, AAcA FROM AA6V WHERE ( AAgA = ? ) ORDER BY AAgA ");
            // Fetched columns go into the local View variable, whose fields AAgA, AAbA and AAcA
            // line up with the SELECT list.
            DBMgr.fetchx(arraylstSQLs_2, arraylstPreselectedFlds_2, obvargrp.getVariable(m_strVarAA7F_View), 1, this, ObDatabaseMgr.MinusOne);
            DBMgr.setViewIOStatusx(obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r4), this);


            obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
            // Returns before comparing when the fetch status is not blank. That status stays in
            // Sqmx0r8, where ObSbr_AA7F4 sees it and skips the update.
            if (obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r4).isEqual(m_obvalfld_0) == false)
                return;

            // Each of the three checks compares one caller-supplied original value with the
            // fetched one. Any single difference sets Sqmx0r8 to "ERR", and later matching fields
            // never reset it, because no check assigns blank.
            if (InVariable.getVariable(m_strVarAA7F_Original).getAsObCharFldField(m_strVarAAgA).isNotEqual(obvargrp.getVariable(m_strVarAA7F_View).getAsObCharFldField(m_strVarAAgA)))
                obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_1);
            if (InVariable.getVariable(m_strVarAA7F_Original).getAsObCharFldField(m_strVarAAbA).isNotEqual(obvargrp.getVariable(m_strVarAA7F_View).getAsObCharFldField(m_strVarAAbA)))
                obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_1);
            if (InVariable.getVariable(m_strVarAA7F_Original).getAsObBlobFldField(m_strVarAAcA).isNotEqual(obvargrp.getVariable(m_strVarAA7F_View).getAsObBlobFldField(m_strVarAAcA)))
                obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_1);

            obvargrp.getVariable(m_strVarAA7F_Environment).getAsObCharFldField(m_strVarSqmx0r8).isEqual(m_obvalfld_1);
        }
        #endregion






        #region "AA7F_ObDat"
        /// <summary>
        /// Local working storage. Environment holds the status fields read and written by the
        /// properties and subroutines, and View holds one AA6V row, first as fetched and then as
        /// updated. Each of the three constructors adds the same two variables in the same order.
        /// </summary>
        internal sealed class AA7F_ObDat : ObVariableGroupX
        {
            #region "Constructors"
            public AA7F_ObDat(ObFunction fnc) : base(ObVariableGroupX.VT_LOCAL, fnc)
            {


                addVariable("AA7F_Environment", this.initvarAA7F_AA7F_Environment());
                addVariable("AA7F_View", this.initvarAA7F_AA7F_View());
            }

            public AA7F_ObDat(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_LOCAL)
            {

                addVariable("AA7F_Environment", this.initvarAA7F_AA7F_Environment());
                addVariable("AA7F_View", this.initvarAA7F_AA7F_View());
            }

            public AA7F_ObDat() : base(ObVariableGroupX.VT_LOCAL, null)
            {

                addVariable("AA7F_Environment", this.initvarAA7F_AA7F_Environment());
                addVariable("AA7F_View", this.initvarAA7F_AA7F_View());
            }
            #endregion


            /// <summary>
            /// Of these fields, this file reads or writes only Sqmx0r4, Sqmx0r6, Sqmx0r8 and
            /// Sqmx0rg. Any name passed to getField or getAsObCharFldField must match one added
            /// here.
            /// </summary>
            public ObVariableX initvarAA7F_AA7F_Environment()
            {


                ObVariableX obvarx = new ObVariableX(this, "varAA7F_AA7F_Environment");
                obvarx.addField("Sqmx1ac", new ObCharFld(Convert.ToSByte(4), 1, 'c', "Sqmx1ac", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1bm", new ObCharFld(Convert.ToSByte(4), 32, 'c', "Sqmx1bm", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1bo", new ObCharFld(Convert.ToSByte(4), 32, 'c', "Sqmx1bo", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1c9", new ObCharFld(Convert.ToSByte(4), 512, 'c', "Sqmx1c9", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1e9", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx1e9", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1ed", new ObCharFld(Convert.ToSByte(4), 256, 'c', "Sqmx1ed", false, true, false, "", M_ObApp));
                obvarx.addField("Sqmx1eq", new ObCharFld(Convert.ToSByte(4), 1, 'c', "Sqmx1eq", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx1eu", new ObCharFld(Convert.ToSByte(4), 128, 'c', "Sqmx1eu", false, true, false, "", M_ObApp));
                obvarx.addField("Sqmx1g5", new ObCharFld(Convert.ToSByte(4), 32, 'c', "Sqmx1g5", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0r4", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0r4", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0r6", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0r6", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0r8", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0r8", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0ra", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0ra", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0rc", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0rc", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0re", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0re", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0rg", new ObCharFld(Convert.ToSByte(4), 7, 'c', "Sqmx0rg", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0s3", new ObCharFld(Convert.ToSByte(4), 1, 'c', "Sqmx0s3", false, false, false, "", M_ObApp));
                obvarx.addField("Sqmx0xh", new ObCharFld(Convert.ToSByte(4), 32, 'c', "Sqmx0xh", false, false, false, "", M_ObApp));


                return obvarx;
            }



            /// <summary>
            /// Field names must equal both the SELECT column names and the names the subroutines
            /// look up. AAcA is a blob field, so it is always read with getAsObBlobFldField.
            /// </summary>
            public ObVariableX initvarAA7F_AA7F_View()
            {


                ObVariableX obvarx = new ObVariableX(this, "varAA7F_AA7F_View");
                obvarx.addField("AAgA", new ObCharFld(Convert.ToSByte(5), 10, 'c', "AAgA", false, false, false, "", M_ObApp));
                obvarx.addField("AAbA", new ObCharFld(Convert.ToSByte(6), 25, 'c', "AAbA", false, false, false, "", M_ObApp));
                obvarx.addField("AAcA", new ObBlobFld(Convert.ToSByte(6), 1024, 0, 'h', "AAcA", "", M_ObApp));


                return obvarx;
            }

        }
        #endregion

    }
    #endregion

    #region "AA7F_ObIn"
    /// <summary>
    /// Input group with three variables. AA7F_UpdateKey selects the row, AA7F_Original holds the
    /// values the caller expects the row to have, and AA7F_UpdateData holds the new AAbA and AAcA.
    /// UpdateData has no AAgA, and the UPDATE sets only AAbA and AAcA, so this function cannot
    /// change the key column.
    /// </summary>
    [Serializable]
    public sealed class AA7F_ObIn : ObVariableGroupX
    {

        /// <summary>
        /// Hands serialized state to the base class and adds no variables.
        /// </summary>
        protected AA7F_ObIn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public AA7F_ObIn(ObFunction fnc) : base(ObVariableGroupX.VT_INPUT, fnc)
        {


            addVariable("AA7F_UpdateData", initvarAA7F_AA7F_UpdateData());
            addVariable("AA7F_UpdateKey", initvarAA7F_AA7F_UpdateKey());
            addVariable("AA7F_Original", initvarAA7F_AA7F_Original());
        }

        public AA7F_ObIn(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_INPUT)
        {

            addVariable("AA7F_UpdateData", initvarAA7F_AA7F_UpdateData());
            addVariable("AA7F_UpdateKey", initvarAA7F_AA7F_UpdateKey());
            addVariable("AA7F_Original", initvarAA7F_AA7F_Original());
        }

        public AA7F_ObIn() : base(ObVariableGroupX.VT_INPUT, null)
        {

            addVariable("AA7F_UpdateData", initvarAA7F_AA7F_UpdateData());
            addVariable("AA7F_UpdateKey", initvarAA7F_AA7F_UpdateKey());
            addVariable("AA7F_Original", initvarAA7F_AA7F_Original());
        }



        public ObVariableX initvarAA7F_AA7F_UpdateData()
        {


            ObVariableX obvarx = new ObVariableX(this, "varAA7F_AA7F_UpdateData");
            obvarx.addField("AAbA", new ObCharFld(Convert.ToSByte(2), 25, 'c', "AAbA", false, false, false, "", M_ObApp));
            obvarx.addField("AAcA", new ObBlobFld(Convert.ToSByte(2), 1024, 0, 'h', "AAcA", "", M_ObApp));


            return obvarx;
        }



        public ObVariableX initvarAA7F_AA7F_UpdateKey()
        {


            ObVariableX obvarx = new ObVariableX(this, "varAA7F_AA7F_UpdateKey");
            obvarx.addField("AAgA", new ObCharFld(Convert.ToSByte(2), 10, 'c', "AAgA", false, false, false, "", M_ObApp));


            return obvarx;
        }



        public ObVariableX initvarAA7F_AA7F_Original()
        {


            ObVariableX obvarx = new ObVariableX(this, "varAA7F_AA7F_Original");
            obvarx.addField("AAgA", new ObCharFld(Convert.ToSByte(1), 10, 'c', "AAgA", false, false, false, "", M_ObApp));
            obvarx.addField("AAbA", new ObCharFld(Convert.ToSByte(1), 25, 'c', "AAbA", false, false, false, "", M_ObApp));
            obvarx.addField("AAcA", new ObBlobFld(Convert.ToSByte(1), 1024, 0, 'h', "AAcA", "", M_ObApp));


            return obvarx;
        }

    }
    #endregion



    #region "AA7F_ObOut"
    /// <summary>
    /// Output group that adds no variables in any of its constructors.
    /// </summary>
    [Serializable]
    public sealed class AA7F_ObOut : ObVariableGroupX
    {

        protected AA7F_ObOut(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public AA7F_ObOut(ObFunction fnc) : base(ObVariableGroupX.VT_OUTPUT, fnc)
        {

        }

        public AA7F_ObOut(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_OUTPUT)
        {

        }

        public AA7F_ObOut() : base(ObVariableGroupX.VT_OUTPUT, null)
        {

        }



    }
    #endregion

}
