/*
 * Runs a paged read of up to 64 rows from table AA2V and copies each row into an output array.
 * ObRun calls four subroutines in a fixed order. AA3F1 resets the counters and status. AA3F4 opens
 * a query positioned at the caller's key, but only when the caller's Control flag asks for it.
 * AA3F5 fetches rows until the limit or a non-blank status. AA3F2 marks the function as returned.
 * The subroutines share state through the local variable groups FetchL, Environment and View, and
 * through the Control input, whose S5trh30 field ends up holding this call's row count.
 */
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObDatabase;

namespace TUTORIALWIN
{
	public sealed class AA3F_ObFnc : ObFunction
	{
		/// <summary>
		/// Constant values used for assignment and comparison: the counter step 1, the zero resets,
		/// the one-letter flags "Y", "N" and "O", and the seven-character status codes compared
		/// against Sqmx0r4.
		/// </summary>
		ObIntFld m_obvalfld_9 = new ObIntFld(1);
		ObIntFld m_obvalfld_2 = new ObIntFld(0);
		ObCharFld m_obvalfld_8 = new ObCharFld("INF", 7);
		ObCharFld m_obvalfld_6 = new ObCharFld("ERR", 7);
		ObCharFld m_obvalfld_5 = new ObCharFld("O", 1);
		ObCharFld m_obvalfld_4 = new ObCharFld("N", 1);
		ObLongFld m_obvalfld_3 = new ObLongFld(0);
		ObCharFld m_obvalfld_7 = new ObCharFld("LCK", 7);
		ObCharFld m_obvalfld_1 = new ObCharFld(" ", 7);
		ObCharFld m_obvalfld_0 = new ObCharFld("Y", 1);
		ObCharFld m_obvalfld_10 = new ObCharFld("EOV", 7);

		/// <summary>
		/// Lookup keys passed to getVariable and the getAs…Field calls; m_strFldSqmx0r8 and
		/// m_strVarSqmx0r8 hold the same text and address the same Environment field.
		/// </summary>
		public string m_strFldSqmx0r8 = "Sqmx0r8";
		public string m_strVarAA3F_Environment = "AA3F_Environment";
		public string m_strVarS5trh3x = "S5trh3x";
		public string m_strVarS5trh34 = "S5trh34";
		public string m_strVarAAgA = "AAgA";
		public string m_strVarAA3F_Position = "AA3F_Position";
		public string m_strVarAA3F_View = "AA3F_View";
		public string m_strVarAA3F_FetchL = "AA3F_FetchL";
		public string m_strVarAAcA = "AAcA";
		public string m_strVarSqmx0xh = "Sqmx0xh";
		public string m_strVarAA3F_Control = "AA3F_Control";
		public string m_strVarAAbA = "AAbA";
		public string m_strVarS5trh2n = "S5trh2n";
		public string m_strVarAA3F_FetchedData = "AA3F_FetchedData";
		public string m_strVarSqmx0r4 = "Sqmx0r4";
		public string m_strFldSqmx0rg = "Sqmx0rg";
		public string m_strVarS5trh9i = "S5trh9i";
		public string m_strVarS5trh30 = "S5trh30";
		public string m_strFldSqmx0r6 = "Sqmx0r6";
		public string m_strVarS5trh32 = "S5trh32";
		public string m_strVarSqmx0r8 = "Sqmx0r8";

		/// <summary>
		/// Builds the local data group, names the function, leaves the connection name empty and
		/// registers AAgA as its key list; CloseQueryOnExit is set to false.
		/// </summary>
		public AA3F_ObFnc(ObCallMgr obcallmgr) : base(obcallmgr)
		{
			LocalVariable = new AA3F_ObDat(this);
			FunctionName = "Blob.Fetch.BlockFetch";
			setDBConnectionName("", false);
			setVioKeys();
			CloseQueryOnExit = false;
		}
		/// <summary>
		/// Creates the input group on first access and returns that same instance afterwards, so
		/// values written to InVariable persist for the rest of the run.
		/// </summary>
		public override ObVariableGroupX InVariable
		{
			get
			{
				if (m_in==null)
				{
					m_in = new AA3F_ObIn(this);
				}

				return m_in;
			}
		}

		public override ObVariableGroupX OutVariable
		{
			get
			{
				if (m_out==null)
				{
					m_out = new AA3F_ObOut(this);
				}

				return m_out;
			}
		}

		/// <summary>
		/// Like InVariable and OutVariable, this creates the group lazily and reuses it; every
		/// subroutine reaches the shared local state through it.
		/// </summary>
		public override ObVariableGroupX DatVariable
		{
			get
			{
				if (m_locVariable==null)
				{
					m_locVariable = new AA3F_ObDat(this);
				}

				return m_locVariable;
			}
		}

		/// <summary>
		/// Supplies a one-element key list naming AAgA, the column the positioning query filters
		/// and orders on.
		/// </summary>
		public void setVioKeys()
		{
			System.Collections.ArrayList keys = new System.Collections.ArrayList();
			keys.Add("AAgA");
			KeySequencex = keys;
		}
		/// <summary>
		/// Routes the base class's status properties to Environment fields: ReturnedStatus writes
		/// Sqmx0r6, ReturningStatus reads and writes Sqmx0r8, and CallStatus writes Sqmx0rg.
		/// </summary>
		public override ObCharFld ReturnedStatus
		{
			set
			{
				((AA3F_ObDat)DatVariable).getVariable(m_strVarAA3F_Environment).getField(m_strFldSqmx0r6).assign(value);
			}
		}

		public override ObCharFld ReturningStatus
		{
			get
			{
				return (ObCharFld) ((AA3F_ObDat)DatVariable).getVariable(m_strVarAA3F_Environment).getField(m_strFldSqmx0r8);
			}
			set
			{
				((AA3F_ObDat)DatVariable).getVariable(m_strVarAA3F_Environment).getField(m_strFldSqmx0r8).assign(value);
			}
		}

		public override ObCharFld CallStatus
		{
			set
			{
				((AA3F_ObDat)DatVariable).getVariable(m_strVarAA3F_Environment).getField(m_strFldSqmx0rg).assign(value);
			}
		}


		/// <summary>
		/// After each subroutine, hasReturned is checked so that a setReturn inside it stops the
		/// remaining steps.
		/// </summary>
		public override void ObRun()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			ObSbr_AA3F1();
			if (hasReturned())
			{
				return;
			}

			// A new query is positioned only when Control.S5trh2n is "Y". Otherwise no SELECT is
			// issued in this call, and AA3F5 calls fetchNextx on the View as it already stands.
			if (((ObCharFld)InVariable.getVariable(this.m_strVarAA3F_Control).getAsObCharFldField(this.m_strVarS5trh2n)).isEqual(this.m_obvalfld_0))
			{
				ObSbr_AA3F4();
				if (hasReturned())
				{
					return;
				}
			}

			ObSbr_AA3F5();
			if (hasReturned())
			{
				return;
			}

			ObSbr_AA3F2();
			if (hasReturned())
			{
				return;
			}
		}


		void ObSbr_AA3F1()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			// Clears the returning status and the row counter S5trh34. It also zeroes
			// Control.S5trh30, so that field counts only the rows fetched in this call.
			dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_1);

			dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh34).assign(m_obvalfld_2);

			InVariable.getVariable(m_strVarAA3F_Control).getAsObLongFldField(m_strVarS5trh30).assign(m_obvalfld_3);

			// The fetch limit is stored as text and then cast into the integer S5trh32, giving the
			// loop bound 64.
			dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0xh).fromString("64");

			dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh32).castFrom(dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0xh));

			// Setting S5trh9i to "N" here means AA3F4's "not O" test passes on every run that
			// reaches it.
			dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh9i).assign(m_obvalfld_4);
		}


		/// <summary>
		/// Marks the function as returned; callers test hasReturned to unwind.
		/// </summary>
		void ObSbr_AA3F2()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			setReturn();
		}


		void ObSbr_AA3F4()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			// The SELECT runs only after AA3F8 sets S5trh9i to "Y", so the inner test succeeds
			// whenever this branch is entered.
			if (!dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh9i).isEqual(m_obvalfld_5))
			{
				ObSbr_AA3F8();
				if (hasReturned())
				{
					return;
				}

				if (dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh9i).isEqual(m_obvalfld_0))
				{
					// The single bind value is the caller's Position.AAgA, which fills the one
					// placeholder in the SQL below.
					System.Collections.ArrayList values_WHERE = new System.Collections.ArrayList();
					values_WHERE.Add(InVariable.getVariable(m_strVarAA3F_Position).getAsObCharFldField(m_strVarAAgA));
					System.Collections.ArrayList strSQLx = new System.Collections.ArrayList(1);
// Selects the key, AAbA and the blob AAcA for all rows whose key is at or after the given
// position, in key order, so the loop reads forward from that key.
strSQLx.Add("SELECT AAgA, AAbA, AAcA FROM AA2V WHERE ( ( AAgA >= ? ) ) ORDER BY AAgA ");

					DBMgr.positionx(strSQLx,values_WHERE,dat.getVariable(m_strVarAA3F_View), 1, this ,ObDatabaseMgr.MinusOne);
					// The I/O outcome of positioning is written into Sqmx0r4, which the branches
					// below inspect.
					DBMgr.setViewIOStatusx(dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4), this);
				}
			}

			// The status is copied to the returning status before it is classified. "ERR" ends the
			// run through setReturn. "LCK" just leaves this subroutine, so ObRun goes on to the
			// fetch loop. "INF" is cleared back to blank.
			dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
			if (dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4).isEqual(m_obvalfld_6))
			{
				ObSbr_AA3F2();
				if (hasReturned())
				{
					return;
				}
			}
			else if (dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4).isEqual(m_obvalfld_7))
			{
				return;
			}
			else if (dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4).isEqual(m_obvalfld_8))
			{
				dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(m_obvalfld_1);
			}
		}


		void ObSbr_AA3F5()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			// Loops while S5trh34 is less than S5trh32. Starting from 0 with a limit of 64, it
			// runs at most 64 times, and sooner if a fetch reports a non-blank status.
			while (dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh34).isLessThan(dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh32)))
			{
				ObSbr_AA3F6();
				if (hasReturned())
				{
					return;
				}

				// Only a blank status counts as a row; any other code, such as end of data or an
				// error, leaves the loop and keeps the status already copied to Sqmx0r8.
				if (dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4).isEqual(m_obvalfld_1))
				{
					ObSbr_AA3F7();
					if (hasReturned())
					{
						return;
					}

					// AA3F7 has just set S5trh3x to "Y", so each successful fetch is stored.
					if (dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh3x).isEqual(m_obvalfld_0))
					{
						// The counter is raised first and mirrored into Control.S5trh30, then used
						// minus one as the zero-based slot. For example, on the third row S5trh34
						// becomes 3, S5trh30 becomes 3, and the row goes into FetchedData[2].
						dat.getVariable(this.m_strVarAA3F_FetchL).getAsObIntFldField(this.m_strVarS5trh34).assign(dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh34).@add(m_obvalfld_9));
						InVariable.getVariable(m_strVarAA3F_Control).getAsObLongFldField(m_strVarS5trh30).assign(dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh34));
						dat.Output_AA3F_FetchedData_AA3F = dat.getVariable(m_strVarAA3F_FetchL).getAsObIntFldField(m_strVarS5trh34).toObIntFld().Value-1;

						// Copies the key, the 25-character AAbA and the blob AAcA from the View
						// into the same output slot.
						OutVariable.getVariableArray(m_strVarAA3F_FetchedData)[dat.Output_AA3F_FetchedData_AA3F].getAsObCharFldField(m_strVarAAgA).assign(dat.getVariable(m_strVarAA3F_View).getAsObCharFldField(m_strVarAAgA));

						OutVariable.getVariableArray(m_strVarAA3F_FetchedData)[dat.Output_AA3F_FetchedData_AA3F].getAsObCharFldField(m_strVarAAbA).assign(dat.getVariable(m_strVarAA3F_View).getAsObCharFldField(m_strVarAAbA));

						OutVariable.getVariableArray(m_strVarAA3F_FetchedData)[dat.Output_AA3F_FetchedData_AA3F].getAsObBlobFldField(m_strVarAAcA).assign(dat.getVariable(m_strVarAA3F_View).getAsObBlobFldField(m_strVarAAcA));
					}
				}
				else
				{
					return;
				}
			}
		}


		/// <summary>
		/// Fetches the next row into the View fields, records the outcome in Sqmx0r4 and copies it
		/// to the returning status, so ObRun's caller sees the last fetch result.
		/// </summary>
		void ObSbr_AA3F6()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			System.Collections.ArrayList vecValues = new System.Collections.ArrayList();
			DBMgr.fetchNextx(dat.getVariable(m_strVarAA3F_View), this, vecValues);
			DBMgr.setViewIOStatusx(dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4), this);
			dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r8).assign(dat.getVariable(m_strVarAA3F_Environment).getAsObCharFldField(m_strVarSqmx0r4));
		}


		void ObSbr_AA3F7()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh3x).assign(m_obvalfld_0);
		}


		/// <summary>
		/// Sets S5trh9i to "Y", which is the value AA3F4 tests to decide that the positioning query
		/// must run.
		/// </summary>
		void ObSbr_AA3F8()
		{
			AA3F_ObFnc fraIO = this;
			AA3F_ObFnc.AA3F_ObDat dat = (AA3F_ObDat)fraIO.DatVariable;
			InVariable.getVariable(m_strVarAA3F_Position).getAsObCharFldField(m_strVarAAgA).isEmpty();
			dat.getVariable(m_strVarAA3F_FetchL).getAsObCharFldField(m_strVarS5trh9i).assign(m_obvalfld_0);
		}

		/// <summary>
		/// Local data group holding four variables: Restrict (no fields), FetchL (loop flags and
		/// counters), Environment (status fields) and View (one fetched row).
		/// </summary>
		internal sealed class AA3F_ObDat : ObVariableGroupX
		{
			/// <summary>
			/// Current zero-based index into the FetchedData output array, recomputed from S5trh34
			/// on each stored row.
			/// </summary>
			public int Output_AA3F_FetchedData_AA3F;
			public int Output_AA3F_FetchedData_AA3F_save;

			/// <summary>
			/// All three constructors register the same four variables in the same order; they
			/// differ only in how the base group is bound.
			/// </summary>
			public AA3F_ObDat(ObFunction fnc) : base(ObVariableGroupX.VT_LOCAL, fnc)
			{
				addVariable("AA3F_Restrict", initvarAA3F_AA3F_Restrict());

				addVariable("AA3F_FetchL", initvarAA3F_AA3F_FetchL());

				addVariable("AA3F_Environment", initvarAA3F_AA3F_Environment());

				addVariable("AA3F_View", initvarAA3F_AA3F_View());

			}
			
			
			public AA3F_ObDat(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_LOCAL)
			{
				addVariable("AA3F_Restrict", initvarAA3F_AA3F_Restrict());

				addVariable("AA3F_FetchL", initvarAA3F_AA3F_FetchL());

				addVariable("AA3F_Environment", initvarAA3F_AA3F_Environment());

				addVariable("AA3F_View", initvarAA3F_AA3F_View());
			}

			public AA3F_ObDat() : base(ObVariableGroupX.VT_LOCAL, null)
			{
				addVariable("AA3F_Restrict", initvarAA3F_AA3F_Restrict());

				addVariable("AA3F_FetchL", initvarAA3F_AA3F_FetchL());

				addVariable("AA3F_Environment", initvarAA3F_AA3F_Environment());

				addVariable("AA3F_View", initvarAA3F_AA3F_View());
			}

			public ObVariableX initvarAA3F_AA3F_Restrict()
			{
				ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_Restrict");

				return thisVariable;
			}


			/// <summary>
			/// S5trh34 is the running row count and S5trh32 the limit. S5trh9i and S5trh3x are
			/// one-character flags driving AA3F4 and AA3F5.
			/// </summary>
			public ObVariableX initvarAA3F_AA3F_FetchL()
			{
				ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_FetchL");

				thisVariable.addField("S5trh9a", new ObCharFld((sbyte) 0, (short) 1, 'c', "S5trh9a", false, false, false, "", M_ObApp));

				thisVariable.addField("S5trh9i", new ObCharFld((sbyte) 0, (short) 1, 'c', "S5trh9i", false, false, false, "", M_ObApp));

				thisVariable.addField("S5trh34", new ObIntFld((sbyte) 0, (short) 4, (short) 0, 'p', "S5trh34", "", M_ObApp));

				thisVariable.addField("S5trh32", new ObIntFld((sbyte) 0, (short) 4, (short) 0, 'p', "S5trh32", "", M_ObApp));

				thisVariable.addField("S5trh3x", new ObCharFld((sbyte) 0, (short) 1, 'c', "S5trh3x", false, false, false, "", M_ObApp));


				return thisVariable;
			}


			/// <summary>
			/// Among these fields, Sqmx0r4 receives each I/O status and Sqmx0r8 holds the returning
			/// status. Sqmx0xh, 32 characters wide, holds the fetch limit as text before the cast.
			/// </summary>
			public ObVariableX initvarAA3F_AA3F_Environment()
			{
				ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_Environment");

				thisVariable.addField("Sqmx1ac", new ObCharFld((sbyte) 4, (short) 1, 'c', "Sqmx1ac", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1bm", new ObCharFld((sbyte) 4, (short) 32, 'c', "Sqmx1bm", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1bo", new ObCharFld((sbyte) 4, (short) 32, 'c', "Sqmx1bo", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1c9", new ObCharFld((sbyte) 4, (short) 512, 'c', "Sqmx1c9", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1e9", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx1e9", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1ed", new ObCharFld((sbyte) 4, (short) 256, 'c', "Sqmx1ed", false, true, false, "", M_ObApp));

				thisVariable.addField("Sqmx1eq", new ObCharFld((sbyte) 4, (short) 1, 'c', "Sqmx1eq", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx1eu", new ObCharFld((sbyte) 4, (short) 128, 'c', "Sqmx1eu", false, true, false, "", M_ObApp));

				thisVariable.addField("Sqmx1g5", new ObCharFld((sbyte) 4, (short) 32, 'c', "Sqmx1g5", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0r4", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0r4", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0r6", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0r6", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0r8", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0r8", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0ra", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0ra", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0rc", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0rc", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0re", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0re", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0rg", new ObCharFld((sbyte) 4, (short) 7, 'c', "Sqmx0rg", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0s3", new ObCharFld((sbyte) 4, (short) 1, 'c', "Sqmx0s3", false, false, false, "", M_ObApp));

				thisVariable.addField("Sqmx0xh", new ObCharFld((sbyte) 4, (short) 32, 'c', "Sqmx0xh", false, false, false, "", M_ObApp));


				return thisVariable;
			}


			/// <summary>
			/// Receives each fetched row. AAgA is 10 characters, the same length as the Position
			/// input key, AAbA is 25 characters, and AAcA is a blob field sized 1024.
			/// </summary>
			public ObVariableX initvarAA3F_AA3F_View()
			{
				ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_View");

				thisVariable.addField("AAgA", new ObCharFld((sbyte) 5, (short) 10, 'c', "AAgA", false, false, false, "", M_ObApp));

				thisVariable.addField("AAbA", new ObCharFld((sbyte) 6, (short) 25, 'c', "AAbA", false, false, false, "", M_ObApp));

				thisVariable.addField("AAcA", new ObBlobFld((sbyte) 6, (short) 1024, (short) 0, 'h', "AAcA", "", M_ObApp));


				return thisVariable;
			}


		}
	}
}
