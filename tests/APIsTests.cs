/*
 * Runs the clipboard and common controls wrappers against the live system.
 */
using System;
using System.Runtime.InteropServices;
using PrileDex.External.APIs;
using Xunit;

public class APIsTests
{
    [DllImport("user32.dll")]
    static extern bool OpenClipboard(IntPtr hWnd);

    [DllImport("user32.dll")]
    static extern bool CloseClipboard();

    [Fact]
    public void ClearClipboardFailsWhileAnotherWindowHoldsIt()
    {
        Assert.True(APIsClipboard.ClearClipboard(IntPtr.Zero));
        // The clipboard is now held by another owner handle, so clearing it under IntPtr.Zero has
        // to fail until CloseClipboard.
        Assert.True(OpenClipboard((IntPtr)1));
        Assert.False(APIsClipboard.ClearClipboard(IntPtr.Zero));
        Assert.True(CloseClipboard());
    }

    [Fact]
    public void GetMajorVersionReadsTheVersionStructure()
    {
        // The test expects version 6 of the common controls library.
        Assert.Equal(6, APIsComctl32.GetMajorVersion());
    }
}
