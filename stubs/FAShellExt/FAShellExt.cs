// Stand-in for the FAShellExt shell extension, which is another product: a strong-named assembly
// with one COM-visible class, for FASEInst to install and uninstall.
using System.Runtime.InteropServices;

namespace FAShellExt
{
    [ComVisible(true), Guid("5C0E7A1B-3D2F-4E8A-9B61-7F24C8D0A315")]
    public class ShellExtension
    {
    }
}
