// Stand-in for the instrument method editor's rule between two values of a page
// (Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.BinaryConstraintController): while a
// constraint between the two controllers' values fails, the first value carries the constraint's
// message as its constraint error and the page does not validate.
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>A rule on two numbers (first, second) and the message shown while it fails.</summary>
    public class BinaryConstraint
    {
        public BinaryConstraint(Func<double, double, bool> constraint, string errorMessage)
        {
            Constraint = constraint ?? throw new ArgumentNullException(nameof(constraint));
            ErrorMessage = errorMessage;
        }

        public Func<double, double, bool> Constraint { get; }
        public string ErrorMessage { get; }
    }

    public class BinaryConstraintController
    {
        public static readonly Func<double, double, bool> GreaterOrEqualConstraint = (first, second) => first >= second;

        readonly PropertyStepController m_First, m_Second;
        string m_Error;

        public BinaryConstraintController(IEditorComponent component, ISymbol symbol, PropertyStepController first, PropertyStepController second)
        {
            Symbol = symbol;
            m_First = first ?? throw new ArgumentNullException(nameof(first));
            m_Second = second ?? throw new ArgumentNullException(nameof(second));
            m_First.SymbolValue.PropertyChanged += (s, e) => Check();
            m_Second.SymbolValue.PropertyChanged += (s, e) => Check();
            // The caller adds the constraints after construction: they are checked on page entry and validation.
            component.PageEnterEvent += (s, e) => Check();
            component.PageValidationEvent += (s, e) =>
            {
                Check();
                if (m_Error != null)
                    e.Fail(m_Error);
            };
        }

        public ISymbol Symbol { get; }
        public List<BinaryConstraint> Constraints { get; } = new List<BinaryConstraint>();

        /// <summary>Checks every constraint while both values are numbers; the first that fails sets the error.</summary>
        public void Check()
        {
            double? first = m_First.ValueAsDouble, second = m_Second.ValueAsDouble;
            string error = first.HasValue && second.HasValue
                ? Constraints.Where(c => !c.Constraint(first.Value, second.Value)).Select(c => c.ErrorMessage ?? "Constraint failed.").FirstOrDefault()
                : null;
            if (error == m_Error)
                return;
            m_Error = error;
            if (error == null)
                m_First.SymbolValue.ConstraintError.ResetError();
            else
                m_First.SymbolValue.ConstraintError.SetError(error, ConstraintErrorSeverity.Error);
        }
    }
}
