/*
 * Runs the installer in this process through its entry point and checks its exit codes. It also
 * checks the class's InprocServer32 registry key and the FAShellExt directory in the GAC.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

public class FASEInstTests
{
    const string ClassKey = @"HKEY_CLASSES_ROOT\CLSID\{5C0E7A1B-3D2F-4E8A-9B61-7F24C8D0A315}\InprocServer32";
    /// <summary>
    /// The GAC directory is found relative to the folder of the core library.
    /// </summary>
    static readonly string Gac = Path.GetDirectoryName(typeof(object).Assembly.Location) + "/../gac/FAShellExt";

    static int Run(params string[] args)
    {
        return AppDomain.CurrentDomain.ExecuteAssembly(typeof(FASEInst.FASEInst).Assembly.Location, args);
    }

    [Fact]
    public void InstallsAndUninstallsTheShellExtension()
    {
        // With no arguments the installer does nothing and returns 1.
        Assert.Equal(1, Run());
        Assert.Equal(0, Run("/i"));
        Assert.Equal("FAShellExt.ShellExtension", Registry.GetValue(ClassKey, "Class", null));
        Assert.True(Directory.Exists(Gac));
        Assert.Equal(0, Run("/uninstall"));
        Assert.Null(Registry.GetValue(ClassKey, "Class", null));
        Assert.False(Directory.Exists(Gac));
    }

    [Fact]
    public void FailuresReturnTheirCodes()
    {
        string notAnAssembly = Path.GetTempFileName();
        string noStrongName = typeof(FASEInstTests).Assembly.Location;
        // Exit codes: 2 for a missing file, 3 for an unknown switch, and 4 for a file that is not
        // an assembly. Uninstall failures return the negated code, -4 here.
        Assert.Equal(2, Run("/i", notAnAssembly + ".missing"));
        Assert.Equal(3, Run("/x", notAnAssembly));
        Assert.Equal(4, Run("/i", notAnAssembly));
        Assert.Equal(-4, Run("/u", notAnAssembly));
        // An assembly without a strong name can be registered but not placed in the GAC, so the
        // install returns 5.
        Assert.Equal(5, Run("/install", noStrongName));
        // Removes the COM keys that the install above wrote, and fails on the GAC.
        Assert.Equal(-5, Run("/u", noStrongName));
        File.Delete(notAnAssembly);
    }
}
