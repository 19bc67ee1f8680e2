/*
 * Runs one insert step: it blanks the returning status, passes the input field AAgA to the
 * function TUTORIALWIN.AA4F_ObFnc through the call manager, and then picks an outcome from the
 * status fields in the local group AA9F_Environment. Only when Sqmx0rg is blank and Sqmx0r6 equals
 * "INF" are AAgA, AAbA and the blob AAcA copied from AA9F_InsertData into AA9F_View and inserted
 * into table AA6V. Every other case writes "ERR" or "IEX" into Sqmx0r8 instead. ObRun calls
 * ObSbr_AA9F1, ObSbr_AA9F4 and ObSbr_AA9F2 in that order and stops as soon as hasReturned reports
 * true. The steps share state only through the AA9F_ObDat locals, the AA9F_ObIn input group and
 * the AA4F input and output groups fetched by name.
 */
using ObRun;
using ObRun.ObMain;
using ObRun.ObRTTypes;
/*===============================================*/
namespace TUTORIALWIN
{
    /// <summary>
    /// Summary AA9F_ObFnc
    ///This function checks the key AAgA of AA9F_InsertData and inserts AAgA, AAbA and the blob AAcA into the table AA6V.
    /// </summary>

	/*===============================================*/
	public sealed class AA9F_ObFnc : ObFunction
	{
		/*===============================================*/
		//-- Fields ---
        private ObCharFld m_obvalfld_2 = new ObCharFld("INF", 7);
        /// <summary>
        /// These are status constants that are compared with, or copied into, the status fields of
        /// AA9F_Environment: "INF" on the line above, "ERR" here, a single blank next and "IEX"
        /// after it.
        /// </summary>
        private ObCharFld m_obvalfld_1 = new ObCharFld("ERR", 7);
        /// <summary>
        /// ObSbr_AA9F1 writes this blank into Sqmx0r8 at the start of a run, and ObSbr_AA9F4
        /// compares both Sqmx0rg and Sqmx0r6 with it after the AA4F call.
        /// </summary>
        private ObCharFld m_obvalfld_0 = new ObCharFld(" "  , 7);
        private ObCharFld m_obvalfld_3 = new ObCharFld("IEX", 7);
        /// <summary>
        /// These strings are lookup keys for getVariable and getField, and each one must equal a
        /// name given to addVariable or addField. Where a name has both a Var and a Fld form, as
        /// with Sqmx0r8, Sqmx0rg and Sqmx0r6, both hold the same text, so either form reaches the
        /// same field.
        /// </summary>
        public string m_strFldSqmx0r8 = "Sqmx0r8";	// Ret. Stat. - Field Name 
        public string m_strVarAAgA = "AAgA";	// -- Variable Name
        public string m_strVarAA9F_Environment = "AA9F_Environment";	// -- Variable Name
        public string m_strVarSqmx1eu = "Sqmx1eu";	// -- Variable Name
        public string m_strVarAAcA = "AAcA";	// -- Variable Name
        public string m_strVarAA9F_InsertData = "AA9F_InsertData";	// -- Variable Name
        public string m_strVarAAbA = "AAbA";	// -- Variable Name
        public string m_strVarAA4F_CheckKey = "AA4F_CheckKey";	// -- Variable Name
        public string m_strVarAA9F_View = "AA9F_View";	// -- Variable Name
        public string m_strVarSqmx0r4 = "Sqmx0r4";	// -- Variable Name
        public string m_strVarSqmx0rg = "Sqmx0rg";	// -- Variable Name
        public string m_strFldSqmx0rg = "Sqmx0rg";	// Call Stat. - Field Name 
        public string m_strVarSqmx0r6 = "Sqmx0r6";	// -- Variable Name
        public string m_strFldSqmx0r6 = "Sqmx0r6";	// Ret. Stat? - Field Name 
        public string m_strVarSqmx0r8 = "Sqmx0r8";	// -- Variable Name
	    /*===============================================*/
	    /// <summary>Constructor
	    /// </summary>
		public AA9F_ObFnc(ObCallMgr obcallmgr):base(obcallmgr)
		{
            AA9F_ObDat data = new AA9F_ObDat(this);
            LocalVariable = data;
            FunctionName="Blob.Update.InsertRow";
            setDBConnectionName("",false); 
            setVioKeys();            
		} //end-of-constructor

        //-- InVariables & OutVariables -- //
        /// <summary>Get "InVariable"
        /// </summary>
        public override ObVariableGroupX InVariable 
        {
            get 
            {
                // The group is created on first access and cached in m_in, so every later access
                // returns the same group. Values written into it therefore stay in place across
                // calls.
                return m_in ??(m_in = new AA9F_ObIn(this));
            }
        }
        
        /// <summary>Get "OutVariable"
        /// </summary>
        public override ObVariableGroupX OutVariable 
        {
            get 
            {
                // Creation is lazy in the same way as for InVariable; the AA9F_ObOut group it
                // returns adds no variables of its own.
                return m_out ??(m_out = new AA9F_ObOut(this));
            }
        }
		
		/*===============================================*/
        
        /// <summary>Get "LocalVariable"
        /// </summary>
        public override ObVariableGroupX DatVariable 
        {
            get 
            {
                // If m_locVariable is still null, a new AA9F_ObDat is created and kept; every step
                // below reaches its locals through this property.
                return m_locVariable ??(m_locVariable = new AA9F_ObDat(this));
            }
        }
        
		/*===============================================*/
        
        public void setVioKeys()
        {
            // The key sequence holds exactly one name, "AAgA", the same field that ObSbr_AA9F4
            // copies into AA4F_CheckKey.
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            list.Add("AAgA");
            KeySequencex=list;
        }//end-of-SetVIOKeys
		
		/*===============================================*/      
        
        /// <summary>Set "ReturnedStatus" (AA9F_Environment.Sqmx0r6)
        /// </summary>
        public override ObCharFld ReturnedStatus 
        {set
        {
            ((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getField(m_strFldSqmx0r6).assign(value);
        }}//end-ReturnedStatus
		
		/*===============================================*/
        /// <summary>Get/Set "ReturningStatus" (AA9F_Environment.Sqmx0r8)
        /// </summary>
        public override ObCharFld ReturningStatus 
        {
            // The setter assigns the value into the existing Sqmx0r8 field object rather than
            // replacing that field in the group.
            set
            {
                ((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getField(m_strFldSqmx0r8).assign(value);
            }
            get
            {
                // The getter returns the Sqmx0r8 field object itself, which ObSbr_AA9F1 blanks and
                // ObSbr_AA9F4 later sets.
                return (ObCharFld)((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getField(m_strFldSqmx0r8);
            }
        }//end-ReturningStatus
		
		/*===============================================*/
        /// <summary>Set "CallStatus" (AA9F_Environment.Sqmx0rg)
        /// </summary>
        public override ObCharFld CallStatus 
        {set
        {
            ((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getField(m_strFldSqmx0rg).assign(value);
        }}//end-CallStatus

		/*===============================================*/
        
        /// <summary>Entry of "Blob.Update.InsertRow"
        /// </summary>
        public override void ObRun()
        {
            ObFunction fnc = this;
            AA9F_ObDat data = (AA9F_ObDat)DatVariable;

		/*===============================================*/
			ObSbr_AA9F1();
			// A hasReturned check follows each step, so a return or failure flagged during that
			// step skips all the remaining steps.
			if (hasReturned()) return;
			
			ObSbr_AA9F4();
			if (hasReturned()) return;

			// ObSbr_AA9F2 does nothing but call setReturn, so this final check has no later step
			// left to skip.
			ObSbr_AA9F2();
			if (hasReturned()) // return true if return-Op or fail encountered
            {}// no further code here
        }//end-Run

        /*===============================================*/
        private void ObSbr_AA9F1()
        {
            ObFunction fnc = this;
            AA9F_ObDat data = (AA9F_ObDat)DatVariable;
		/*===============================================*/
            data.getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_0);
        }//end-Sbr1
        /*===============================================*/
        private void ObSbr_AA9F2()
        {
            ObFunction fnc = this;
            AA9F_ObDat data = (AA9F_ObDat)DatVariable;
		/*===============================================*/
            setReturn();
        }//end-Sbr2
        /*===============================================*/
        private void ObSbr_AA9F3()
        {
            ObFunction fnc = this;
            AA9F_ObDat data = (AA9F_ObDat)DatVariable;
		/*===============================================*/
        }//end-Sbr3
        /*===============================================*/
        private void ObSbr_AA9F4()
        {
            ObFunction fnc = this;
            AA9F_ObDat data = (AA9F_ObDat)DatVariable;
		/*===============================================*/
				//Move AA9F_InsertData.AAgA To AA4F_CheckKey.AAgA
			getObVariableGroupX("TUTORIALWIN.AA4F_ObIn").getVariable(m_strVarAA4F_CheckKey).getAsObCharFldField(m_strVarAAgA).
			     assign(InVariable.getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAgA));
				//Call the key check function AA4F_ObFnc
			ObRunnable runnable = getCallMgr().getObRunnable(fnc, getObVariableGroupX("TUTORIALWIN.AA4F_ObIn"), getObVariableGroupX("TUTORIALWIN.AA4F_ObOut"), "TUTORIALWIN.AA4F_ObFnc", "External", "C#", "");
			// When the call manager returns a runnable, ObRun and then ObPostRun are called on it
			// in that order. When it returns null, the call is skipped and the checks below read
			// Sqmx0rg and Sqmx0r6 as they already stand.
			if (runnable != null)
			{
				runnable.ObRun();
				runnable.ObPostRun();
			}
			// Sqmx0rg and Sqmx0r6 are the fields that the CallStatus and ReturnedStatus setters
			// write. A non-blank Sqmx0rg takes priority over any value in Sqmx0r6: it gives "ERR"
			// and stores "Blob.Fetch.CheckRow" in Sqmx1eu, which is declared 128 wide.
			if (((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0rg).
			            isNotEqual(m_obvalfld_0))
            {	//Move 'ERR' To AA9F_Environment.Sqmx0r8
			    ((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r8).
			         assign(m_obvalfld_1);
				//Move 'Blob.Fetch.CheckRow' To AA9F_Environment.Sqmx1eu
			    ((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx1eu).
			         fromString("Blob.Fetch.CheckRow");
				ObSbr_AA9F3();
			    if (hasReturned()) return;
			}
			else
            {
				// With Sqmx0rg blank, the outcome depends on Sqmx0r6 alone. "INF" copies the three
				// input fields into AA9F_View and inserts the row; a blank value gives "IEX"; any
				// other value, for example "XYZ", gives "ERR" and writes nothing to the table.
				if (((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r6).
							                 isEqual(m_obvalfld_2))
                {
						//Move AA9F_InsertData.AAgA To AA9F_View.AAgA
					((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObCharFldField(m_strVarAAgA).
					     assign(InVariable.getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAgA));
						//Move AA9F_InsertData.AAbA To AA9F_View.AAbA
					((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObCharFldField(m_strVarAAbA).
					     assign(InVariable.getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAbA));
						//Move AA9F_InsertData.AAcA To AA9F_View.AAcA
					((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObBlobFldField(m_strVarAAcA).
					     assign(InVariable.getVariable(m_strVarAA9F_InsertData).getAsObBlobFldField(m_strVarAAcA));
                    //-- Save to Database
					System.Collections.ArrayList list = new System.Collections.ArrayList();
						   // The parameters are added in the order AAgA, AAbA, AAcA to match both
						   // the column list and the three ? placeholders of the INSERT below.
						   // Reordering either side would bind values to the wrong columns.
						   list.Add(((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObCharFldField(m_strVarAAgA));
				 	   list.Add(((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObCharFldField(m_strVarAAbA));
				 	   list.Add(((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_View).getAsObBlobFldField(m_strVarAAcA));
                	System.Collections.ArrayList sql = new System.Collections.ArrayList(1);
					    // The statement is held as a single entry in the sql list, and the values
					    // are passed separately in list rather than being built into the SQL text.
					    sql.Add("INSERT INTO AA6V ( AAgA, AAbA, AAcA ) VALUES ( ?, ?, ? ) ");					
					DBMgr.insertx(sql, list, this);
					// Sqmx0r4 is passed to setViewIOStatusx and then copied into Sqmx0r8. The
					// returning status after an insert is therefore whatever Sqmx0r4 holds after
					// that call, not the constant "INF".
					DBMgr.setViewIOStatusx (((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r4), this);
						//Move AA9F_Environment.Sqmx0r4 To AA9F_Environment.Sqmx0r8
					((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r8).
					     assign(((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
				}
				else
                {
					// Reaching this point means Sqmx0r6 is not "INF", and in both outcomes below
					// nothing is written to AA6V.
					if (((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r6).
					 isEqual(m_obvalfld_0))
                    {	//Move 'IEX' To AA9F_Environment.Sqmx0r8
						((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r8).
						     assign(m_obvalfld_3);   
                    }	//OTHERWISE
					else
                    {	//Move 'ERR' To AA9F_Environment.Sqmx0r8
						((AA9F_ObDat)DatVariable).getVariable(m_strVarAA9F_Environment).getAsObCharFldField(m_strVarSqmx0r8).
						     assign(m_obvalfld_1);   
			        }
				}
			}
		}//end-Sbr4
		
		/*===============================================*/

		/// <summary>
		/// Locals for AA9F_ObFnc
		/// </summary>
		internal sealed class AA9F_ObDat : ObVariableGroupX
		{
			/*===============================================*/
			public AA9F_ObDat(ObFunction fnc):base(ObVariableGroupX.VT_LOCAL,fnc)
			{
				// Every constructor adds the same two variables in the same order,
				// AA9F_Environment and then AA9F_View, and their names are the keys that the
				// function's string fields look up.
				addVariable("AA9F_Environment", initvarAA9F_AA9F_Environment());
				addVariable("AA9F_View", initvarAA9F_AA9F_View());
			}//end-fnc-constructor
			/*===============================================*/
			public AA9F_ObDat(ObApplication obapp): base(obapp, ObVariableGroupX.VT_LOCAL)
			{
				addVariable("AA9F_Environment", initvarAA9F_AA9F_Environment());
				addVariable("AA9F_View", initvarAA9F_AA9F_View());
			}
			/*===============================================*/
			public AA9F_ObDat():base(ObVariableGroupX.VT_LOCAL,null)
			{
				addVariable("AA9F_Environment", initvarAA9F_AA9F_Environment());
				addVariable("AA9F_View", initvarAA9F_AA9F_View());
			}//end-normal-constructor
			/*===============================================*/
			public ObVariableX initvarAA9F_AA9F_Environment()
			{
				// Sqmx0r4, Sqmx0r6, Sqmx0r8 and Sqmx0rg in this group hold the statuses that
				// ObSbr_AA9F4 reads and writes, and Sqmx1eu receives the text it stores on the
				// Sqmx0rg error path.
				var grp = new ObVariableX(this, "varAA9F_AA9F_Environment");
				grp.addField("Sqmx1ac",new ObCharFld(4,1,'c', "Sqmx1ac", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1bm",new ObCharFld(4,32,'c', "Sqmx1bm", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1bo",new ObCharFld(4,32,'c', "Sqmx1bo", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1c9",new ObCharFld(4,512,'c', "Sqmx1c9", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1e9",new ObCharFld(4,7,'c', "Sqmx1e9", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1ed",new ObCharFld(4,256,'c', "Sqmx1ed", false, true, false, "", M_ObApp));
				grp.addField("Sqmx1eq",new ObCharFld(4,1,'c', "Sqmx1eq", false, false, false, "", M_ObApp));
				grp.addField("Sqmx1eu",new ObCharFld(4,128,'c', "Sqmx1eu", false, true, false, "", M_ObApp));
				grp.addField("Sqmx1g5",new ObCharFld(4,32,'c', "Sqmx1g5", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0r4",new ObCharFld(4,7,'c', "Sqmx0r4", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0r6",new ObCharFld(4,7,'c', "Sqmx0r6", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0r8",new ObCharFld(4,7,'c', "Sqmx0r8", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0ra",new ObCharFld(4,7,'c', "Sqmx0ra", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0rc",new ObCharFld(4,7,'c', "Sqmx0rc", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0re",new ObCharFld(4,7,'c', "Sqmx0re", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0rg",new ObCharFld(4,7,'c', "Sqmx0rg", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0s3",new ObCharFld(4,1,'c', "Sqmx0s3", false, false, false, "", M_ObApp));
				grp.addField("Sqmx0xh",new ObCharFld(4,32,'c', "Sqmx0xh", false, false, false, "", M_ObApp));
				return grp;
			}
			/*===============================================*/
			public ObVariableX initvarAA9F_AA9F_View()
			{
				var grp = new ObVariableX(this, "varAA9F_AA9F_View");
				// The view fields use the same second arguments as the matching AA9F_InsertData
				// fields (10, 25 and 1024), so the copies in ObSbr_AA9F4 move values between
				// fields of equal declared size.
				grp.addField("AAgA",new ObCharFld(5,10,'c', "AAgA", false, false, false, "", M_ObApp));
				grp.addField("AAbA",new ObCharFld(6,25,'c', "AAbA", false, false, false, "", M_ObApp));
				grp.addField("AAcA",new ObBlobFld(6,1024,0,'h', "AAcA", "", M_ObApp));
				return grp;
			}
		}//-- end-Class AA9F_ObDat
		/*===============================================*/
    }//-------------------------------end-class
    /*===============================================*/
}//-------------------------------end-namespace
