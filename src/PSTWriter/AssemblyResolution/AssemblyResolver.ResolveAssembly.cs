using System;
using System.IO;
using System.Reflection;

namespace AssemblyResolution
{
internal partial class AssemblyResolver
{
	/// <summary>
	/// The other part of the resolver (AssemblyResolver.cs registers it): finds an assembly the
	/// runtime could not, by its simple name, among those already resolved or beside the plug-in.
	/// </summary>
	private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
	{
		string strName = GetSimpleName(args.Name);
		// Lookup and load share one lock, so concurrent requests for a name load it once.
		lock (assemblyCache)
		{
			if (assemblyCache.ContainsKey(strName))
			{
				return (Assembly)assemblyCache[strName];
			}
			Assembly objAssembly = null;
			string strDir = Path.GetDirectoryName(typeof(AssemblyResolver).Assembly.Location);
			// ".dll" is tried before ".exe", and the first existing file wins.
			foreach (string strExt in new string[] { ".dll", ".exe" })
			{
				string strPath = Path.Combine(strDir, strName + strExt);
				if (File.Exists(strPath))
				{
					objAssembly = Assembly.LoadFrom(strPath);
					break;
				}
			}
			// Misses are not cached, so later requests search again.
			if (objAssembly != null)
			{
				assemblyCache[strName] = objAssembly;
			}
			return objAssembly;
		}
	}
}
}
