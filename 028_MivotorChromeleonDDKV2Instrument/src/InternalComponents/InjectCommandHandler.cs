/*
 * Keeps an Inject command step in the method's Inject stage in line with whether the injector
 * device is selected. The constructor resolves the device's "Inject" child command and subscribes
 * to OnApplyDeviceSelection. When that event asks for a script update, selection adds one step to
 * the Inject stage's first time step, creating the stage, unless one is already there. Deselection
 * removes every step of that command from the same time step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents
{
	public class InjectCommandHandler
	{
        private ICommand m_InjectCommand;
		private IEditorComponent m_Component;
		private IInjectorDevice m_InjectorDevice;
		private readonly string m_InjectParameter;


        /// <summary>
        /// Throws ArgumentNullException when either argument is null or when the device symbol has
        /// no "Inject" child that is an ICommand.
        /// </summary>
        public InjectCommandHandler(IInjectorDevice injectorDevice, IEditorComponent component)
		{
            if (injectorDevice == null)
                throw new ArgumentNullException("injectorDevice");
            if (component == null)
                throw new ArgumentNullException("component");

            this.m_InjectorDevice = injectorDevice;
            this.m_InjectCommand = this.m_InjectorDevice.Symbol.Child("Inject") as ICommand;
            if (this.m_InjectCommand == null)
                throw new ArgumentNullException("injectorDevice", "The injector device doesn't have an inject command");

            this.m_Component = component;

            m_InjectorDevice.OnApplyDeviceSelection += InjectorDevice_OnApplyDeviceSelection;
		}

		/// <summary>
		/// A null injectParameter means new inject steps keep their default parameters.
		/// </summary>
		public InjectCommandHandler(IInjectorDevice injectorDevice, IEditorComponent component, string injectParameter) : this(injectorDevice, component)
		{
			this.m_InjectParameter = injectParameter;
		}

        private void InjectorDevice_OnApplyDeviceSelection(object sender, DeviceSelectionChangeArgs e)
        {
            // Selection changes that do not request a script update leave the method untouched.
            if (e.UpdateScript)
            {
                UpdateInject();
            }
        }


		private void UpdateInject()
		{
			if (this.m_InjectorDevice.Selected)
				AddInject();
			else
				RemoveInject();
		}

		private void AddInject()
		{
			if (!this.HasInjectCommand)
				return;
            
            // Skipping when any inject step exists keeps the stage from getting duplicate inject
            // steps.
            if (!ExistsInject())
            {
                ISymbolStep injectStep = this.m_Component.CreateStep(this.m_InjectCommand);
                GetInjectTimeStep(true).SymbolSteps.Add(injectStep);

                ICommandStep commandStep = injectStep as ICommandStep;
                // The parameter text is parsed into the new step's parameter list only when the
                // created step is a command step.
                if (commandStep != null && this.m_InjectParameter != null)
                    commandStep.ParameterListExpression.Parse(this.m_InjectParameter, false);
            }
		}

        private void RemoveInject()
        {
            if (!this.HasInjectCommand)
                return;
            
            // work with a copy as we are deleting symbol steps inside the enumeration
            foreach (ICommandStep step in new List<ICommandStep>(GetInjectSteps()))
            {
                step.Remove();
            }
        }

		private bool HasInjectCommand
		{
			get {return this.m_InjectCommand != null;}
		}

		private bool ExistsInject()
		{
            return GetInjectSteps().Any();
		}
        
        /// <summary>
        /// Lazy sequence; passing false means the Inject stage is never created just to look for
        /// steps.
        /// </summary>
        private IEnumerable<ICommandStep> GetInjectSteps()
        {
            ITimeStep injectTimeStep = GetInjectTimeStep(false);

            if (injectTimeStep == null)
                yield break;
            else
            {
                // Collect all the inject steps
                foreach (ICommandStep step in injectTimeStep.SymbolSteps.OfType<ICommandStep>().Where(step => step.Symbol == this.m_InjectCommand))
                {
                    yield return step;
                }
            }
        }

		/// <summary>
		/// Returns the Inject stage's first time step, or null when the stage is absent and not
		/// created or has no time steps.
		/// </summary>
		private ITimeStep GetInjectTimeStep(bool createIfNotExists)
		{
			IStage injectStage = this.m_Component.EditMethod.Stages.GetStage(SeparationMethodStage.Inject, createIfNotExists);
			if (injectStage == null)
				return null;
			
            return injectStage.TimeSteps.FirstOrDefault();
		}
	}
}
