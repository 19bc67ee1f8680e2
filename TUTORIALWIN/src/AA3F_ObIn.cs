/*
 * Defines the serializable input group: a Position key that sets where the query starts and a
 * Control block. Control holds the one-character "Y" flag that asks for repositioning, plus a
 * numeric field that the function overwrites with the count of rows fetched in the call. Each
 * non-serialization constructor registers both variables in the same order.
 */
using System;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObDatabase;

namespace TUTORIALWIN
{
	[Serializable]
	public sealed class AA3F_ObIn : ObVariableGroupX
	{
		/// <summary>
		/// Rebuilds the group from serialized data through the base constructor and adds no
		/// variables itself.
		/// </summary>
		protected AA3F_ObIn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public AA3F_ObIn(ObFunction fnc) : base(ObVariableGroupX.VT_INPUT, fnc)
		{
			addVariable("AA3F_Position", initvarAA3F_AA3F_Position());

			addVariable("AA3F_Control", initvarAA3F_AA3F_Control());

		}
		
		
		public AA3F_ObIn(ObApplication obapp) : base(obapp, ObVariableGroupX.VT_INPUT)
		{
			addVariable("AA3F_Position", initvarAA3F_AA3F_Position());

			addVariable("AA3F_Control", initvarAA3F_AA3F_Control());
		}

		public AA3F_ObIn() : base(ObVariableGroupX.VT_INPUT, null)
		{
			addVariable("AA3F_Position", initvarAA3F_AA3F_Position());

			addVariable("AA3F_Control", initvarAA3F_AA3F_Control());
		}

		public ObVariableX initvarAA3F_AA3F_Position()
		{
			ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_Position");

			// A 10-character key, bound as the lower limit of the positioning query.
			thisVariable.addField("AAgA", new ObCharFld((sbyte) 1, (short) 10, 'c', "AAgA", false, false, false, "", M_ObApp));


			return thisVariable;
		}


		public ObVariableX initvarAA3F_AA3F_Control()
		{
			ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_Control");

			// S5trh2n is the reposition flag; S5trh30 is a long field of 9 digits that holds the
			// row count.
			thisVariable.addField("S5trh2n", new ObCharFld((sbyte) 1, (short) 1, 'c', "S5trh2n", false, false, false, "", M_ObApp));

			thisVariable.addField("S5trh30", new ObLongFld((sbyte) 2, (short) 9, (short) 0, 'p', "S5trh30", "", M_ObApp));


			return thisVariable;
		}


	}
}
