/*
 * Declares the input group of the blob function: a single variable AAeF_Input whose fields drive
 * ObRun. AAfA picks the operation, AAbA names the file and AAgA carries the key.
 */
using System;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObUtils;

namespace TUTORIALWIN
{
	[Serializable()]
	public sealed class AAeF_ObIn : ObVariableGroupX
	{
		/// <summary>
		/// Deserialization constructor for the [Serializable] type; unlike the other constructors,
		/// it registers no variable itself.
		/// </summary>
		protected AAeF_ObIn(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base (info, context)
		{
		}
		
		public AAeF_ObIn(ObFunction fnc)
			: base (VT_INPUT, fnc)
		{
			addVariable(@"AAeF_Input", initvarAAeF_AAeF_Input());
		}

		public AAeF_ObIn(ObApplication obapp)
			: base (obapp, VT_INPUT)
		{
			addVariable(@"AAeF_Input", initvarAAeF_AAeF_Input());
		}

		public AAeF_ObIn()
			: base (VT_INPUT, (ObFunction) null)
		{
			addVariable(@"AAeF_Input", initvarAAeF_AAeF_Input());
		}

		/// <summary>
		/// ObRun writes AAgA back after every call, and AAbA after codes "1", "2" and "4", so these
		/// fields also return results to the caller.
		/// </summary>
		public ObVariableX initvarAAeF_AAeF_Input()
		{
			ObVariableX obvariable = new ObVariableX(this, @"varAAeF_AAeF_Input");
			obvariable.addField(@"AAbA", new ObCharFld(((sbyte) 2), ((short) 25), 'c', @"AAbA", false, false, false, "", M_ObApp));
			obvariable.addField(@"AAfA", new ObCharFld(((sbyte) 1), ((short) 1), 'c', @"AAfA", false, false, false, "", M_ObApp));
			obvariable.addField(@"AAgA", new ObCharFld(((sbyte) 1), ((short) 10), 'c', @"AAgA", false, false, false, "", M_ObApp));
			return obvariable;

		}
	}
}
