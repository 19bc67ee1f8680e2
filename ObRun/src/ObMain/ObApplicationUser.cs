using System;
using ObRun.ObUtils;
namespace ObRun.ObMain
{
	/// <summary>
	/// Application class that writes its messages and exceptions to the console.
	/// </summary>
	public sealed class ObApplicationUser:ObApplication
	{
		///* Constructors ********************************
		/// <summary> Initializes a new instance of the ObApplicationUser class.</summary>
		public ObApplicationUser()
		{
			// This registers the application with ObApplication, then loads options, then sets the
			// locale. The locale is set after the options are loaded.
			init();
		}
		/// <summary> 
		/// Initializes a new instance of the ObApplicationUser class for the given environment.
		/// </summary>
		public ObApplicationUser(System.String environment)
		{
			// The environment is assigned before init so that the options load for that
			// environment.
			Environment2 = environment;
			init();
		}
		///*End of Constructors . *********************************
		
		static ObApplicationUser()
		{
		}

		/// <summary> Registers the application, loads its options and sets its locale.</summary>
		public void  init()
		{
			ObApplication.addApp(this);
			loadOptions();
			setLocale();
		}
		
		/// <summary> Clears the references of the parent class and removes the application.
		/// 
		/// </summary>
		public override void  clearReferences()
		{
			base.clearReferences();
			// The application is removed from ObApplication after the base references are cleared.
			ObApplication.removeApp();
		}
		override public void handleExceptionx(System.Exception e)
		{
			WriteStackTracex(e);
		}
		
		/// <summary> Writes exception trace to System.Console</summary>
		public override void  WriteStackTracex(System.Exception throwable)
		{
			System.Console.Out.WriteLine(throwable.Message);
			System.Console.Out.WriteLine(throwable.StackTrace);
		}
		
		/// <summary>
		/// The severity is ignored. Every message goes to standard output.
		/// </summary>
		public override void  logMessage(int severity, System.String error)
		{
			System.Console.Out.WriteLine(error);
		}
		
		public override void  logMessage(int severity, System.String error, int messageType)
		{
			logMessage(severity, error);
		}
		
		public override void  logMessage(int severity, System.String error, System.String client)
		{
			logMessage(severity, error);
		}
	}
}
