/*
 * Runs one of four blob operations chosen by the input field AAfA. Each operation fills the input
 * group of another function, runs it through the call manager and copies fields back into this
 * function's groups. Codes "1" and "2" first load a file from the Blobs folder into the local blob
 * field, then pass it with the name and key fields to AA9F or AAaF. Code "3" passes only the key
 * to AA8F. Code "4" passes the key to AA5F and writes the fetched blob to a file in the output
 * folder. Every file name goes through PathInFolder before use, and the local Environment variable
 * backs the status properties.
 */
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObUtils;

namespace TUTORIALWIN
{
	public sealed class AAeF_ObFnc : ObFunction
	{
		/// <summary>
		/// Comparison values for AAfA: each holds the code one higher than its suffix, so
		/// m_obvalfld_0 matches "1" and m_obvalfld_3 matches "4".
		/// </summary>
		private ObCharFld m_obvalfld_1 = new ObCharFld("2", 1);
		private ObCharFld m_obvalfld_0 = new ObCharFld("1", 1);
		private ObCharFld m_obvalfld_3 = new ObCharFld("4", 1);
		private ObCharFld m_obvalfld_2 = new ObCharFld("3", 1);
		/// <summary>
		/// Lookup keys for getVariable and getField. Each must equal a name registered with
		/// addVariable or addField in the group it is used on, whether here or in the AA5F, AA8F,
		/// AA9F or AAaF groups.
		/// </summary>
		public string m_strFldSqmx0r8 = "Sqmx0r8";
		public string m_strVarAAeF_blob = "AAeF_blob";
		public string m_strVarAAgA = "AAgA";
		public string m_strVarAAfA = "AAfA";
		public string m_strVarAAeF_Input = "AAeF_Input";
		public string m_strVarAAeF_Environment = "AAeF_Environment";
		public string m_strVarAAaF_UpdateData = "AAaF_UpdateData";
		public string m_strVarAA9F_InsertData = "AA9F_InsertData";
		public string m_strVarAAcA = "AAcA";
		public string m_strVarAA5F_FetchKey = "AA5F_FetchKey";
		public string m_strVarAAaF_UpdateKey = "AAaF_UpdateKey";
		public string m_strVarAAbA = "AAbA";
		public string m_strVarAA8F_DeleteKey = "AA8F_DeleteKey";
		public string m_strVarAA5F_FetchedData = "AA5F_FetchedData";
		public string m_strFldSqmx0rg = "Sqmx0rg";
		public string m_strFldSqmx0r6 = "Sqmx0r6";

		/// <summary>
		/// The local group built here holds the blob and Environment variables that ObRun and the
		/// status properties read.
		/// </summary>
		public AAeF_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr)
		{
			AAeF_ObDat aaef_obdat = new AAeF_ObDat(this);
			LocalVariable = aaef_obdat;
			FunctionName = "Blob.TestBlobServer";
		}

		/// <summary>
		/// Created on first read and reused afterwards, so values assigned to the input group
		/// persist across reads of this property.
		/// </summary>
		public override ObVariableGroupX InVariable
		{
			get
			{
				if (m_in == null)
				{
					m_in = new AAeF_ObIn(this);
				}
				return m_in;
			}
		}

		/// <summary>
		/// Built lazily like InVariable; ObRun never touches this group.
		/// </summary>
		public override ObVariableGroupX OutVariable
		{
			get
			{
				if (m_out == null)
				{
					m_out = new AAeF_ObOut(this);
				}
				return m_out;
			}
		}

		/// <summary>
		/// If m_locVariable is still null, a new AAeF_ObDat is built here. ObRun casts the result
		/// to AAeF_ObDat, so a group of another type would make that cast throw.
		/// </summary>
		public override ObVariableGroupX DatVariable
		{
			get
			{
				if (m_locVariable == null)
				{
					m_locVariable = new AAeF_ObDat(this);
				}
				return m_locVariable;
			}
		}

		/// <summary>
		/// The status setters update fields of the local Environment variable through assign:
		/// ReturnedStatus sets Sqmx0r6, ReturningStatus sets Sqmx0r8 and CallStatus sets Sqmx0rg.
		/// </summary>
		public override ObCharFld ReturnedStatus
		{
			set {
                (DatVariable.getVariable(m_strVarAAeF_Environment).getField(m_strFldSqmx0r6)).assign(value);
                    }
		}

		/// <summary>
		/// Of the three status properties, only this one also has a getter.
		/// </summary>
		public override ObCharFld ReturningStatus
		{
			get
			{
				return (ObCharFld) (DatVariable.getVariable(m_strVarAAeF_Environment).getField(m_strFldSqmx0r8));
			}
			set {
                (DatVariable.getVariable(m_strVarAAeF_Environment).getField(m_strFldSqmx0r8)).assign(value);
                    }
		}

		public override ObCharFld CallStatus
		{
			set {
                (DatVariable.getVariable(m_strVarAAeF_Environment).getField(m_strFldSqmx0rg)).assign(value);
                    }
		}

		/// <summary>
		/// Dispatches on AAfA with four separate if statements rather than else-if, so a code
		/// outside "1" to "4" runs no branch and changes no field.
		/// </summary>
		public override void ObRun()
		{
			AAeF_ObDat obFunction;
			obFunction = (AAeF_ObDat) DatVariable;

			// Code "1": load the named file from the Blobs folder, then hand blob, name and key to
			// AA9F.
			if (InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAfA).isEqual(m_obvalfld_0))
			{
				// PathInFolder throws if the name resolves outside the folder, and ReadAllBytes
				// throws if the file is missing. Either exception ends ObRun before AA9F is
				// reached.
				obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA).Value = System.IO.File.ReadAllBytes(PathInFolder("C:\\_PlexBlob\\Resource\\Blobs\\", @InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA).Value));
				// AA9F_ObIn is filled before it is passed to getObRunnable, so the called function
				// sees these values.
				getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObBlobFldField(m_strVarAAcA).assign(obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA));
				getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAbA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA));
				getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAgA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA));
				// A null runnable skips the call, but the copy-back below still runs, so the
				// fields receive the values just written to AA9F_ObIn.
				ObRunnable aobrunnable1 = this.getCallMgr().getObRunnable(this, getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn"), getObVariableGroupX(@"TUTORIALWIN.AA9F_ObOut"), @"TUTORIALWIN.AA9F_ObFnc", "External", "C#", "");
				if (aobrunnable1 != null)
				{
					// In every branch, ObPostRun follows ObRun on the same runnable.
					aobrunnable1.ObRun();
					aobrunnable1.ObPostRun();
				}
				// Results are read back from AA9F's input group, not its output group, so changes
				// the called function makes there reach the local blob and the caller's AAgA and
				// AAbA.
				obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA).assign(getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObBlobFldField(m_strVarAAcA));
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA).assign(getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAgA));
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA).assign(getObVariableGroupX(@"TUTORIALWIN.AA9F_ObIn").getVariable(m_strVarAA9F_InsertData).getAsObCharFldField(m_strVarAAbA));
			}

			// Code "2": same flow as code "1" but through AAaF, with the key in UpdateKey and the
			// blob and name in UpdateData.
			if (InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAfA).isEqual(m_obvalfld_1))
			{
				obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA).Value = System.IO.File.ReadAllBytes(PathInFolder("C:\\_PlexBlob\\Resource\\Blobs\\", @InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA).Value));
				getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateKey).getAsObCharFldField(m_strVarAAgA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA));
				getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateData).getAsObBlobFldField(m_strVarAAcA).assign(obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA));
				getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateData).getAsObCharFldField(m_strVarAAbA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA));
				ObRunnable aobrunnable2 = this.getCallMgr().getObRunnable(this, getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn"), getObVariableGroupX(@"TUTORIALWIN.AAaF_ObOut"), @"TUTORIALWIN.AAaF_ObFnc", "External", "C#", "");
				if (aobrunnable2 != null)
				{
					aobrunnable2.ObRun();
					aobrunnable2.ObPostRun();
				}
				// As with AA9F, the copy-back comes from AAaF_ObIn: the key from UpdateKey, and
				// the blob and name from UpdateData.
				obFunction.getVariable(m_strVarAAeF_blob).getAsObBlobFldField(m_strVarAAcA).assign(getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateData).getAsObBlobFldField(m_strVarAAcA));
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA).assign(getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateKey).getAsObCharFldField(m_strVarAAgA));
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA).assign(getObVariableGroupX(@"TUTORIALWIN.AAaF_ObIn").getVariable(m_strVarAAaF_UpdateData).getAsObCharFldField(m_strVarAAbA));
			}

			// Code "3": only the key AAgA goes to AA8F. No file is read, and the blob and name
			// fields are left alone.
			if (InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAfA).isEqual(m_obvalfld_2))
			{
				getObVariableGroupX(@"TUTORIALWIN.AA8F_ObIn").getVariable(m_strVarAA8F_DeleteKey).getAsObCharFldField(m_strVarAAgA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA));
				ObRunnable aobrunnable3 = this.getCallMgr().getObRunnable(this, getObVariableGroupX(@"TUTORIALWIN.AA8F_ObIn"), getObVariableGroupX(@"TUTORIALWIN.AA8F_ObOut"), @"TUTORIALWIN.AA8F_ObFnc", "External", "C#", "");
				if (aobrunnable3 != null)
				{
					aobrunnable3.ObRun();
					aobrunnable3.ObPostRun();
				}
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA).assign(getObVariableGroupX(@"TUTORIALWIN.AA8F_ObIn").getVariable(m_strVarAA8F_DeleteKey).getAsObCharFldField(m_strVarAAgA));
			}

			// Code "4": fetch by key through AA5F, then write the fetched blob to disk under the
			// fetched name.
			if (InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAfA).isEqual(m_obvalfld_3))
			{
				getObVariableGroupX(@"TUTORIALWIN.AA5F_ObIn").getVariable(m_strVarAA5F_FetchKey).getAsObCharFldField(m_strVarAAgA).assign(InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA));
				ObRunnable aobrunnable4 = this.getCallMgr().getObRunnable(this, getObVariableGroupX(@"TUTORIALWIN.AA5F_ObIn"), getObVariableGroupX(@"TUTORIALWIN.AA5F_ObOut"), @"TUTORIALWIN.AA5F_ObFnc", "External", "C#", "");
				if (aobrunnable4 != null)
				{
					aobrunnable4.ObRun();
					aobrunnable4.ObPostRun();
				}
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAgA).assign(getObVariableGroupX(@"TUTORIALWIN.AA5F_ObIn").getVariable(m_strVarAA5F_FetchKey).getAsObCharFldField(m_strVarAAgA));
				// The file name and bytes come from AA5F_ObOut, so the file is named by the
				// fetched record, not by the caller's AAbA. FileMode.Create replaces an existing
				// file of that name. If the runnable was null, the file is still written from
				// whatever AA5F_ObOut already holds.
				System.IO.FileStream outputFile = new System.IO.FileStream(PathInFolder("C:\\_PlexBlob\\Resource\\OutPutByPlex.NET\\", @getObVariableGroupX(@"TUTORIALWIN.AA5F_ObOut").getVariable(m_strVarAA5F_FetchedData).getAsObCharFldField(m_strVarAAbA).Value), System.IO.FileMode.Create, System.IO.FileAccess.Write);
				// Writes the whole blob from offset 0 for the array's full length; for example, a
				// 2048-byte blob writes 2048 bytes.
				outputFile.Write(getObVariableGroupX(@"TUTORIALWIN.AA5F_ObOut").getVariable(m_strVarAA5F_FetchedData).getAsObBlobFldField(m_strVarAAcA).Value, 0, getObVariableGroupX(@"TUTORIALWIN.AA5F_ObOut").getVariable(m_strVarAA5F_FetchedData).getAsObBlobFldField(m_strVarAAcA).Value.Length);
				outputFile.Close();
				// After the write, the caller's AAbA is set to the fetched name, so it names the
				// file just created.
				InVariable.getVariable(m_strVarAAeF_Input).getAsObCharFldField(m_strVarAAbA).assign(getObVariableGroupX(@"TUTORIALWIN.AA5F_ObOut").getVariable(m_strVarAA5F_FetchedData).getAsObCharFldField(m_strVarAAbA));
			}
		}

		/// <summary>
		/// Resolves fileName against folder and throws UnauthorizedAccessException when the result
		/// lies outside it. GetFullPath removes ".." segments before the prefix test; for example,
		/// "..\x.bin" under C:\_PlexBlob\Resource\Blobs\ becomes C:\_PlexBlob\Resource\x.bin and
		/// throws. An absolute fileName replaces the folder in Path.Combine and fails the same
		/// test. The folder's trailing backslash stays in basePath, so a sibling such as Blobs2
		/// also fails the case-insensitive prefix test.
		/// </summary>
		private static string PathInFolder(string folder, string fileName)
		{
			string basePath = System.IO.Path.GetFullPath(folder);
			string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, fileName));
			if (!fullPath.StartsWith(basePath, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new System.UnauthorizedAccessException("File name resolves outside the folder " + basePath);
			}
			return fullPath;
		}

		/// <summary>
		/// Local variable group. AAeF_blob holds the blob field AAcA used by codes "1" and "2", and
		/// AAeF_Environment holds the status fields. All three constructors register the same two
		/// variables, so lookups by name work whichever constructor built the group.
		/// </summary>
		internal sealed class AAeF_ObDat : ObVariableGroupX
		{
			public AAeF_ObDat(ObFunction fnc)
				: base (VT_LOCAL, fnc)
			{
				addVariable(@"AAeF_blob", initvarAAeF_AAeF_blob());
				addVariable(@"AAeF_Environment", initvarAAeF_AAeF_Environment());
			}

			public AAeF_ObDat(ObApplication obapp)
				: base (obapp, VT_LOCAL)
			{
				addVariable(@"AAeF_blob", initvarAAeF_AAeF_blob());
				addVariable(@"AAeF_Environment", initvarAAeF_AAeF_Environment());
			}

			public AAeF_ObDat()
				: base (VT_LOCAL, (ObFunction) null)
			{
				addVariable(@"AAeF_blob", initvarAAeF_AAeF_blob());
				addVariable(@"AAeF_Environment", initvarAAeF_AAeF_Environment());
			}

			/// <summary>
			/// Builds the AAeF_blob variable with its single blob field AAcA, the field that
			/// ReadAllBytes fills in ObRun.
			/// </summary>
			public ObVariableX initvarAAeF_AAeF_blob()
			{
				ObVariableX obvariable = new ObVariableX(this, @"varAAeF_AAeF_blob");
				obvariable.addField(@"AAcA", new ObBlobFld(((sbyte) 0), ((short) 1024), 0, 'h', @"AAcA", "", M_ObApp));
				return obvariable;

			}

			/// <summary>
			/// Builds AAeF_Environment. Sqmx0r6, Sqmx0r8 and Sqmx0rg must stay registered under
			/// these names, because the status properties fetch them through getField. ObRun itself
			/// reads none of these fields.
			/// </summary>
			public ObVariableX initvarAAeF_AAeF_Environment()
			{
				ObVariableX obvariable = new ObVariableX(this, @"varAAeF_AAeF_Environment");
				obvariable.addField(@"Sqmx1ac", new ObCharFld(((sbyte) 4), ((short) 1), 'c', @"Sqmx1ac", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1bm", new ObCharFld(((sbyte) 4), ((short) 32), 'c', @"Sqmx1bm", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1bo", new ObCharFld(((sbyte) 4), ((short) 32), 'c', @"Sqmx1bo", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1c9", new ObCharFld(((sbyte) 4), ((short) 512), 'c', @"Sqmx1c9", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1e9", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx1e9", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1ed", new ObCharFld(((sbyte) 4), ((short) 256), 'c', @"Sqmx1ed", false, true, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1eq", new ObCharFld(((sbyte) 4), ((short) 1), 'c', @"Sqmx1eq", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1eu", new ObCharFld(((sbyte) 4), ((short) 128), 'c', @"Sqmx1eu", false, true, false, "", M_ObApp));
				obvariable.addField(@"Sqmx1g5", new ObCharFld(((sbyte) 4), ((short) 32), 'c', @"Sqmx1g5", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0r4", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0r4", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0r6", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0r6", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0r8", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0r8", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0ra", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0ra", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0rc", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0rc", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0re", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0re", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0rg", new ObCharFld(((sbyte) 4), ((short) 7), 'c', @"Sqmx0rg", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0s3", new ObCharFld(((sbyte) 4), ((short) 1), 'c', @"Sqmx0s3", false, false, false, "", M_ObApp));
				obvariable.addField(@"Sqmx0xh", new ObCharFld(((sbyte) 4), ((short) 32), 'c', @"Sqmx0xh", false, false, false, "", M_ObApp));
				return obvariable;

			}
		}
	}
}
