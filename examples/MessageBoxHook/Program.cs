/*
 * Shows a Yes/No box with a ten second countdown in its title. It answers No on timeout and prints
 * the final state of the added check box.
 */
using System;
using System.Windows.Forms;

class Program
{
    [STAThread]
    static void Main()
    {
        var manager = new DialogHookManager { TimeOut = 10, ShowTitleCountDown = true, AutoClose = true,
            AutoCloseResult = DialogResult.No, ShowCheckOption = true, CheckOptionText = "Do not ask again" };
        manager.HookEnabled = true;
        DialogResult result = MessageBox.Show("Save the changes?", "Example", MessageBoxButtons.YesNo);
        // LastCheckState is written when the box is destroyed, which happens before Show returns.
        Console.WriteLine("Result: {0}, check box: {1}", result, manager.LastCheckState);
        manager.HookEnabled = false;
    }
}
