/*
 * Declares an output variable group whose only variable is "AA3F_FetchedData", an array of 64
 * records, each holding a 10-character "AAgA", a 25-character "AAbA" and a 1024-sized blob "AAcA".
 * The three public constructors build and register the same array and differ only in how the base
 * group is bound.
 */
using System;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObDatabase;

namespace TUTORIALWIN
{
	[Serializable]
	public sealed class AA3F_ObOut : ObVariableGroupX
	{
		/// <summary>
		/// Adds no variables itself and leaves the group's contents to the base serialization
		/// constructor.
		/// </summary>
		protected AA3F_ObOut(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public AA3F_ObOut(ObFunction fnc) :
base(ObVariableGroupX.VT_OUTPUT, fnc)
		{
			// Each slot is created with its own fields. Slots past the returned count keep
			// whatever they held before, so callers should read only up to that count.
			ObVariableX[] tempvar_AA3F_AA3F_FetchedData = new ObVariableX[64];
			for (int i=0;i<64;i++)
			{
				// A separate call per slot, so no two of the 64 slots share field objects.
				tempvar_AA3F_AA3F_FetchedData[i] = initvarAA3F_AA3F_FetchedData();
			}
			addVariableArray("AA3F_FetchedData", tempvar_AA3F_AA3F_FetchedData);
		}
		
		
		public AA3F_ObOut(ObApplication obapp) :
base(obapp, ObVariableGroupX.VT_OUTPUT)
		{
			ObVariableX[] tempvar_AA3F_AA3F_FetchedData = new ObVariableX[64];
			for (int i=0;i<64;i++)
			{
				tempvar_AA3F_AA3F_FetchedData[i] = initvarAA3F_AA3F_FetchedData();
			}
			addVariableArray("AA3F_FetchedData", tempvar_AA3F_AA3F_FetchedData);
		}

		public AA3F_ObOut() : base(ObVariableGroupX.VT_OUTPUT, null)
		{
			ObVariableX[] tempvar_AA3F_AA3F_FetchedData = new ObVariableX[64];
			for (int i=0;i<64;i++)
			{
				tempvar_AA3F_AA3F_FetchedData[i] = initvarAA3F_AA3F_FetchedData();
			}
			addVariableArray("AA3F_FetchedData", tempvar_AA3F_AA3F_FetchedData);
		}

		public ObVariableX initvarAA3F_AA3F_FetchedData()
		{
			ObVariableX thisVariable = new ObVariableX(this, "varAA3F_AA3F_FetchedData");

			// Same name and length 10 as the input group's Position field "AAgA".
			thisVariable.addField("AAgA", new ObCharFld((sbyte) 3, (short) 10, 'c', "AAgA", false, false, false, "", M_ObApp));

			thisVariable.addField("AAbA", new ObCharFld((sbyte) 3, (short) 25, 'c', "AAbA", false, false, false, "", M_ObApp));

			thisVariable.addField("AAcA", new ObBlobFld((sbyte) 3, (short) 1024, (short) 0, 'h', "AAcA", "", M_ObApp));


			return thisVariable;
		}


	}
}
