using System;
using System.Windows.Forms;
using System.ComponentModel;


namespace WCtrDotNetControls
{
    /// <summary>
    /// CreateParams with nullified Parent pointer
    /// gives firm control over TTS_TOPMOST style
    /// when used via designer.
    /// </summary>
    public class NoParentToolTip : ToolTip
    {
        public NoParentToolTip(IContainer cont) : base(cont)
        {
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                // Clearing the parent handle means the native tooltip window is created without an
                // owner, so the topmost style set by the designer is kept as given.
                ret.Parent = IntPtr.Zero;
                return ret;
            }
        }

    }
}
