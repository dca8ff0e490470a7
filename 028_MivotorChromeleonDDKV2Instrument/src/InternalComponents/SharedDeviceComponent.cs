using System;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
    /// <summary>
    /// Provides information about a shared instrument and provides shared instrument
    /// specific steps and symbols.
    /// </summary>
    public class SharedDeviceComponent
    {
        /// <summary>
        /// Both names are looked up as direct children of the device symbol.
        /// </summary>
        private const string AcquireEaSymbolName = "AcquireExclusiveAccess";

        private const string ReleaseEaSymbolName = "ReleaseExclusiveAccess";

        private IEditorComponent m_Component;
        
        private bool m_IsShared;
        
        private ICommand m_AcquireEaCommand;
        
        private ICommand m_ReleaseEaCommand;

        private ICommandStep m_AcquireEaStep;
        
        private ICommandStep m_ReleaseEaStep;
        
        /// <summary>
        /// These are the defaults: take access in InitDataSourceV1 and release it in PostAnalyzeV1.
        /// </summary>
        private SeparationMethodStage m_AcquireEaStage = SeparationMethodStage.InitDataSourceV1;
        
        private SeparationMethodStage m_ReleaseEaStage = SeparationMethodStage.PostAnalyzeV1;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Must not be null.</param>
        /// <param name="device">Must not be null.</param>
        public SharedDeviceComponent(IEditorComponent parent, ISymbol device)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Children.Add returns the component that stands for the device. Its events drive the
            // scan and the enforcement.
            m_Component = parent.Children.Add(device);
            m_Component.PageEnterEvent += m_Component_PageEnterEvent;
            m_Component.WizardFinishEvent += m_Component_WizardFinishEvent;

            // identify the shared state once at once
            m_IsShared = IsDeviceShared(device);

            // cache the command symbols in a field
            m_AcquireEaCommand = device.Child(AcquireEaSymbolName) as ICommand;
            // Either command may be missing from the device. A null command makes both scanning
            // and creating return null.
            m_ReleaseEaCommand = device.Child(ReleaseEaSymbolName) as ICommand;
        }

        private void m_Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // update the steps in case the user changed them
            Update();
        }

        private void m_Component_WizardFinishEvent(object sender, EventArgs e)
        {
            // update the steps in case the user changed them
            Update();
            
            // add the missing steps
            if (m_IsShared)
            {
                // Update runs first, so steps already in the method are found and not added a
                // second time. Non-shared devices get no steps.
                EnforceExclusiveAccessSteps();
            }
        }

        /// <summary>
        /// This method must be called e.g. in the WizardFinishEvent to
        /// be sure that the instrument is properly integrated into the method.
        /// </summary>
        public void EnforceExclusiveAccessSteps()
        {
            // If there's no step executing the command by default we need to add one.
            if (m_AcquireEaStep == null)
            {
                // Only a missing step is created. The created step is stored, so calling this
                // again adds no duplicate until Update clears the field.
                m_AcquireEaStep = CreateCommand(m_AcquireEaCommand, m_AcquireEaStage);
            }

            // Same for release.
            if (m_ReleaseEaStep == null)
            {
                m_ReleaseEaStep = CreateCommand(m_ReleaseEaCommand, m_ReleaseEaStage);
            }
        }

        #region methods
        private void Update()
        {
            // check wheter there are existing steps in the stages we would expect it
            m_AcquireEaStep = ScanCommand(m_AcquireEaCommand, m_AcquireEaStage);
            // Both fields are overwritten. A step the user removed is forgotten, and
            // EnforceExclusiveAccessSteps will add it again.
            m_ReleaseEaStep = ScanCommand(m_ReleaseEaCommand, m_ReleaseEaStage);
        }

        /// <summary>
        /// Checks whether there already is a step with that <see cref="command"/> in the stage.
        /// </summary>
        /// <param name="command">The symbol the stage must contain. If it's <b>null</b> <b>null</b> will be returned.</param>
        /// <param name="stageDef">The stage to search the symbol in. If the method has no such stage <b>null</b> will be returned.</param>
        /// <returns></returns>
        private ICommandStep ScanCommand(ICommand command, SeparationMethodStage stageDef)
        {
            if (command == null)
            {
                return null;
            }

            // Passing false means a missing stage is not created, and null is returned. Only the
            // first time step of the stage is searched.
            IStage stage = m_Component.EditMethod.Stages.GetStage(stageDef, false);

            if (stage == null)
            {
                return null;
            }

            // currently we do not know whether this will be configured expressions and thus
            // will only search the first time step for the symbol.
            return stage.TimeSteps[0].SymbolSteps.FirstOrDefault(step => step.Symbol == command) as ICommandStep;
        }

        /// <summary>
        /// Creates the command step in the given stage.
        /// </summary>
        /// <param name="command">The command to create. If it's <b>null</b> the call will be ignored and <b>null</b> returned.</param>
        /// <param name="stageDef">The stage to create <see cref="command"/> in. Will be created if not already existing.</param>
        /// <returns></returns>
        private ICommandStep CreateCommand(ICommand command, SeparationMethodStage stageDef)
        {
            if (command == null)
            {
                return null;
            }

            // Passing true creates the stage if the method does not have it yet.
            IStage stage = m_Component.EditMethod.Stages.GetStage(stageDef, true);

            ICommandStep step = m_Component.EditMethod.CreateStep(command, m_Component) as ICommandStep;
            // The step is placed first in the first time step's list.
            stage.TimeSteps[0].SymbolSteps.Insert(0, step);

            return step;
        }
        #endregion

        #region properties
        /// <summary>
        /// Gets a boolean indicating whether the instrument is shared
        /// between systems.
        /// </summary>
        public bool IsShared
        {
            get
            {
                return m_IsShared;
            }
        }

        /// <summary>
        /// Gets the AcquireExclusiveAccess step.
        /// </summary>
        public ICommandStep AcquireExclusiveAccessStep
        {
            get
            {
                return m_AcquireEaStep;
            }
        }

        /// <summary>
        /// Gets the ReleaseExclusiveAccess step.
        /// </summary>
        public ICommandStep ReleaseExclusiveAccessStep
        {
            get
            {
                return m_ReleaseEaStep;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IStage.StageIndex"/> for the stage containing the AcquireExclusiveAccess step.
        /// The default is <see cref="SeparationMethodStage.InitDataSourceV1"/>.
        /// </summary>
        /// <remarks>
        /// Call <see cref="EnforceExclusiveAccessSteps"/> to be enforce creating the steps in the method.
        /// </remarks>
        public SeparationMethodStage AcquireEaStage
        {
            get
            {
                return m_AcquireEaStage;
            }

            set
            {
                // Changing the stage does not move a step already found. The next Update looks
                // only in the new stage.
                m_AcquireEaStage = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IStage.StageIndex"/> for the stage containing the ReleaseExclusiveAccess step.
        /// The default is <see cref="SeparationMethodStage.PostAnalyzeV1"/>.
        /// </summary>
        /// <remarks>
        /// Call <see cref="EnforceExclusiveAccessSteps"/> to be enforce creating the steps in the method.
        /// </remarks>
        public SeparationMethodStage ReleaseEaStage
        {
            get
            {
                return m_ReleaseEaStage;
            }

            set
            {
                m_ReleaseEaStage = value;
            }
        }
        #endregion

        #region static methods
        /// <summary>
        /// Gets a boolean indicating whether the given device will be
        /// shared by multiple systems.
        /// </summary>
        public static bool IsDeviceShared(ISymbol device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            IStringProperty installedOnProperty = device.Child("InstalledOn") as IStringProperty;
            if (installedOnProperty == null)
            {
                return false;
            }

            string installedOn = installedOnProperty.Value;
            if (installedOn == null)
            {
                return false;
            }

            // A comma in InstalledOn marks a shared device. "A,B" gives true; "A" or an empty
            // value gives false.
            return installedOn.IndexOf(',') >= 0;
        } 
        #endregion
    }
}
