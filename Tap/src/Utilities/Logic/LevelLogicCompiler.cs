/*
 * Loads level logic from a prebuilt assembly named after the level and placed next to the given
 * source file, then creates an instance of the first type that assembly holds.
 */
using System;
using System.IO;
using System.Reflection;

namespace Tap.Utilities.Logic
{
	public class LevelLogicCompiler
	{
		public ILevelLogic GetLevelLogic(string sourceCodeFile, string levelName)
		{
			var directoryPath = Path.GetDirectoryName(sourceCodeFile);
			var sourceCodeDLL = Path.Combine(directoryPath, levelName + ".dll");

			// For example, Levels/One.cs with level One looks for Levels/One.dll. A missing file,
			// or a first type that does not implement ILevelLogic, gives null.
			if (File.Exists(sourceCodeDLL))
			{
				var anAssembly = Assembly.LoadFrom(sourceCodeDLL);
				var type = anAssembly.GetTypes()[0];

				return Activator.CreateInstance(type) as ILevelLogic;
			}

			return null;
		}

		/// <summary>
		/// The interface name is matched ignoring case. The first matching type is created by full
		/// name; with no match the result is null.
		/// </summary>
		private object FindInterface(Assembly anAssembly, string interfaceName)
		{
			foreach (var type in anAssembly.GetTypes())
			{
				if (type.GetInterface(interfaceName, true) != null)
				{
					return anAssembly.CreateInstance(type.FullName);
				}
			}

			return null;
		}

		public void CompileLevelScriptsForXbox()
		{
		}
	}
}
