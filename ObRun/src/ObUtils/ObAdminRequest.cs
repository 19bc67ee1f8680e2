/*
 * Describes an administrative request to a listener: a remote system name and port that callers
 * set, and a request type that only the three static factories assign, since RequestType has no
 * setter.
 */
using System;

namespace ObRun.ObUtils
{
	/// <summary>
	/// Administrative request sent to a listener.
	/// </summary>
	public sealed class ObAdminRequest
	{
		public enum ObAdminRequestType 
		{
			ListnerStatus = 0,
			PauseListner = 1,
			ResumeListner = 2
		}
		private String m_RemoteSystem;
		private int m_Port;
		/// <summary>
		/// Holds the enum's integer value, so a request made with the public constructor alone
		/// reads 0, the same as ListnerStatus.
		/// </summary>
		private int m_RequestType;

		public String RemoteSystem
		{
			get { return m_RemoteSystem; }
			set { m_RemoteSystem = value; }
		}
		public int Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}
		public int RequestType
		{
			get { return m_RequestType;}
		}

		public ObAdminRequest()
		{
		}		

		public static ObAdminRequest CreateObAdminRequestForListnerStatus()
		{
			ObAdminRequest oar = new ObAdminRequest();
			oar.m_RequestType = (int)ObAdminRequestType.ListnerStatus;
			return oar;
		}

		public static ObAdminRequest CreateObAdminRequestForPauseListner()
		{
			ObAdminRequest oar = new ObAdminRequest();
			oar.m_RequestType = (int)ObAdminRequestType.PauseListner;
			return oar;
		}

		public static ObAdminRequest CreateObAdminRequestForResumeListner()
		{
			ObAdminRequest oar = new ObAdminRequest();
			oar.m_RequestType = (int)ObAdminRequestType.ResumeListner;
			return oar;
		}
	}
}
