/*
 * Lists twenty language values ending with Unknown; Entity.GetFunctionsByLanguage filters by one.
 */
namespace Plex.Common.Meta
{
	public enum LanguageSys
	{
		RPG400,
		RPGIV,
		SQLRPG400,
		SQLRPGIV,
		WinC,
		HPUXC,
		ODBC,
		Oracle,
		WinNTC,
		ODBCWinNT,
		OracleWinNT,
		Java,
		JDBC,
		CSharp,
		SMS,
		COOLPlex,
		AllFusionPlex,
		DDS,
		JDBCOracle,
		Unknown
	}
}
