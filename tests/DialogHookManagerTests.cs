/*
 * Checks that managers share one process-wide hook, so any manager can turn it off for all of
 * them. Also checks that a manager created on a design surface only stores HookEnabled.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using Xunit;

public class DialogHookManagerTests
{
    [Fact]
    public void ManagersShareOneHook()
    {
        var first = new DialogHookManager { HookEnabled = true };
        Assert.True(first.HookEnabled);
        var second = new DialogHookManager { HookEnabled = true };
        Assert.True(first.HookEnabled);
        second.HookEnabled = false;
        // first never turned the hook off, yet it reports false, because HookEnabled reflects the
        // shared hook.
        Assert.False(first.HookEnabled);
        Assert.False(second.HookEnabled);
    }

    [Fact]
    public void InDesignModeTheValueIsOnlyStored()
    {
        using (var surface = new DesignSurface(typeof(Form)))
        {
            var host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            var manager = (DialogHookManager)host.CreateComponent(typeof(DialogHookManager));
            manager.HookEnabled = true;
            Assert.True(manager.HookEnabled);
            // A new manager outside design mode reads false, which shows the designer's true value
            // never set the shared hook.
            Assert.False(new DialogHookManager().HookEnabled);
        }
    }
}
