// Managed side of the stand-in for the user32 calls EnumChildWindows and SendMessage(EM_SETREADONLY)
// (user32.c, bin/libuser32.so; what it cannot do is said there): under Mono a window handle is a
// WinForms control's, found with Control.FromHandle. The Host registers it before a plug-in runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace User32StandIn
{
    public static class User32Windows
    {
        delegate IntPtr ChildHandler(IntPtr parent, int index);
        delegate int ReadOnlyHandler(IntPtr window, int readOnly);

        // Kept here: the native library calls them for the life of the program.
        static readonly ChildHandler s_Child = Child;
        static readonly ReadOnlyHandler s_ReadOnly = ReadOnly;

        [DllImport("user32")]
        static extern void user32_standin_register(ChildHandler child, ReadOnlyHandler readOnly);

        /// <summary>Registers with bin/libuser32.so; false where it is missing.</summary>
        public static bool Register()
        {
            try { user32_standin_register(s_Child, s_ReadOnly); return true; }
            catch (DllNotFoundException) { return false; }
            catch (EntryPointNotFoundException) { return false; }
        }

        /// <summary>The index-th created window below the parent, depth first (Mono's own parts of a control, e.g. a combo box's edit box, included); zero after the last.</summary>
        static IntPtr Child(IntPtr parent, int index)
        {
            Control control = Control.FromHandle(parent);
            List<Control> children = control == null ? new List<Control>() : Descendants(control).Where(c => c.IsHandleCreated).ToList();
            return index < children.Count ? children[index].Handle : IntPtr.Zero;
        }

        // Mono keeps a control's own parts (implicit controls) out of Controls; GetAllControls has them.
        static readonly System.Reflection.MethodInfo s_AllControls = typeof(Control.ControlCollection).GetMethod("GetAllControls", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        static IEnumerable<Control> Descendants(Control parent)
        {
            IEnumerable<Control> children = s_AllControls != null ? (Control[])s_AllControls.Invoke(parent.Controls, null) : parent.Controls.Cast<Control>();
            return children.SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        static int ReadOnly(IntPtr window, int readOnly)
        {
            if (!(Control.FromHandle(window) is TextBoxBase box))
                return 0;
            box.ReadOnly = readOnly != 0;
            return 1;
        }
    }
}
