/*
 * Holds a severity and message for one grid cell; the cell counts as flagged only when the
 * severity is not None and the message is not empty.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid {
  internal struct CellError {
    public CellError(ConstraintErrorSeverity severity, String message) : this() {
      Severity = severity;
      Message = message;
    }

    public ConstraintErrorSeverity Severity { get; private set; }

    public String Message { get; private set; }

    public Boolean HasErrorOrWarning {
      get {
        return Severity != ConstraintErrorSeverity.None && !String.IsNullOrEmpty(Message);
      }
    }
  }
}
