/*
 * Keeps an add/remove button in step with whether the edited method has an equilibration stage.
 * The stage counts as present when its first time step exists. The constructor subscribes to the
 * component's page-enter event and to the button's click. Each page entry records whether the
 * stage is present and refreshes the button text. Each click adds or removes the stage, switches
 * the text to the opposite action and raises EqStageChanged.
 */
using System;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components {
    public class EqStageController {
        private readonly Button m_AddRemoveButton;
        private readonly IEditMethod m_EditMethod;
        /// <summary>
        /// Set on each page entry to whether the stage existed then, and cleared when the stage is
        /// removed.
        /// </summary>
        private bool m_InitiallyFoundEqStage;
        public event EventHandler EqStageChanged;


        /// <summary>
        /// Takes the method to edit from the component itself.
        /// </summary>
        public EqStageController(IEditorComponent component, Button addRemoveButton)
            : this(component, component.EditMethod, addRemoveButton) {
        }

        public EqStageController(IEditorComponent component, IEditMethod editMethod, Button addRemoveButton) {
            m_EditMethod = editMethod;
            component.PageEnterEvent += OnPageEnter;

            m_AddRemoveButton = addRemoveButton;
            m_AddRemoveButton.Click += OnAddRemoveButtonClick;
        }


        public void Update() {
            // A null first time step means there is no stage, so the button offers to add one.
            ITimeStep eqTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration);
            m_AddRemoveButton.Text = eqTimeStep == null ? InternalComponents.Properties.Resources.AddEqStageButtonText : InternalComponents.Properties.Resources.RemoveEqStageButtonText;
        }


        private void RaiseEqStageChanged() {
            // Raising is skipped when no handler is subscribed.
            if (EqStageChanged != null) {
                EqStageChanged(this, EventArgs.Empty);
            }
        }

        private void OnAddRemoveButtonClick(object sender, EventArgs e) {
            // The click decides by the first time step of the stage, as the button text does.
            if (m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration) == null) {
                AddEqStage();
            }
            else {
                RemoveEqStage();
            }
        }

        /// <summary>
        /// Runs each time the page is entered, so a stage added or removed elsewhere is reflected
        /// before the user can click.
        /// </summary>
        private void OnPageEnter(object sender, PageEnterArgs e) {
            ITimeStep eqTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration);
            m_InitiallyFoundEqStage = eqTimeStep != null;

            Update();
        }

        private void AddEqStage() {
            // The stage is created with its first time step, which the button text follows; the
            // returned time step is discarded, and the button text is switched directly rather
            // than through Update.
            m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Equilibration, true);
            m_AddRemoveButton.Text = InternalComponents.Properties.Resources.RemoveEqStageButtonText;

            RaiseEqStageChanged();
        }

        private void RemoveEqStage() {
            m_InitiallyFoundEqStage = false;
            // The whole stage is removed, so the next click finds no first time step and adds the
            // stage again.
            m_EditMethod.Stages.RemoveStage(SeparationMethodStage.Equilibration);
            m_AddRemoveButton.Text = InternalComponents.Properties.Resources.AddEqStageButtonText;

            RaiseEqStageChanged();
        }
    }
}
