using ObRun.ObMain;
using System.Data;

namespace ObRun.ObUtils {
	/// <summary>
	/// Static entry points for admin requests. Each call builds its own ObApplicationAdmin and
	/// clears its references before returning the result.
	/// </summary>
	public sealed class ObAdminApi {
		public ObAdminApi() {
		}
		/// <summary>
		/// Returns the status of the the listener service
		/// returns dataset with XID and its status
		/// </summary>
		/// <param name="obadminrequest"></param>
		/// <returns></returns>
		public static DataSet getListenerStatus(ObAdminRequest obadminrequest) 
		{
			// A new admin application is used per call, so no state carries over between requests.
			ObApplicationAdmin obapp = new ObApplicationAdmin();
			DataSet reqdata=obapp.getListenerStatus(obadminrequest);
			obapp.clearReferences();
			obapp=null;
			return reqdata;
		}


		/// <summary>
		/// Change the status of the listener
		/// </summary>
		/// <param name="obadminrequest"></param>
		/// <returns></returns>
		public static int ChangeListnerStatus(ObAdminRequest obadminrequest)
		{
			// The return code comes from ObApplicationAdmin unchanged.
			ObApplicationAdmin obapp=new ObApplicationAdmin();
			int returncode= obapp.ChangeListnerStatus(obadminrequest);
			obapp.clearReferences();
			obapp=null;
			return returncode;
		}
	}
}
