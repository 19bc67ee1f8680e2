/*
 * Declares the output group of the blob function. Every constructor leaves it empty, and ObRun
 * returns its results through the input fields it writes back.
 */
using System;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObUtils;

namespace TUTORIALWIN
{
	[Serializable()]
	public sealed class AAeF_ObOut : ObVariableGroupX
	{
		protected AAeF_ObOut(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base (info, context)
		{
		}
		
		public AAeF_ObOut(ObFunction fnc)
			: base (VT_OUTPUT, fnc)
		{
		}

		public AAeF_ObOut(ObApplication obapp)
			: base (obapp, VT_OUTPUT)
		{
		}

		public AAeF_ObOut()
			: base (VT_OUTPUT, (ObFunction) null)
		{
		}
	}
}
