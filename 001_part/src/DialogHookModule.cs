/*
 * Lets a set of dialog settings reshape every window of class "#32770" that a thread opens. A
 * WH_CBT hook is set on one thread, and the manager is set separately. The first time such a
 * window is activated while a manager is set, Apply reads the manager's current settings and
 * changes the window. Apply returns a cleanup action, which is stored under the window handle.
 * When that window is destroyed, the hook removes the entry and runs the action. All of this state
 * is static, so every caller shares one hook, one manager and one table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The process-wide state behind DialogHookManager: one WH_CBT hook on one thread, and the manager
/// whose settings it applies to each message box when the box is first activated.
/// </summary>
internal static class DialogHookModule
{
    private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

    private struct RECT { public int Left, Top, Right, Bottom; }

    const int WH_CBT = 5, HCBT_DESTROYWND = 4, HCBT_ACTIVATE = 5;
    const int WM_SETFONT = 0x30, WM_GETFONT = 0x31, BM_GETCHECK = 0xF0, BM_SETCHECK = 0xF1, STM_SETICON = 0x170;
    const int IDCANCEL = 2, IDICON = 0x14, IDTEXT = 0xFFFF, IDCHECK = 0x7FFF, CHECK_HEIGHT = 24;
    const int CHECK_STYLE = 0x50010003; // WS_CHILD | WS_VISIBLE | WS_TABSTOP | BS_AUTOCHECKBOX
    const int GW_OWNER = 4, SC_CLOSE = 0xF060, MF_GRAYED = 1;
    const uint SWP_NOSIZE = 1, SWP_NOMOVE = 2, SWP_NOZORDER = 4;

    private static IntPtr _hook;
    private static DialogHookManager _manager;
    // Kept in a field so that the delegate the hook calls is never collected.
    private static readonly HookProc _hookProc = HookCallback;
    // What to do when each box that the hook has set up is destroyed.
    private static readonly Dictionary<IntPtr, Action> _onDestroy = new Dictionary<IntPtr, Action>();

    [DllImport("kernel32.dll")] public static extern int GetCurrentThreadId();
    [DllImport("user32.dll", EntryPoint = "SetWindowsHookExW")] static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);
    [DllImport("user32.dll")] static extern bool UnhookWindowsHookEx(IntPtr hhk);
    [DllImport("user32.dll")] static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetClassName(IntPtr hWnd, StringBuilder text, int count);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern bool SetWindowText(IntPtr hWnd, string text);
    [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr CreateWindowEx(int exStyle, string className, string text, int style,
        int x, int y, int width, int height, IntPtr parent, IntPtr id, IntPtr instance, IntPtr param);
    [DllImport("user32.dll")] static extern IntPtr GetDlgItem(IntPtr hDlg, int id);
    [DllImport("user32.dll")] static extern bool EnableWindow(IntPtr hWnd, bool enable);
    [DllImport("user32.dll")] static extern bool EndDialog(IntPtr hDlg, IntPtr result);
    [DllImport("user32.dll")] static extern IntPtr GetSystemMenu(IntPtr hWnd, bool revert);
    [DllImport("user32.dll")] static extern bool EnableMenuItem(IntPtr hMenu, int id, int flags);
    [DllImport("user32.dll")] static extern IntPtr GetWindow(IntPtr hWnd, int cmd);
    [DllImport("user32.dll")] static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
    [DllImport("user32.dll")] static extern bool GetClientRect(IntPtr hWnd, out RECT rect);
    [DllImport("user32.dll")] static extern bool SetWindowPos(IntPtr hWnd, IntPtr after, int x, int y, int width, int height, uint flags);
    [DllImport("gdi32.dll")] static extern bool DeleteObject(IntPtr hObject);

    public static bool IsHookOn()
    {
        return _hook != IntPtr.Zero;
    }

    /// <summary>
    /// No module handle is passed, so the hook works only as a hook for one thread, and threadId
    /// must be a thread of this process, such as the result of GetCurrentThreadId().
    /// </summary>
    public static void SetHook(int threadId)
    {
        _hook = SetWindowsHookEx(WH_CBT, _hookProc, IntPtr.Zero, threadId);
    }

    public static void UnHook()
    {
        // Returning early makes a second call, or a call with no hook set, do nothing.
        if (_hook == IntPtr.Zero) return;
        UnhookWindowsHookEx(_hook);
        _hook = IntPtr.Zero;
    }

    public static void SetDialogHookManager(DialogHookManager manager)
    {
        _manager = manager;
    }

    public static void ResetDialogHookManager()
    {
        _manager = null;
    }

    private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
    {
        // For both HCBT_ACTIVATE and HCBT_DESTROYWND, wParam is the window handle, which is why it
        // serves as the dictionary key.
        Action done;
        var className = new StringBuilder(32);
        // A window is activated again each time the user switches back to it, so the ContainsKey
        // test keeps Apply to one run per window.
        if (nCode == HCBT_ACTIVATE && _manager != null && !_onDestroy.ContainsKey(wParam) &&
            GetClassName(wParam, className, className.Capacity) > 0 && className.ToString() == "#32770")
        {
            _onDestroy[wParam] = Apply(wParam, _manager);
        }
        else if (nCode == HCBT_DESTROYWND && _onDestroy.TryGetValue(wParam, out done))
        {
            // The entry is removed before the action runs, so it is gone even if the action
            // throws.
            _onDestroy.Remove(wParam);
            done();
        }
        return CallNextHookEx(_hook, nCode, wParam, lParam);
    }

    /// <summary>
    /// Applies the manager's settings, as they are now, to a box; returns what to do when it is destroyed.
    /// </summary>
    private static Action Apply(IntPtr box, DialogHookManager manager)
    {
        RECT rect, client;
        IntPtr check = IntPtr.Zero, font = IntPtr.Zero, cancel = IntPtr.Zero;
        Timer timer = null;
        if (manager.ShowCheckOption)
        {
            // The box grows by the check box's height, and the check box takes the new room at its foot.
            GetWindowRect(box, out rect);
            // The client rectangle is read before the resize, so client.Bottom marks where the new
            // room begins.
            GetClientRect(box, out client);
            SetWindowPos(box, IntPtr.Zero, 0, 0, rect.Right - rect.Left, rect.Bottom - rect.Top + CHECK_HEIGHT, SWP_NOMOVE | SWP_NOZORDER);
            check = CreateWindowEx(0, "Button", manager.CheckOptionText, CHECK_STYLE, 12, client.Bottom, client.Right - 24,
                CHECK_HEIGHT - 4, box, (IntPtr)IDCHECK, IntPtr.Zero, IntPtr.Zero);
            // WM_GETFONT returns the dialog's own font, so the check box matches the other text.
            SendMessage(check, WM_SETFONT, SendMessage(box, WM_GETFONT, IntPtr.Zero, IntPtr.Zero), IntPtr.Zero);
            SendMessage(check, BM_SETCHECK, (IntPtr)(manager.CheckOptionDefaultValue ? 1 : 0), IntPtr.Zero);
        }
        IntPtr owner = GetWindow(box, GW_OWNER);
        if (manager.CenterWindow && owner != IntPtr.Zero)
        {
            RECT outer;
            GetWindowRect(owner, out outer);
            // The rectangle is read again after any resize above, so the taller size is the one
            // that gets centred. Example: if the owner spans 0 to 800 and the box is 200 wide, x
            // is (0 + 800 - 200) / 2 = 300.
            GetWindowRect(box, out rect);
            SetWindowPos(box, IntPtr.Zero, (outer.Left + outer.Right - rect.Right + rect.Left) / 2,
                (outer.Top + outer.Bottom - rect.Bottom + rect.Top) / 2, 0, 0, SWP_NOSIZE | SWP_NOZORDER);
        }
        if (manager.TextFont != null)
        {
            // ToHfont creates a new GDI font owned here; the cleanup action deletes it. lParam 1
            // asks the control to redraw.
            font = manager.TextFont.ToHfont();
            SendMessage(GetDlgItem(box, IDTEXT), WM_SETFONT, font, (IntPtr)1);
        }
        if (manager.CustomIcon != null)
        {
            SendMessage(GetDlgItem(box, IDICON), STM_SETICON, manager.CustomIcon.Handle, IntPtr.Zero);
        }
        if (manager.DisableCancel)
        {
            // The handle is kept so that the countdown's button loop skips Cancel and never
            // enables it again.
            cancel = GetDlgItem(box, IDCANCEL);
            EnableWindow(cancel, false);
            EnableMenuItem(GetSystemMenu(box, false), SC_CLOSE, MF_GRAYED);
        }
        if (manager.TimeOut > 0)
        {
            // The settings are copied now, so changing the manager later does not affect a box
            // that is already open.
            int left = manager.TimeOut;
            bool countDown = manager.ShowTitleCountDown, autoClose = manager.AutoClose, disableButtons = manager.DisableButtons;
            IntPtr result = (IntPtr)(int)manager.AutoCloseResult;
            var caption = new StringBuilder(256);
            // The caption is read once, so each tick rebuilds it from the plain title rather than
            // adding one suffix after another.
            GetWindowText(box, caption, caption.Capacity);
            // Runs now and then each second; the run after the last second ends the count.
            EventHandler tick = delegate
            {
                // With a TimeOut of 3, the title reads "T (3)", "T (2)", "T (1)" and then plain
                // "T".
                if (countDown) SetWindowText(box, left > 0 ? string.Format("{0} ({1})", caption, left) : caption.ToString());
                for (int id = 1; id <= 11; id++) // IDOK to IDCONTINUE
                {
                    IntPtr button = GetDlgItem(box, id);
                    // While the count is above zero the buttons stay disabled; they are enabled on
                    // the tick where left reaches 0.
                    if (disableButtons && button != IntPtr.Zero && button != cancel) EnableWindow(button, left == 0);
                }
                // The decrement comes after the test, so the tick at 0 falls through. Stop and
                // close therefore happen about TimeOut seconds after activation.
                if (left-- > 0) return;
                timer.Stop();
                if (autoClose) EndDialog(box, result);
            };
            timer = new Timer { Interval = 1000 };
            timer.Tick += tick;
            // This first call runs at once, with left above zero, so it returns before it would
            // touch the timer. It sets the title and buttons before the first tick.
            tick(null, EventArgs.Empty);
            timer.Start();
        }
        // HCBT_DESTROYWND arrives before the window is destroyed, so the check box can still be
        // read here.
        return delegate
        {
            if (timer != null) timer.Dispose();
            if (check != IntPtr.Zero) manager.LastCheckState = SendMessage(check, BM_GETCHECK, IntPtr.Zero, IntPtr.Zero) == (IntPtr)1;
            if (font != IntPtr.Zero) DeleteObject(font);
        };
    }
}
