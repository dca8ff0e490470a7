// Lets the Host's `editor` command drive a page of the example from standard input as a user would
// (the Host binds controls by SymbolPath; this one answers to "ui"):
//   ui = R,C text        type text into cell (row R, column C) of the page's grid and leave the cell
//   ui = select R[-R2]   select whole rows of the grid          ui = delete   press Delete in the grid
//   ui = type NAME text  type text into the text box or combo box NAME and leave it (its Validating runs; a refusal is shown)
//   show                 prints the page's controls (with the error an error provider shows beside one) and the grid's rows
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Hosting;
using Host;
using Syncfusion.Windows.Forms.Grid;

namespace ComponentsExample
{
    public class PageDriver : Control, ISymbolBoundControl
    {
        public PageDriver() { Visible = false; Name = "ui"; }

        public string SymbolPath => "ui";
        public bool IsBound { get; private set; }
        public void Bind(IEditorComponent pageComponent) => IsBound = true;

        GridControlBase Grid => FindAll<GridControlBase>(Parent).FirstOrDefault();

        static IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found)
                    yield return found;
                foreach (T inner in FindAll<T>(child))
                    yield return inner;
            }
        }

        public void EnterText(string text)
        {
            Result = null;
            string[] words = text.Split(new[] { ' ' }, 2);
            GridControlBase grid = Grid;
            if (words[0] == "type" && words.Length == 2)
            {
                string[] parts = words[1].Split(new[] { ' ' }, 2);
                var box = Parent.Controls.Find(parts[0], true).FirstOrDefault(c => c is TextBox || c is ComboBox);
                if (box == null) { Result = "no text box " + parts[0]; return; }
                box.Text = parts.Length > 1 ? parts[1] : string.Empty;
                // Leaving the box runs its Validating handlers; a refused value comes back as the editor's message.
                var leaving = new System.ComponentModel.CancelEventArgs();
                try { Raise(box, "OnValidating", leaving); }
                catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is PageValidationException)
                {
                    Result = "refused: " + ex.InnerException.Message;
                    return;
                }
                if (!leaving.Cancel)
                    Raise(box, "OnValidated", EventArgs.Empty);
            }
            else if (grid == null)
                Result = "no grid on this page";
            else if (words[0] == "select" && words.Length == 2)
            {
                string[] range = words[1].Split('-');
                GridCells.SelectRows(grid, int.Parse(range[0]), int.Parse(range[range.Length - 1]));
            }
            else if (words[0] == "delete")
                grid.ClearCells(grid.Selections.GetSelectedRows(true, false));
            else if (words[0].Contains(",") && words.Length >= 1)
            {
                string[] cell = words[0].Split(',');
                Result = GridCells.Enter(grid, int.Parse(cell[0]), int.Parse(cell[1]), words.Length > 1 ? words[1] : string.Empty);
            }
            else
                Result = "unknown input '" + text + "'";
        }

        string Result { get; set; }

        /// <summary>The error a SymbolValueErrorProvider of the page shows beside the control (read as the icon's tool tip is).</summary>
        string ErrorOf(Control control)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            string error = Parent.GetType().GetFields(flags).Where(f => f.FieldType.Name == "SymbolValueErrorProvider").Select(f => f.GetValue(Parent)).Where(p => p != null)
                .Select(p => (p.GetType().GetField("m_ErrorProvider", flags).GetValue(p) as ErrorProvider)?.GetError(control)).FirstOrDefault(e => !string.IsNullOrEmpty(e));
            return error == null ? "" : "  error: " + error;
        }

        static void Raise(Control control, string method, EventArgs args) =>
            typeof(Control).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { args });

        public string Describe()
        {
            var text = new StringBuilder(Result == null ? "" : "ui: " + Result + Environment.NewLine);
            foreach (Control control in FindAll<Control>(Parent).Where(c => c is TextBox || c is ComboBox || c is CheckBox || c is Button || (c is Label && c.Text.Length > 0)))
                if (!(control.Parent is GridControlBase))
                    text.AppendLine("  " + control.Name + " '" + control.Text + "'" + (control is CheckBox box ? (box.Checked ? " checked" : " unchecked") : "")
                        + (control.Enabled ? "" : " (disabled)") + (control.Visible ? "" : " (hidden)") + ErrorOf(control));
            GridControlBase grid = Grid;
            if (grid != null)
                GridCells.Describe(grid, text);
            return text.ToString().TrimEnd();
        }
    }
}
