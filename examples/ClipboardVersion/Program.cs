/*
 * Prints the result of clearing the clipboard and the major version of the common controls
 * library.
 */
using System;
using PrileDex.External.APIs;

class Program
{
    static void Main()
    {
        Console.WriteLine("Clipboard cleared: {0}", APIsClipboard.ClearClipboard(IntPtr.Zero));
        Console.WriteLine("Common controls major version: {0}", APIsComctl32.GetMajorVersion());
    }
}
