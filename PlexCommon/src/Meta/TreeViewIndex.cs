/*
 * Lists seven tree view entries, four VS ones and three Java ones.
 */
namespace Plex.Common.Meta
{
	public enum TreeViewIndex
	{
		VS_Assembly,
		VS_Module,
		VS_Namespace,
		VS_Class,
		Java_Jar,
		Java_Package,
		Java_Method
	}
}
