using System.Windows.Forms;
using System.Drawing;

namespace EvvaLio
{
 /// <summary>
 /// A flow panel with a transparent background that does all of its own painting double-buffered.
 /// </summary>
 public class DBFlowPanel:FlowLayoutPanel
 {
    // Required designer variable.
    private System.ComponentModel.Container components = null;

    public DBFlowPanel()
    {
       InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      try
      {
         if (disposing && components != null)
         {
            components.Dispose();
         }
      }
      finally
      {
         // Runs even if disposing the components throws, so base cleanup is never skipped.
         base.Dispose(disposing);
      }
    }


    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.BackColor = System.Drawing.Color.Transparent;
        this.SetStyle(ControlStyles.UserPaint, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    }
    #endregion

 }

}
