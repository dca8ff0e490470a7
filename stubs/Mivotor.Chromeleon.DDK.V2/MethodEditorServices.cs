// Stand-in for more of the instrument method editor's plug-in API (DDK V2), as the editor's own
// component library (part 028) calls it: component activity and device-view session events, the
// method's run-time editor, gradient plots, expression validation, acquisition step editors and
// page-creation data. The editor classes in Hosting/ implement them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common.Plotting;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>Raised when a component's IsActive changes (its own or a parent's Enabled).</summary>
    public class ActiveChangedEventArgs : EventArgs
    {
        public ActiveChangedEventArgs(bool? isActive, bool updateScript) { IsActive = isActive; UpdateScript = updateScript; }
        public bool? IsActive { get; }
        /// <summary>True when the change comes from the user (handlers may then change the method's steps).</summary>
        public bool UpdateScript { get; }
    }

    /// <summary>Raised when the editor opens or closes a device-view session (an edit of the method's devices).</summary>
    public class SessionEventArgs : EventArgs
    {
        public SessionEventArgs(EditMode mode) { Mode = mode; }
        public EditMode Mode { get; }
    }

    /// <summary>Something that works through its own editor component.</summary>
    public interface ISupportEditorComponent
    {
        IEditorComponent EditorComponent { get; }
    }

    /// <summary>Thrown by a page's validation handler to refuse leaving the page.</summary>
    public class PageValidationException : Exception
    {
        public PageValidationException(string message) : base(message) { }
    }

    /// <summary>Outcome of checking a value expression (a null message means it is valid).</summary>
    public class ExpressionValidationResult
    {
        public ExpressionValidationResult(string errorMessage) { ErrorMessage = errorMessage; }
        public bool Success => ErrorMessage == null;
        public string ErrorMessage { get; }
    }

    /// <summary>The method's run time (end of the time table) as the editor keeps it.</summary>
    public interface IMethodRuntimeEditor
    {
        MethodTime CurrentRunTime { get; set; }
        /// <summary>The time of the last step in the time table.</summary>
        MethodTime MinimumRunTime { get; }
        bool AllowRemoveExistingTimeSteps { get; set; }
        event EventHandler MinimumRunTimeChanged;
    }

    /// <summary>Services of the edited method beyond IEditMethod.</summary>
    public interface IEditMethodExtensions
    {
        IMethodRuntimeEditor RuntimeEditor { get; }
    }

    /// <summary>How a curve's Y axis follows the data.</summary>
    public enum TrackYAxis { None, AutoScale, AutoAutoScale }

    /// <summary>A plot the editor shows in a page (a PlotControl hosts it).</summary>
    public interface IPlotModel
    {
        IPlot PlotModel { get; }
        IPlotEventDispatcher EventDispatcher { get; }
        ContextMenuStrip ContextMenu { get; }
        bool HasZoomControllers { get; }
    }

    /// <summary>A plot of properties' values over the method's time table.</summary>
    public interface IGradientPlot : IPlotModel
    {
        bool AutoAutoScaleYAxis { get; set; }
        void AddCurve(INumericProperty property, string displayName, TrackYAxis trackYAxis, Color color);
        void RemoveAllCurves();
        event EventHandler OnMouseDown;
    }

    /// <summary>Makes the method's plots.</summary>
    public interface IMethodVisualization
    {
        IGradientPlot CreateGradientPlot(bool showTimeAxis);
        IGradientPlot CreatePumpGradientPlot(IPumpDescription pump);
    }

    /// <summary>Makes numeric types and values that belong to no symbol (e.g. a ramp rate column).</summary>
    public interface IChromeleonTypes
    {
        ITypeNumeric CreateNumericType(double minimum, double maximum, int digits, string unit);
        INumericSymbolValue CreateNumericSymbolValue(ITypeNumeric type);
    }

    /// <summary>Questions about the method as it stands.</summary>
    public interface IMethodQueries
    {
        /// <summary>True when the channel is acquired in the method (its channel editor is activated).</summary>
        bool IsChannelActivated(IChannelDescription channel);
        /// <summary>The highest value the method's steps give the property, or null when no step sets it.</summary>
        double? GetMaxValue(INumericProperty property);
        /// <summary>True when the method has a step of the symbol at the initial time (or in its initial-values stage).</summary>
        bool HasInitialSteps(ISymbol symbol);
        /// <summary>True when the method has a step of the symbol at a run time.</summary>
        bool HasTimedSteps(ISymbol symbol);
    }

    /// <summary>Edits the acquisition on / off step of a channel: a time, or the default time.</summary>
    public interface IAcquisitionStepEditor
    {
        ICommand Command { get; }
        bool Default { get; }
        ISymbolValue AcquisitionTimeValue { get; }
        void SetDefault();
    }

    /// <summary>The wizard's order of the instrument's devices, for pages shown once per instrument.</summary>
    public interface IWizardPageCreationContext
    {
        IEnumerable<ISymbol> GetDeviceOrder();
    }

    /// <summary>A solvent channel whose names differ between the two pumps of a tandem system.</summary>
    public class SolventNameConsistencyError
    {
        public SolventNameConsistencyError(string channel, string analyticalSolventName, string reconditioningSolventName)
        {
            Channel = channel;
            AnalyticalSolventName = analyticalSolventName;
            ReconditioningSolventName = reconditioningSolventName;
        }

        public string Channel { get; }
        public string AnalyticalSolventName { get; }
        public string ReconditioningSolventName { get; }
    }
}
