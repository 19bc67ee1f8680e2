/*
 * Looks up localised strings for an ObFunction through a ResourceManager built from a resource
 * base name and the assembly of the function's runtime type; the constructor loads it at once.
 */
using System;
using System.Resources;
using System.Reflection;
namespace ObRun.ObMain
{
	[Serializable()]
	public class ObResource
	{
        public ObApplication M_ObApp { get { return m_parent.M_ObApp; } }
		
		private ObFunction m_parent = null;
		private string m_fncimplname = null;
		private ResourceManager m_resources = null;
		
		public ObResource(string implname,ObFunction fnc)
		{
			m_fncimplname=implname;
			m_parent = fnc ;
			load();
		}
		
		public virtual void  clearReferences()
		{
			m_fncimplname = null;
			m_parent = null;
			m_resources.ReleaseAllResources();
		}
		
		public virtual void  load()
		{
			// The function's runtime type picks the assembly, so a derived function class defined
			// elsewhere finds its own resources.
			m_resources = new ResourceManager(m_fncimplname, ((Assembly) m_parent.GetType().Assembly));
		}
		
		public virtual System.String getValue(System.String key)
		{
			// A missing resource set throws here, which lets the caller retry with another base
			// name.
			return m_resources.GetString(key);
		}
	}
}
