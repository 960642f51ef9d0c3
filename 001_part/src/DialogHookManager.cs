/*
 * A designer-usable component that holds a set of dialog settings and switches a thread-level hook
 * through DialogHookModule. Each settings property only stores and returns its backing field
 * without checks, so any value is kept as given, including null for the reference types.
 * HookEnabled is the only member with logic. At run time it reads and changes the hook state kept
 * by DialogHookModule, while in design mode it only keeps a local flag. When enabling, this
 * instance is registered with the module before the hook is set. If the hook is already on,
 * registration is skipped.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

public class DialogHookManager : Component
{
    /// <summary>
    /// Holds HookEnabled's value only while DesignMode is true; at run time the getter ignores it
    /// and asks DialogHookModule instead.
    /// </summary>
    private bool _designModeHookEnabled;
    
    private int _timeOut;
    private bool _showTitleCountDown;
    private bool _autoClose;
    private bool _showCheckOption;
    private DialogResult _autoCloseResult;
    private bool _lastCheckState;
    private bool _centerWindow;
    private Font _textFont;
    private Icon _customIcon;
    private string _checkOptionText;
    private bool _checkOptionDefaultValue;
    private bool _disableButtons;
    private bool _disableCancel;
    
    public int TimeOut
    {
        get
        {
            return _timeOut;
        }
        set
        {
            _timeOut = value;
        }
    }
    public bool ShowTitleCountDown
    {
        // U1 marshals this bool as a single byte wherever it crosses an interop boundary; the same
        // attribute pair repeats on the other bool properties.
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _showTitleCountDown;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _showTitleCountDown = value;
        }
    }
    public bool AutoClose
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _autoClose;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _autoClose = value;
        }
    }
    public bool ShowCheckOption
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _showCheckOption;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _showCheckOption = value;
        }
    }
    public DialogResult AutoCloseResult
    {
        get
        {
            return _autoCloseResult;
        }
        set
        {
            _autoCloseResult = value;
        }
    }
    public bool LastCheckState
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _lastCheckState;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _lastCheckState = value;
        }
    }
    public bool CenterWindow
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _centerWindow;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _centerWindow = value;
        }
    }
    /// <summary>
    /// DefaultValue(null) tells the designer that null is the default, so a null font is not
    /// serialized as a set value.
    /// </summary>
    [DefaultValue(null)]
    public Font TextFont
    {
        get
        {
            return _textFont;
        }
        set
        {
            _textFont = value;
        }
    }
    [DefaultValue(null)]
    public Icon CustomIcon
    {
        get
        {
            return _customIcon;
        }
        set
        {
            _customIcon = value;
        }
    }
    [DefaultValue(null)]
    public string CheckOptionText
    {
        get
        {
            return _checkOptionText;
        }
        set
        {
            _checkOptionText = value;
        }
    }
    public bool CheckOptionDefaultValue
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _checkOptionDefaultValue;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _checkOptionDefaultValue = value;
        }
    }
    public bool DisableButtons
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _disableButtons;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _disableButtons = value;
        }
    }
    public bool DisableCancel
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            return _disableCancel;
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            _disableCancel = value;
        }
    }
    public bool HookEnabled
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // DesignMode is true only while the component is hosted in a designer, so editing a
            // form never touches the real hook state.
            if (!DesignMode)
            {
                return DialogHookModule.IsHookOn();
            }
            else
            {
                return _designModeHookEnabled;
            }
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (!DesignMode)
            {
                if (value)
                {
                    // When the hook is already on, this is skipped, so no second hook is set and
                    // the registered manager stays unchanged, even if it is another instance.
                    if (!DialogHookModule.IsHookOn())
                    {
                        // Registering first means the module already holds this manager by the
                        // time SetHook is called with the current thread's id.
                        DialogHookModule.SetDialogHookManager(this);
                        DialogHookModule.SetHook(DialogHookModule.GetCurrentThreadId());
                    }
                }
                else
                {
                    // Runs whether or not the hook is on, and unhooks before clearing the
                    // registered manager, the reverse of the enable order; the registration is
                    // cleared even if another instance made it.
                    DialogHookModule.UnHook();
                    DialogHookModule.ResetDialogHookManager();
                }
            }
            else
            {
                _designModeHookEnabled = value;
            }
        }
    }
}
