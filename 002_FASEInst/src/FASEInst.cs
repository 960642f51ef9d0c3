/*
 * Registers an assembly for COM and installs it into the global assembly cache, or undoes both,
 * through the Publish helper from System.EnterpriseServices.Internal. Main builds a usage banner
 * from its own file version, resolves the target path, checks the file exists, then acts on the
 * first argument. Exit codes tell the outcome: 0 success, 1 usage, 2 missing file, 3 unknown
 * option, 4/5 install failures and -4/-5 uninstall failures.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.EnterpriseServices.Internal;

namespace FASEInst {
	public class FASEInst {
		[STAThread()]
		static int Main(string[] args) {

			// The first module's full path is the running executable, which gives both the version
			// and the default DLL folder.
			string ExePath = Assembly.GetExecutingAssembly().
				GetModules(false)[0].FullyQualifiedName;
			string ExeDir = Path.GetDirectoryName(ExePath);
			FileVersionInfo fv = FileVersionInfo.GetVersionInfo(ExePath);
			// Build part is zero-padded, so build 12 prints "Build 0012".
			string ver = String.Format("v{0}.{1} Build {2}", fv.FileMajorPart,
				fv.FileMinorPart, fv.FileBuildPart.ToString().PadLeft(4, '0'));

			if (args.Length == 0 || 
				(args.Length == 1 && args[0] == "/?") ||
				(args.Length == 1 && args[0] == "/help")) {
				Console.WriteLine("FAShellExt Installation Utility {0}", ver);
				Console.WriteLine(
					"Copyright (c) 2005-2006 Quasafen Software. All rights reserved.");
				Console.WriteLine("");
				Console.WriteLine("Syntax: FASEInst <Option> [Assembly Path]");
				Console.WriteLine("Options:");
				Console.WriteLine("\t/i or /install\t\tInstall FAShellExt");
				Console.WriteLine("\t/u or /uninstall\tUninstall FAShellExt");
				Console.WriteLine("\t/? or /help\t\tDisplay this usage message");
				Console.WriteLine("");
				return 1;
			}

			string AssemblyPath = "";
			// Extra arguments are rejoined with spaces, so "/i C:\My Ext.dll" becomes "C:\My
			// Ext.dll".
			if (args.Length == 1)
				AssemblyPath = Path.Combine(ExeDir, "FAShellExt.dll");
			else
				AssemblyPath = String.Join(" ", args, 1, args.Length - 1);
			// This check precedes option validation, so a bad option with a missing file returns
			// 2, not 3.
			if (!File.Exists(AssemblyPath)) {
				Console.WriteLine("Failure: Assembly file not found.");
				return 2;
			}

			if (String.Compare(args[0], "/install", true) == 0 ||
				String.Compare(args[0], "/i", true) == 0) {
				Publish p = new Publish();
				try {
					// A COM registration failure returns before the GAC step runs.
					p.RegisterAssembly(AssemblyPath);
				} catch {
					Console.WriteLine("Failure: Could not register assembly for COM.");
					return 4;
				}
				try {
					p.GacInstall(AssemblyPath);
				} catch {
					Console.WriteLine("Failure: Could not install assembly into GAC.");
					return 5;
				}
				Console.WriteLine("Success: Assembly successfully installed.");
				return 0;
			}

			if (String.Compare(args[0], "/uninstall", true) == 0 ||
				String.Compare(args[0], "/u", true) == 0) {
				Publish p = new Publish();
				try {
					p.UnRegisterAssembly(AssemblyPath);
				} catch {
					Console.WriteLine("Failure: Could not unregister assembly for COM.");
					return -4;
				}
				try {
					p.GacRemove(AssemblyPath);
				} catch {
					Console.WriteLine("Failure: Could not uninstall assembly from GAC.");
					return -5;
				}
				Console.WriteLine("Success: Assembly successfully uninstalled.");
				return 0;
			}

			Console.WriteLine("Failure: Invalid parameters specified.");
			return 3;
		}
	}
}
