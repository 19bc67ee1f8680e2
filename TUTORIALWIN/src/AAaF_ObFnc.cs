/*
 * Updates one row of table AA6V, located by column AAgA. Step AAaF1 blanks the status field
 * Sqmx0r8 in the local AAaF_Environment variable. Step AAaF5 then fetches the row whose AAgA
 * equals the input AAaF_UpdateKey into the local AAaF_View. Only if Sqmx0r8 is still blank
 * afterwards does step AAaF4 copy AAbA and AAcA from input AAaF_UpdateData into the view and run
 * an UPDATE keyed by the view's AAgA. Step AAaF2 then calls setReturn. After each database call
 * the view I/O status is written to Sqmx0r4 and copied into Sqmx0r8, so that field carries each
 * step's outcome forward.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObRTTypes;
namespace TUTORIALWIN {
	public sealed class AAaF_ObFnc : ObFunction {
		/// <summary>
		/// Seven-character field holding a space; it is the value step AAaF1 puts into the
		/// seven-character status Sqmx0r8, and step AAaF4 compares against it to decide whether to
		/// update.
		/// </summary>
		private ObCharFld m_obvalfld_0 = new ObCharFld(" ",7);
		/// <summary>
		/// These strings are lookup keys for getVariable and getField, so each must match a name
		/// given to addVariable or addField below; m_strFldSqmx0r8 and m_strVarSqmx0r8 hold the
		/// same name.
		/// </summary>
		public string m_strFldSqmx0r8 = "Sqmx0r8";
		public string m_strVarAAaF_Environment = "AAaF_Environment";
		public string m_strVarAAgA = "AAgA";
		public string m_strVarAAaF_View = "AAaF_View";
		public string m_strVarAAcA = "AAcA";
		public string m_strVarAAaF_UpdateData = "AAaF_UpdateData";
		public string m_strVarAAaF_UpdateKey = "AAaF_UpdateKey";
		public string m_strVarAAbA = "AAbA";
		public string m_strVarSqmx0r4 = "Sqmx0r4";
		public string m_strFldSqmx0rg = "Sqmx0rg";
		public string m_strFldSqmx0r6 = "Sqmx0r6";
		public string m_strVarSqmx0r8 = "Sqmx0r8";
		/// <summary>
		/// Installs the local group, names the function and registers AAgA as its key sequence.
		/// </summary>
		public AAaF_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr) {
			LocalVariable = new AAaF_ObDat(this);
			FunctionName = "Blob.Update.UpdateRow";
			setDBConnectionName("",false);
			setVioKeys();
		}
		/// <summary>
		/// Each of the three group properties builds its group on first access and returns the same
		/// instance afterwards.
		/// </summary>
		public override ObVariableGroupX InVariable {
			get {
				if (m_in == null) {
					m_in = new AAaF_ObIn(this);
				}
				return m_in;
			}
		}
		public override ObVariableGroupX OutVariable {
			get {
				if (m_out == null) {
					m_out = new AAaF_ObOut(this);
				}
				return m_out;
			}
		}
		public override ObVariableGroupX DatVariable {
			get {
				if (m_locVariable == null) {
					m_locVariable = new AAaF_ObDat(this);
				}
				return m_locVariable;
			}
		}
		/// <summary>
		/// AAgA is also the column both SQL statements filter on.
		/// </summary>
		public void setVioKeys() {
			ArrayList tmpList = new ArrayList();
			tmpList.Add("AAgA");
			KeySequencex = tmpList;
		}
		/// <summary>
		/// The three status properties map onto fields of AAaF_Environment: returned status to
		/// Sqmx0r6, returning status to Sqmx0r8, the same field the steps use as their running
		/// status, and call status to Sqmx0rg.
		/// </summary>
		public override ObCharFld ReturnedStatus {
			set {
				((AAaF_ObDat)DatVariable).getVariable(m_strVarAAaF_Environment).getField(m_strFldSqmx0r6).assign(value);
			}
		}
		public override ObCharFld ReturningStatus {
			get {
				return (ObCharFld)((AAaF_ObDat)DatVariable).getVariable(m_strVarAAaF_Environment).getField(m_strFldSqmx0r8);
			}
			set {
				((AAaF_ObDat)DatVariable).getVariable(m_strVarAAaF_Environment).getField(m_strFldSqmx0r8).assign(value);
			}
		}
		public override ObCharFld CallStatus {
			set {
				((AAaF_ObDat)DatVariable).getVariable(m_strVarAAaF_Environment).getField(m_strFldSqmx0rg).assign(value);
			}
		}
		/// <summary>
		/// Steps run as reset, fetch, update, return; a check after each stops the run once any
		/// step has called setReturn.
		/// </summary>
		public override void ObRun() {
			ObFunction tmpfunction = this;
			AAaF_ObDat locvar = (AAaF_ObDat)tmpfunction.DatVariable;
			ObSbr_AAaF1();
			if (hasReturned()) {
				return;
			}
			ObSbr_AAaF5();
			if (hasReturned()) {
				return;
			}
			ObSbr_AAaF4();
			if (hasReturned()) {
				return;
			}
			ObSbr_AAaF2();
			if (hasReturned()) {
				return;
			}
		}
		/// <summary>
		/// Starts each run from the blank status, so a status left by an earlier run cannot block
		/// the update step.
		/// </summary>
		private void ObSbr_AAaF1() {
			ObFunction tmpfunction = this;
			AAaF_ObDat locvar = (AAaF_ObDat)tmpfunction.DatVariable;
			((ObField)locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(m_obvalfld_0);
			return;
		}
		private void ObSbr_AAaF2() {
			ObFunction tmpfunction = this;
			AAaF_ObDat locvar = (AAaF_ObDat)tmpfunction.DatVariable;
			// Marks the function returned, which makes the following hasReturned check in ObRun
			// true.
			setReturn();
			return;
		}
		private void ObSbr_AAaF4() {
			ObFunction tmpfunction = this;
			AAaF_ObDat locvar = (AAaF_ObDat)tmpfunction.DatVariable;
			// A non-blank status here means the fetch step reported something other than the blank
			// value, and then neither the view nor the table is changed.
			if (((ObField)locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r8)).isNotEqual(m_obvalfld_0)) {
				return;
			}
			((ObField)locvar.getVariable(m_strVarAAaF_View).getAsObCharFldField(m_strVarAAbA)).assign(InVariable.getVariable(m_strVarAAaF_UpdateData).getAsObCharFldField(m_strVarAAbA));
			((ObField)locvar.getVariable(m_strVarAAaF_View).getAsObBlobFldField(m_strVarAAcA)).assign(InVariable.getVariable(m_strVarAAaF_UpdateData).getAsObBlobFldField(m_strVarAAcA));
			// Parameter order must follow the placeholders: AAbA and AAcA for the SET list, then
			// AAgA for the WHERE clause.
			ArrayList tmp_fldarr = new ArrayList();
			tmp_fldarr.Add(locvar.getVariable(m_strVarAAaF_View).getAsObCharFldField(m_strVarAAbA));
			tmp_fldarr.Add(locvar.getVariable(m_strVarAAaF_View).getAsObBlobFldField(m_strVarAAcA));
			// The key comes from the view as the fetch loaded it, not straight from the input key
			// variable.
			tmp_fldarr.Add(locvar.getVariable(m_strVarAAaF_View).getAsObCharFldField(m_strVarAAgA));
			ArrayList tmp_sql = new ArrayList(1);
			tmp_sql.Add("UPDATE AA6V SET AAbA=?, AAcA=? WHERE ( AAgA = ? ) ");
			DBMgr.updatex(tmp_sql,tmp_fldarr,this);
			// Records the update's I/O status, then copies it into Sqmx0r8 so ReturningStatus
			// reflects the update result.
			DBMgr.setViewIOStatusx(locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r4),this);
			((ObField)locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r4));
			return;
		}
		private void ObSbr_AAaF5() {
			ObFunction tmpfunction = this;
			AAaF_ObDat locvar = (AAaF_ObDat)tmpfunction.DatVariable;
			// The only bind parameter is the input key, matching the single placeholder in the
			// SELECT.
			ArrayList tmp_fldarr = new ArrayList();
			tmp_fldarr.Add(InVariable.getVariable(m_strVarAAaF_UpdateKey).getAsObCharFldField(m_strVarAAgA));
			ArrayList tmp_sql = new ArrayList(1);
			tmp_sql.Add("SELECT AAgA, AAbA, AAcA FROM AA6V WHERE ( AAgA = ? ) ORDER BY AAgA ");
			// Loads at most one matching row into the view's AAgA, AAbA and AAcA fields.
			DBMgr.fetchx(tmp_sql,tmp_fldarr,locvar.getVariable(m_strVarAAaF_View),1,this,global::ObRun.ObDatabase.ObDatabaseMgr.MinusOne);
			// The fetch status lands in Sqmx0r4 and is copied to Sqmx0r8, which step AAaF4 then
			// tests.
			DBMgr.setViewIOStatusx(locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r4),this);
			((ObField)locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r8)).assign(locvar.getVariable(m_strVarAAaF_Environment).getAsObCharFldField(m_strVarSqmx0r4));
			return;
		}
		/// <summary>
		/// Local group; every constructor adds the same two variables, AAaF_Environment and
		/// AAaF_View.
		/// </summary>
		internal sealed class AAaF_ObDat : ObVariableGroupX {
			public AAaF_ObDat(ObFunction fnc) : base(VT_LOCAL, fnc) {
				addVariable("AAaF_Environment", initvarAAaF_AAaF_Environment());
				addVariable("AAaF_View", initvarAAaF_AAaF_View());
			}
			public AAaF_ObDat(ObApplication obapp) : base(obapp,VT_LOCAL) {
				addVariable("AAaF_Environment", initvarAAaF_AAaF_Environment());
				addVariable("AAaF_View", initvarAAaF_AAaF_View());
			}
			public AAaF_ObDat() : base(VT_LOCAL, (ObFunction)null) {
				addVariable("AAaF_Environment", initvarAAaF_AAaF_Environment());
				addVariable("AAaF_View", initvarAAaF_AAaF_View());
			}
			public ObVariableX initvarAAaF_AAaF_Environment() {
				ObVariableX tmpvar = new ObVariableX(this,"varAAaF_AAaF_Environment");
				// Environment fields; the status fields Sqmx0r4 to Sqmx0rg are seven characters
				// wide, the same width as m_obvalfld_0.
				tmpvar.addField("Sqmx1ac",new ObCharFld((sbyte)4,1,'c',"Sqmx1ac",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1bm",new ObCharFld((sbyte)4,32,'c',"Sqmx1bm",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1bo",new ObCharFld((sbyte)4,32,'c',"Sqmx1bo",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1c9",new ObCharFld((sbyte)4,512,'c',"Sqmx1c9",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1e9",new ObCharFld((sbyte)4,7,'c',"Sqmx1e9",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1ed",new ObCharFld((sbyte)4,256,'c',"Sqmx1ed",false,true,false,"",M_ObApp));
				tmpvar.addField("Sqmx1eq",new ObCharFld((sbyte)4,1,'c',"Sqmx1eq",false,false,false,"",M_ObApp));
				tmpvar.addField("Sqmx1eu",new ObCharFld((sbyte)4,128,'c',"Sqmx1eu",false,true,false,"",M_ObApp));
				tmpvar.addField("Sqmx1g5",new ObCharFld((sbyte)4,32,'c',"Sqmx1g5",false,false,false,"",M_ObApp));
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
			public ObVariableX initvarAAaF_AAaF_View() {
				ObVariableX tmpvar = new ObVariableX(this,"varAAaF_AAaF_View");
				// View columns: AAgA is 10 characters, AAbA 25 characters and AAcA a 1024-sized
				// blob, the same sizes as the matching input fields.
				tmpvar.addField("AAgA",new ObCharFld((sbyte)5,10,'c',"AAgA",false,false,false,"",M_ObApp));
				tmpvar.addField("AAbA",new ObCharFld((sbyte)6,25,'c',"AAbA",false,false,false,"",M_ObApp));
				tmpvar.addField("AAcA",new ObBlobFld((sbyte)6,1024,0,'h',"AAcA","",M_ObApp));
				return tmpvar;
			}
		}
	}
	/// <summary>
	/// Input group holding the new column values and the key of the row to change.
	/// </summary>
	[Serializable()]
	public sealed class AAaF_ObIn : ObVariableGroupX {
		protected AAaF_ObIn(SerializationInfo info,StreamingContext context) : base(info,context) {		}
		public AAaF_ObIn(ObFunction fnc) : base(VT_INPUT, fnc) {			
			addVariable("AAaF_UpdateData",initvarAAaF_AAaF_UpdateData());
			addVariable("AAaF_UpdateKey",initvarAAaF_AAaF_UpdateKey());
		}
		public AAaF_ObIn(ObApplication obapp) : base(obapp,VT_INPUT) {			
			addVariable("AAaF_UpdateData",initvarAAaF_AAaF_UpdateData());
			addVariable("AAaF_UpdateKey",initvarAAaF_AAaF_UpdateKey());
		}
		public AAaF_ObIn() : base(VT_INPUT, (ObFunction)null) {			
			addVariable("AAaF_UpdateData",initvarAAaF_AAaF_UpdateData());
			addVariable("AAaF_UpdateKey",initvarAAaF_AAaF_UpdateKey());
		}
		public ObVariableX initvarAAaF_AAaF_UpdateData() {
			ObVariableX tmpvar = new ObVariableX(this,"varAAaF_AAaF_UpdateData");
			// Sizes match the view fields they are copied into during step AAaF4.
			tmpvar.addField("AAbA",new ObCharFld((sbyte)2,25,'c',"AAbA",false,false,false,"",M_ObApp));
			tmpvar.addField("AAcA",new ObBlobFld((sbyte)2,1024,0,'h',"AAcA","",M_ObApp));
			return tmpvar;
		}
		public ObVariableX initvarAAaF_AAaF_UpdateKey() {
			ObVariableX tmpvar = new ObVariableX(this,"varAAaF_AAaF_UpdateKey");
			// Ten-character key, the same width as the view's AAgA.
			tmpvar.addField("AAgA",new ObCharFld((sbyte)2,10,'c',"AAgA",false,false,false,"",M_ObApp));
			return tmpvar;
		}
	}
	/// <summary>
	/// Output group; none of its constructors add any variables.
	/// </summary>
	[Serializable()]
	public sealed class AAaF_ObOut : ObVariableGroupX {
		protected AAaF_ObOut(SerializationInfo info,StreamingContext context) : base(info,context) {		}
		public AAaF_ObOut(ObFunction fnc) : base(VT_OUTPUT, fnc) {		}
		public AAaF_ObOut(ObApplication obapp) : base(obapp,VT_OUTPUT) {		}
		public AAaF_ObOut() : base(VT_OUTPUT, (ObFunction)null) {		}
	}
}
