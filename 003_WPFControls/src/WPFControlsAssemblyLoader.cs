/*
 * Loads the executing assembly's referenced assemblies and, recursively, their references, down to
 * a fixed depth.
 */
using System.Reflection;

namespace WPFControls
{
	public class WPFControlsAssemblyLoader
	{
		public static void LoadAssemblies()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			const int recurslvl = 3;
			DoLoadAssemblyReferences(assembly, recurslvl);
		}

		private static void DoLoadAssemblyReferences(Assembly a, int remainingLevels) 
		{
			AssemblyName[] referencedAssemblyName = a.GetReferencedAssemblies();
			foreach (AssemblyName referencedAssembly in referencedAssemblyName) 
			{
				Assembly ra = Assembly.Load(referencedAssembly);
				// Starting from 3, calls run down to level -1. That last call still loads its
				// references but does not recurse, so loading reaches five hops deep.
				if (ra != null && ra != a && remainingLevels >= 0) 
					DoLoadAssemblyReferences(ra, remainingLevels - 1);
			}
			return;
		}
	}
}
