using System.Drawing;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    #region helper class to simplify usage of controls in derived classes (e.g. grid related controls)

    /// <summary>
    /// A utility class to be used by controls to add some design support debugging.
    /// </summary>
    internal static class DesignModeHelper
    {
        /// <summary>
        /// Call this method from your grid based controls that are derived from the DDK providec grids
        /// to add some debugging support while you are in design mode.
        /// </summary>
        /// <param name="control">The control to use as parent</param>
        /// <param name="bkImage">The background image to show behind the control</param>
        public static void ShowDesignModeHintForGrids(Control control, Image bkImage)
        {
            ShowDesignModeHint(control, "Call Init() to configure the grid content.", bkImage);
        }

        /// <summary>
        /// Call this method from your  controls that are derived from the DDK providec controls
        /// to add some debugging support while you are in design mode.
        /// </summary>
        /// <param name="control">The control to use as parent</param>
        /// <param name="hintText">User defined text</param>
        /// <param name="bkImage">The background image to show behind the control</param>
        public static void ShowDesignModeHint(Control control, string hintText, Image bkImage)
        {
            // Outside design mode this does nothing, so the call can stay in runtime code.
            if (IsDesignMode(control))
            {
                var helpClass = new DesignerMockPicture();
                helpClass.BackColor = SystemColors.Control;
                helpClass.Dock = DockStyle.Fill;
                helpClass.Image = bkImage;
                helpClass.SizeMode = PictureBoxSizeMode.Normal;
                // The control's type name appears above the hint, so the designer shows which
                // control needs setup.
                helpClass.HintText = control.GetType().Name +"\n\r\n\r"+ hintText;
                // Dock Fill makes the hint cover the control's whole client area.
                control.Controls.Add(helpClass);
            }
        }

        /// <summary>
        /// Call this method from your controls that are derived from the DDK provided controls
        /// to add some debugging support while you are in design mode.
        /// </summary>
        /// <param name="control">The control to use as parent</param>
        /// <param name="hintText">User defined text</param>
        public static void ShowDesignModeHint(Control control, string hintText)
        {
            if (IsDesignMode(control))
            {
                // create the label showing the help message
                Label label = new Label();
                label.AutoSize = false;
                label.Font = new Font(label.Font.FontFamily, 12, FontStyle.Regular);
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.BackColor = SystemColors.Window;
                label.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
                label.BorderStyle = BorderStyle.FixedSingle;
                label.Dock = DockStyle.Fill;
                label.Text = control.GetType().Name + "\n\r" + hintText;
                control.Controls.Add(label);
            }
        }

        /// <summary>
        /// Queries wether the given control is in design mode
        /// </summary>
        /// <param name="control">The control to use as parent</param>
        public static bool IsDesignMode(Control control)
        {
            Control currentControl = control;
            while (currentControl != null)
            {
                // Control.DesignMode only checks the control's own site. Walking the parents also
                // catches controls nested inside a designed form.
                if (currentControl.Site != null && currentControl.Site.DesignMode)
                {
                    return true;
                }
                currentControl = currentControl.Parent;
            }

            // We are not designing.
            return false;
        }
    }
    #endregion

    #region private classes
    #region picture box derivation
    /// <summary>
    /// helper class that extends the <see cref="PictureBox"/> with a hint text that is shown on top of the picture
    /// </summary>
    internal class DesignerMockPicture : PictureBox
    {
        private Font m_Font;

        public DesignerMockPicture() : base()
        {
            // This font is owned by the picture box and released in Dispose.
            m_Font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Regular); 
        }

        public string HintText
        {
            get;
            set;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            // draw the help message    
            if (!string.IsNullOrEmpty(HintText))
            {
                // The text is drawn after the base paint, so it appears over the background image.
                TextRenderer.DrawText(pe.Graphics, HintText, m_Font, this.ClientRectangle, Color.Black, SystemColors.Window, TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Font.Dispose();
            }
            base.Dispose(disposing);
        }
    }
    #endregion
    #endregion
}
