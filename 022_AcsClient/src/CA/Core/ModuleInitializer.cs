/*
 * When the module loads, registers a fallback on the default load context's Resolving event, which
 * runs after normal probing fails. The fallback loads a same-named assembly from the application
 * base directory, but only if the file's identity matches the request, its major version is 0, and
 * its product name is one of two accepted names.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Text;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace CA.Core;
internal static class ModuleInitializer {
	[ModuleInitializer]
	internal static void Initialize() {
		AssemblyLoadContext.Default.Resolving += OnDefaultOnResolving;
	}

	private static Assembly? OnDefaultOnResolving(AssemblyLoadContext context, AssemblyName name) {
		var dllFileName = Txt.I($"{name.Name}.dll");
		var dllPath = Path.Combine(AppContext.BaseDirectory, dllFileName);
		// For a request named Foo, the candidate is Foo.dll in the base directory. Returning null
		// leaves resolution to any other handlers, and otherwise the load fails.
		if (!ShouldLoadFromPath(name, dllPath)) {
			return null;
		}
		return context.LoadFromAssemblyPath(dllPath);
	}

	private static bool ShouldLoadFromPath(AssemblyName name, string dllPath) {
		if (!File.Exists(dllPath)) {
			return false;
		}
		var otherName = AssemblyName.GetAssemblyName(dllPath);
		if (!AssemblyName.ReferenceMatchesDefinition(name, otherName)) {
			return false;
		}
		// A file with no version also fails this test, because a null Major does not equal 0.
		if (otherName.Version?.Major != 0) {
			return false;
		}
		var productName = FileVersionInfo.GetVersionInfo(dllPath).ProductName;
		if (!string.Equals(productName, "TELVONEX Camera Station", StringComparison.Ordinal) &&
			!string.Equals(productName, "TELVONEX Camera Station Pro", StringComparison.Ordinal)) {
			return false;
		}
		return true;
	}
}
