// Stand-in for System.EnterpriseServices.Internal.Publish, which Mono does not implement: COM
// registration goes to Mono's registry as regasm /codebase writes it, and the GAC is Mono's, through
// its gacutil. Only the members FASEInst calls; each throws when it fails.
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace System.EnterpriseServices.Internal {
	public class Publish {
		public void RegisterAssembly(string AssemblyPath) {
			Assembly a = Assembly.LoadFrom(AssemblyPath);
			foreach (Type t in ComClasses(a)) {
				using (RegistryKey k = Registry.ClassesRoot.CreateSubKey(ClassKey(t) + "\\InprocServer32")) {
					k.SetValue("", "mscoree.dll");
					k.SetValue("Class", t.FullName);
					k.SetValue("Assembly", a.FullName);
					k.SetValue("CodeBase", a.CodeBase);
				}
			}
		}

		public void UnRegisterAssembly(string AssemblyPath) {
			foreach (Type t in ComClasses(Assembly.LoadFrom(AssemblyPath)))
				Registry.ClassesRoot.DeleteSubKeyTree(ClassKey(t), false);
		}

		public void GacInstall(string AssemblyPath) {
			Gacutil("-i \"" + AssemblyPath + "\"", "Installed ");
		}

		public void GacRemove(string AssemblyPath) {
			Gacutil("-u " + AssemblyName.GetAssemblyName(AssemblyPath).Name, "uninstalled = 1");
		}

		static string ClassKey(Type t) {
			return "CLSID\\{" + t.GUID.ToString().ToUpper() + "}";
		}

		static bool ComVisible(ICustomAttributeProvider p, bool otherwise) {
			object[] a = p.GetCustomAttributes(typeof(ComVisibleAttribute), false);
			return a.Length == 0 ? otherwise : ((ComVisibleAttribute)a[0]).Value;
		}

		// The classes COM can create: public, visible to COM, not abstract, with a public default constructor.
		static IEnumerable<Type> ComClasses(Assembly a) {
			foreach (Type t in a.GetExportedTypes())
				if (t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && ComVisible(t, ComVisible(a, true)))
					yield return t;
		}

		// Throws unless gacutil exits with 0 and its output holds the words of success.
		static void Gacutil(string args, string success) {
			ProcessStartInfo si = new ProcessStartInfo("gacutil", args) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process p = Process.Start(si)) {
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				if (p.ExitCode != 0 || !output.Contains(success))
					throw new InvalidOperationException(output);
			}
		}
	}
}
