using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.Vici.UEA.Editor.Properties;


namespace Mivotor.DDK.V2.Chromeleon.Driver.Vici.UEA.Editor
{
    public partial class PageControl : System.Windows.Forms.UserControl, IInitPage
    {
        private IEditorPlugIn mEditorPlugIn;
        private IEditMethod mEditMethod;
        private IPage mPage;
        private bool mIsTwoPositionMode;
        private const string PositionSymbolName = "Position";
        private const string ToggleSymbolName = "Toggle";


        private void RefreshToggleCommandCheckbox()
        {
            mToggleAtInstrumentSetupCheckbox.Checked = FindToggleCommandAtStage(SeparationMethodStage.PreAcquisitionParameters) != null;
            mToggleAtInjectionCheckbox.Checked = FindToggleCommandAtStage(SeparationMethodStage.Injection) != null;
            mToggleAtPostRunCheckbox.Checked = FindToggleCommandAtStage(SeparationMethodStage.PostAcquisition) != null;
            mToggleAtRunCheckbox.Checked = FindToggleCommandAtStage(SeparationMethodStage.StartOfRun) != null;
        }

        /// <summary>
        /// Returns the first Toggle step at the stage's own time. Returns null when the stage does
        /// not exist or has no toggle, which leaves the matching checkbox unchecked.
        /// </summary>
        private IStep FindToggleCommandAtStage(SeparationMethodStage stage)
        {
            IStage separationStage = mEditMethod.Stages.GetStage(stage);

            if (separationStage != null)
            {
                // Only steps at the stage's start time are searched. Toggle steps placed at other
                // times of the stage are not found.
                foreach (ISymbolStep symStep in separationStage.TimeSteps.GetOrCreateTimeStep(separationStage.Time).SymbolSteps)
                {
                    if (symStep.Symbol.Name == ToggleSymbolName)
                    {
                        return symStep;
                    }
                }
            }
            
            return null;
        }

        private void AddToggleCommandAtStage(SeparationMethodStage separationMethodStage)
        {
            // Passing true creates the stage if it is missing. The lookups elsewhere pass no flag
            // and treat a missing stage as null.
            var stage = mEditMethod.Stages.GetStage(separationMethodStage, true);
            var timeStep = stage.TimeSteps.GetOrCreateTimeStep(stage.Time);
            var step = mEditMethod.CreateStep(mEditorPlugIn.Symbol.Child(ToggleSymbolName), mPage.Component);
            // Index 0 places the toggle ahead of every other symbol step already at that time.
            timeStep.SymbolSteps.Insert(0, step);
        }

        /// <summary>
        /// Does nothing if the stage or the toggle step is absent. When several toggles exist, only
        /// the last one found is removed.
        /// </summary>
        private void RemoveToggleCommandAtStage(SeparationMethodStage separationMethodStage)
        {
            var stage = mEditMethod.Stages.GetStage(separationMethodStage);
            if (stage != null)
            {
                var timeStep = stage.TimeSteps.GetOrCreateTimeStep(stage.Time);
                ISymbolStep toggleStep = null;
                foreach (ISymbolStep symbolStep in timeStep.SymbolSteps)
                {
                    if (symbolStep.Symbol.Name == ToggleSymbolName)
                    {
                        toggleStep = symbolStep;
                    }
                }
                if (null != toggleStep)
                {
                    toggleStep.Remove();
                }
            }
        }

        private void mValveTimeGridAddButton_Click(object sender, EventArgs e)
        {
            // Inserts at the selected row when the grid allows it, and appends a row otherwise.
            if (mValveTimeGridControl.CanInsertRowAtSelection)
            {
                mValveTimeGridControl.InsertRowAtSelection();
            }
            else
            {
                mValveTimeGridControl.AddRow();
            }
        }

        private void mValveTimeGridDeleteButton_Click(object sender, EventArgs e)
        {
            if (mValveTimeGridControl.CanRemoveSelectedRows)
            {
                mValveTimeGridControl.RemoveSelectedRows();
            }
        }

        #region Toggle Commands

        /// <summary>
        /// Handles a toggle step checkbox.
        /// Toggle Steps are the programmable steps for up to two position mode.
        /// (2-position valve boards only!)
        /// </summary>
        /// <param name="checkbox">Checkbox to handle, has to be either:
        /// mToggleAtInstrumentSetupCheckbox,
        /// mToggleAtInjectionCheckbox,
        /// mToggleAtRunCheckbox,
        /// mToggleAtPostRunCheckbox</param>
        /// <param name="separationStage">Separation Stage</param>
        private void HandleToggleCheckbox(System.Windows.Forms.CheckBox checkbox, SeparationMethodStage separationStage)
        {
            // No toggle step at this stage, add a new one
            if (checkbox.Checked && null == FindToggleCommandAtStage(separationStage))
            {
                AddToggleCommandAtStage(separationStage);
            }
            else
            {
                RemoveToggleCommandAtStage(separationStage);
            }
        }

        private void mToggleAtInjectionCheckbox_Click(object sender, EventArgs e)
        {
            HandleToggleCheckbox(mToggleAtInjectionCheckbox, SeparationMethodStage.Injection);
        }

        private void mToggleAtInstrumentSetupCheckbox_Click(object sender, EventArgs e)
        {
            HandleToggleCheckbox(mToggleAtInstrumentSetupCheckbox, SeparationMethodStage.PreAcquisitionParameters);
        }

        private void mToggleAtRunCheckbox_Click(object sender, EventArgs e)
        {
            HandleToggleCheckbox(mToggleAtRunCheckbox, SeparationMethodStage.StartOfRun);
        }

        private void mToggleAtPostRunCheckbox_Click(object sender, EventArgs e)
        {
            HandleToggleCheckbox(mToggleAtPostRunCheckbox, SeparationMethodStage.PostAcquisition);
        }

        #endregion

        /// <summary>
        /// The checkboxes are re-read from the method every time the page is shown, so toggle steps
        /// changed in another view appear here.
        /// </summary>
        private void PageControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == true)
            {
                RefreshToggleCommandCheckbox();
            }
        }

        #region IInitPage
        /// <summary>
        /// The method and page are assigned only in Initialize, which has to run before the page
        /// becomes visible, because the visibility handler reads the method.
        /// </summary>
        public PageControl(IEditorPlugIn plugIn)
        {
            InitializeComponent();
            mEditorPlugIn = plugIn;
        }

        #region IInitPage Members

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            mEditMethod = editMethod;
            mPage = page;
            // Two-position mode is inferred from the device symbol having a Toggle child. This
            // flag decides which settings group is visible, so only one of the two groups is ever
            // shown.
            mIsTwoPositionMode = mEditorPlugIn.Symbol.Child(ToggleSymbolName) != null;

            mMultipositionModeSettingsGroupbox.Visible = !mIsTwoPositionMode;
            mTwoPositionsModeSettingsGroupBox.Visible = mIsTwoPositionMode;
            // The as cast gives null when the Position child is not an IProperty.
            IProperty positionProperty = mEditorPlugIn.Symbol.Child(PositionSymbolName) as IProperty;

            mValveTimeGridControl.Init(mPage.Component, new TimeGridColumnInfo[] {
                new TimeGridColumnInfo() { Property = positionProperty, DisplayName =  Resources.ColHeaderPosition }});

            (page as IPageHelpSupport).TopicId = HelpTopicId.Vici_ValveUeaPageControl;
        }

        #endregion

        #endregion
    }
}
