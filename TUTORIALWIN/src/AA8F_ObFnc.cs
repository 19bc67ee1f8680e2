/*
 * Runs one database function as an ObFunction: ObRun calls four private steps in a fixed order and
 * stops early once hasReturned reports the function has returned. The steps never pass values to
 * each other directly. They share the local variable group, where the status travels through the
 * Environment field Sqmx0r8 and the fetched row sits in AA8F_View. The input, output and local
 * groups are each built on first access and cached. The status overrides map the framework's
 * ReturnedStatus, ReturningStatus and CallStatus onto Environment fields, so callers see the same
 * status the steps write.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObRTTypes;
namespace TUTORIALWIN {
	/// <summary>
	/// Blob.Update.DeleteRow: reads the row of AA6V by the key in AA8F_DeleteKey and deletes it.
	/// Status " " when deleted, INF when no row has the key.
	/// </summary>
	public sealed class AA8F_ObFnc : ObFunction {
		/// <summary>
		/// Seven characters holding a blank, the same length as the status fields, so it serves
		/// both to clear the status and as the "success" value the delete step compares against.
		/// </summary>
		private ObCharFld m_obvalfld_0 = new ObCharFld(" ",7);
		/// <summary>
		/// These strings are the names passed to getVariable, getField and getAsObCharFldField;
		/// m_strFldSqmx0r8 and m_strVarSqmx0r8 hold the same text and reach the same status field.
		/// </summary>
		public string m_strFldSqmx0r8 = "Sqmx0r8";
		public string m_strVarAA8F_Environment = "AA8F_Environment";
		public string m_strVarAAgA = "AAgA";
		public string m_strVarAA8F_View = "AA8F_View";
		public string m_strVarAA8F_DeleteKey = "AA8F_DeleteKey";
		public string m_strVarSqmx0r4 = "Sqmx0r4";
		public string m_strFldSqmx0rg = "Sqmx0rg";
		public string m_strFldSqmx0r6 = "Sqmx0r6";
		public string m_strVarSqmx0r8 = "Sqmx0r8";
		public AA8F_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr) {
			LocalVariable = new AA8F_ObDat(this);
			FunctionName = "Blob.Update.DeleteRow";
			setDBConnectionName("",false);
			setVioKeys();
		}
		/// <summary>
		/// This group is created on first access and cached in m_in, so every later caller shares
		/// one instance.
		/// </summary>
		public override ObVariableGroupX InVariable {
			get {
				if (m_in == null) {
					m_in = new AA8F_ObIn(this);
				}
				return m_in;
			}
		}
		public override ObVariableGroupX OutVariable {
			get {
				if (m_out == null) {
					m_out = new AA8F_ObOut(this);
				}
				return m_out;
			}
		}
		public override ObVariableGroupX DatVariable {
			get {
				if (m_locVariable == null) {
					m_locVariable = new AA8F_ObDat(this);
				}
				return m_locVariable;
			}
		}
		/// <summary>
		/// The key sequence is just AAgA, the same column both SQL statements filter on.
		/// </summary>
		public void setVioKeys() {
			ArrayList tmpList = new ArrayList();
			tmpList.Add("AAgA");
			KeySequencex = tmpList;
		}
		public override ObCharFld ReturnedStatus {
			set {
				((AA8F_ObDat)DatVariable).getVariable(m_strVarAA8F_Environment).getField(m_strFldSqmx0r6).assign(value);
			}
		}
		/// <summary>
		/// This reads and writes Sqmx0r8, the field the steps set, so the returning status is the
		/// last read or delete status.
		/// </summary>
		public override ObCharFld ReturningStatus {
			get {
				return (ObCharFld)((AA8F_ObDat)DatVariable).getVariable(m_strVarAA8F_Environment).getField(m_strFldSqmx0r8);
			}
			set {
				((AA8F_ObDat)DatVariable).getVariable(m_strVarAA8F_Environment).getField(m_strFldSqmx0r8).assign(value);
			}
		}
		public override ObCharFld CallStatus {
			set {
				((AA8F_ObDat)DatVariable).getVariable(m_strVarAA8F_Environment).getField(m_strFldSqmx0rg).assign(value);
			}
		}
		public override void ObRun() {
			// Clear the status, read the row, delete it when the read found it, return.
			ObSbr_AA8F1();
			// Each step is followed by this check, so once a step has returned the later steps
			// never run.
			if (hasReturned()) {
				return;
			}
			ObSbr_AA8F5();
			if (hasReturned()) {
				return;
			}
			ObSbr_AA8F4();
			if (hasReturned()) {
				return;
			}
			ObSbr_AA8F2();
			if (hasReturned()) {
				return;
			}
		}
		/// <summary>
		/// Blanking Sqmx0r8 first means a status left over from an earlier run cannot stop the
		/// delete in ObSbr_AA8F4.
		/// </summary>
		private void ObSbr_AA8F1() {
			AA8F_ObDat locvar = (AA8F_ObDat)DatVariable;
			((ObField)locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(m_obvalfld_0);
		}
		private void ObSbr_AA8F2() {
			setReturn();
		}
		private void ObSbr_AA8F4() {
			AA8F_ObDat locvar = (AA8F_ObDat)DatVariable;
			// A non-blank read status (INF: no such row) is kept as the returned status.
			if (((ObField)locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).isNotEqual(m_obvalfld_0)) {
				return;
			}
			// The delete binds the AAgA that the fetch wrote into AA8F_View, not the input key, so
			// it removes only the row the read found.
			ArrayList tmp_fldarr = new ArrayList();
			tmp_fldarr.Add(locvar.getVariable(m_strVarAA8F_View).getAsObCharFldField(m_strVarAAgA));
			ArrayList tmp_sql = new ArrayList(1);
			tmp_sql.Add("DELETE FROM AA6V WHERE ( AAgA = ? ) ");
			DBMgr.deletex(tmp_sql,tmp_fldarr,this);
			// The delete's I/O status goes to Sqmx0r4 and is then copied to Sqmx0r8, so a failed
			// delete becomes the returning status.
			DBMgr.setViewIOStatusx(locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r4),this);
			((ObField)locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
		}
		/// <summary>
		/// This step fetches by the input key into AA8F_View. It records the I/O status in Sqmx0r4
		/// and copies it to Sqmx0r8, and ObSbr_AA8F4 then tests that copy.
		/// </summary>
		private void ObSbr_AA8F5() {
			AA8F_ObDat locvar = (AA8F_ObDat)DatVariable;
			ArrayList tmp_fldarr = new ArrayList();
			tmp_fldarr.Add(InVariable.getVariable(m_strVarAA8F_DeleteKey).getAsObCharFldField(m_strVarAAgA));
			ArrayList tmp_sql = new ArrayList(1);
			tmp_sql.Add("SELECT AAgA, AAbA, AAcA FROM AA6V WHERE ( AAgA = ? ) ORDER BY AAgA ");
			DBMgr.fetchx(tmp_sql,tmp_fldarr,locvar.getVariable(m_strVarAA8F_View),1,this,global::ObRun.ObDatabase.ObDatabaseMgr.MinusOne);
			DBMgr.setViewIOStatusx(locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r4),this);
			((ObField)locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(locvar.getVariable(m_strVarAA8F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
		}
		/// <summary>
		/// The local group has three constructors, one per owner kind, and each builds the same two
		/// variables, Environment and View.
		/// </summary>
		internal sealed class AA8F_ObDat : ObVariableGroupX {
			public AA8F_ObDat(ObFunction fnc) : base(VT_LOCAL, fnc) {
				addVariable("AA8F_Environment", initvarAA8F_AA8F_Environment());
				addVariable("AA8F_View", initvarAA8F_AA8F_View());
			}
			public AA8F_ObDat(ObApplication obapp) : base(obapp,VT_LOCAL) {
				addVariable("AA8F_Environment", initvarAA8F_AA8F_Environment());
				addVariable("AA8F_View", initvarAA8F_AA8F_View());
			}
			public AA8F_ObDat() : base(VT_LOCAL, (ObFunction)null) {
				addVariable("AA8F_Environment", initvarAA8F_AA8F_Environment());
				addVariable("AA8F_View", initvarAA8F_AA8F_View());
			}
			public ObVariableX initvarAA8F_AA8F_Environment() {
				ObVariableX tmpvar = new ObVariableX(this,"varAA8F_AA8F_Environment");
				tmpvar.addField("Sqmx1ac",new ObCharFld((sbyte)4,1,'c',"Sqmx1ac",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1bm",new ObCharFld((sbyte)4,32,'c',"Sqmx1bm",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1bo",new ObCharFld((sbyte)4,32,'c',"Sqmx1bo",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1c9",new ObCharFld((sbyte)4,512,'c',"Sqmx1c9",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1e9",new ObCharFld((sbyte)4,7,'c',"Sqmx1e9",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1ed",new ObCharFld((sbyte)4,256,'c',"Sqmx1ed",false,true,false,"",M_ObApp));
				tmpvar.addField("Sqmx1eq",new ObCharFld((sbyte)4,1,'c',"Sqmx1eq",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1eu",new ObCharFld((sbyte)4,128,'c',"Sqmx1eu",false,true,false,"",M_ObApp));
				tmpvar.addField("Sqmx1g5",new ObCharFld((sbyte)4,32,'c',"Sqmx1g5",false,false,false,"",M_ObApp));
				// The status fields are 7 characters wide, matching m_obvalfld_0, so comparing one
				// with a blank is a like-for-like test.
				tmpvar.addField("Sqmx0r4",new ObCharFld((sbyte)4,7,'c',"Sqmx0r4",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0r6",new ObCharFld((sbyte)4,7,'c',"Sqmx0r6",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0r8",new ObCharFld((sbyte)4,7,'c',"Sqmx0r8",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0ra",new ObCharFld((sbyte)4,7,'c',"Sqmx0ra",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0rc",new ObCharFld((sbyte)4,7,'c',"Sqmx0rc",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0re",new ObCharFld((sbyte)4,7,'c',"Sqmx0re",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0rg",new ObCharFld((sbyte)4,7,'c',"Sqmx0rg",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0s3",new ObCharFld((sbyte)4,1,'c',"Sqmx0s3",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx0xh",new ObCharFld((sbyte)4,32,'c',"Sqmx0xh",false,false,false,"",M_ObApp));
				return tmpvar;
			}
			/// <summary>
			/// The View's fields match the SELECT columns AAgA, AAbA and AAcA, sized 10, 25 and
			/// 1024, and AAcA is a blob field.
			/// </summary>
			public ObVariableX initvarAA8F_AA8F_View() {
				ObVariableX tmpvar = new ObVariableX(this,"varAA8F_AA8F_View");
				tmpvar.addField("AAgA",new ObCharFld((sbyte)5,10,'c',"AAgA",false,false,false,"",M_ObApp));
				tmpvar.addField("AAbA",new ObCharFld((sbyte)6,25,'c',"AAbA",false,false,false,"",M_ObApp));
				tmpvar.addField("AAcA",new ObBlobFld((sbyte)6,1024,0,'h',"AAcA","",M_ObApp));
				return tmpvar;
			}
		}
	}
	/// <summary>
	/// Input: the key of the row to delete; the output DataSet echoes it back with the status.
	/// </summary>
	[Serializable()]
	public sealed class AA8F_ObIn : ObVariableGroupX {
		protected AA8F_ObIn(SerializationInfo info,StreamingContext context) : base(info,context) {		}
		public AA8F_ObIn(ObFunction fnc) : base(VT_INPUT, fnc) {
			addVariable("AA8F_DeleteKey",initvarAA8F_AA8F_DeleteKey());
		}
		public AA8F_ObIn(ObApplication obapp) : base(obapp,VT_INPUT) {
			addVariable("AA8F_DeleteKey",initvarAA8F_AA8F_DeleteKey());
		}
		public AA8F_ObIn() : base(VT_INPUT, (ObFunction)null) {
			addVariable("AA8F_DeleteKey",initvarAA8F_AA8F_DeleteKey());
		}
		/// <summary>
		/// The single AAgA field is 10 characters, the same width as the View's key, and
		/// ObSbr_AA8F5 binds it into the WHERE clause.
		/// </summary>
		public ObVariableX initvarAA8F_AA8F_DeleteKey() {
			ObVariableX tmpvar = new ObVariableX(this,"varAA8F_AA8F_DeleteKey");
			tmpvar.addField("AAgA",new ObCharFld((sbyte)2,10,'c',"AAgA",false,false,false,"",M_ObApp));
			return tmpvar;
		}
	}
	/// <summary>
	/// The output group adds no variables in any of its constructors.
	/// </summary>
	[Serializable()]
	public sealed class AA8F_ObOut : ObVariableGroupX {
		protected AA8F_ObOut(SerializationInfo info,StreamingContext context) : base(info,context) {		}
		public AA8F_ObOut(ObFunction fnc) : base(VT_OUTPUT, fnc) {		}
		public AA8F_ObOut(ObApplication obapp) : base(obapp,VT_OUTPUT) {		}
		public AA8F_ObOut() : base(VT_OUTPUT, (ObFunction)null) {		}
	}
}
