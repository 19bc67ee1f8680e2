/*
 * Lists five transaction isolation levels, None first, then four named levels.
 */
using System;

namespace Plex.Common.Configuration
{
	public enum TransactionIsolationLevel
	{
		None,
		ReadCommit,
		ReadUncommited,
		RepeatableRead,
		Serializable
	}
}
