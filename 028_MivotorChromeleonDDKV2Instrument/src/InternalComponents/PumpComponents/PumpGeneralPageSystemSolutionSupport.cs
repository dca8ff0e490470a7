/*
 * Adapts a pump component's general wizard page to the system solution the pump belongs to, using
 * the tandem and inverse-gradient contexts held by a PumpSystemSolutionSupport. At construction
 * the page caption and description are rewritten once for the pump's role, and handlers are
 * attached to the page's component for entering and validating the page. Validation applies only
 * to the reconditioning pump's page in a tandem setup. There, every solvent name mismatch reported
 * by the tandem context goes into one combined failure message. The eluent name controllers come
 * from a delegate, which is called each time the page is entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using ISymbol = Mivotor.Chromeleon.DDK.V2.Symbols.Client.ISymbol;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents
{
    public class PumpGeneralPageSystemSolutionSupport
    {
        #region Private data members

        /// <summary>
        /// Providing system part specific functionality for pumps.
        /// </summary>
        PumpSystemSolutionSupport m_SystemSolutionSupport;

        /// <summary>
        /// Function for getting all eluent name controllers.
        /// </summary>
		Func<IEnumerable<PropertyStepTextController>> m_GetEluentNameControllersFunc;

        /// <summary>
        /// The page of the component the system part support is instantiated.
        /// </summary>
        IPage m_Page;

        #endregion

        #region Constructor

        /// <summary>
        /// All three arguments are required; a null in any of them throws ArgumentNullException,
        /// with no parameter name, before any field is set or any handler is attached.
        /// </summary>
        public PumpGeneralPageSystemSolutionSupport(PumpSystemSolutionSupport systemSolutionSupport,
                                                    IPage page,
                                                    Func<IEnumerable<PropertyStepTextController>> getEluentNameControllersFunc)
        {
            if ((systemSolutionSupport == null) || (page == null) || (getEluentNameControllersFunc == null))
            {
                throw new ArgumentNullException();
            }

            m_SystemSolutionSupport = systemSolutionSupport;
            m_Page = page;
            m_GetEluentNameControllersFunc = getEluentNameControllersFunc;

            // Runs once, before the handlers are attached, so caption and description reflect the
            // contexts as they exist when this object is created.
            AdjustGeneralPageDescription(page);

            // The handlers go on the page's component, and both compare that component's symbol
            // against the pump roles of the tandem context.
            m_Page.Component.PageEnterEvent += OnPumpGeneralPageEnter;
            m_Page.Component.PageValidationEvent += OnPumpGeneralPageValidate;
        }

        #endregion

        #region Event handling

        private void OnPumpGeneralPageValidate(object sender, PageValidationArgs e)
        {
            ITandemContext tandemContext = m_SystemSolutionSupport.TandemContext;
            // Pages of other pumps, and pumps outside a tandem setup, pass validation without any
            // check.
            if ((m_SystemSolutionSupport.TandemContext != null) && (tandemContext.ReconditioningPump == m_Page.Component.Symbol))
            {
                // ToList evaluates the consistency check once, so Any and the loop below see the
                // same list of errors.
                var inconsistencies = tandemContext.CheckSolventNameConsistency().ToList();
                if (inconsistencies.Any())
                {
                    var errorMessage = new StringBuilder();
                    // The message is one header line followed by one line per mismatch, e.g. two
                    // mismatching channels give three lines in all.
                    errorMessage.AppendLine(SystemSolutionResources.TandemSolventConsistencyCheckFailed);
                    foreach (var inconsistencyError in inconsistencies)
                    {
                        errorMessage.AppendLine(GetConsistencyErrorString(inconsistencyError));
                    }
                    // With no mismatches e is left untouched and the page validates.
                    e.Fail(errorMessage.ToString());
                }
            }
        }

		private void OnPumpGeneralPageEnter(object sender, PageEnterArgs e)
        {
            ITandemContext tandemContext = m_SystemSolutionSupport.TandemContext;
            // Same role test as in validation: only the reconditioning pump of a tandem setup goes
            // further.
            if ((tandemContext != null) && (tandemContext.ReconditioningPump == m_Page.Component.Symbol))
            {
                var stage = m_SystemSolutionSupport.PlugIn.DeviceModels.First().Component.EditMethod.Stages.GetStage(SeparationMethodStage.EquilibrationTable, true);

                var timeStep = stage.TimeSteps.First();

                var eluentNameControllers = m_GetEluentNameControllersFunc();
                foreach (var controller in eluentNameControllers)
                {
					var name = controller.SymbolValue.Symbol.Name;
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets caption and description from resource strings according to the role of the page's
        /// pump; a pump that matches no role keeps the page's existing texts.
        /// </summary>
        void AdjustGeneralPageDescription(IPage page)
        {
            ITandemContext tandemContext = m_SystemSolutionSupport.TandemContext;
            if (tandemContext != null)
            {
                ISymbol component = page.Component.Symbol;
                if (component == tandemContext.AnalyticalPump)
                {
                    page.Description = string.Format(SystemSolutionResources.TandemGeneralPageDescriptionAnalyticalPump, component.Name);
                    page.Caption = string.Format(SystemSolutionResources.TandemGeneralPageCaptionAnalyticalPump);
                }
                // The role checks are independent ifs, so a later match overwrites texts set by an
                // earlier one.
                if (component == tandemContext.ReconditioningPump)
                {
                    page.Description = string.Format(SystemSolutionResources.TandemGeneralPageDescriptionReconditioningPump, component.Name);
                    page.Caption = string.Format(SystemSolutionResources.TandemGeneralPageCaptionReconditioningPump);
                }
            }

			// Runs after the tandem block, so if both contexts exist and both match this pump, the
			// inverse-gradient texts are the ones kept.
			IInverseGradient inverseGradientInformation = m_SystemSolutionSupport.InverseGradientContext;
			if (inverseGradientInformation != null)
			{
				ISymbol component = page.Component.Symbol;
				if (component == inverseGradientInformation.AnalyticalPump)
				{
					// The analytical pump of an inverse-gradient setup reuses the tandem
					// analytical-pump texts.
					page.Description = string.Format(SystemSolutionResources.TandemGeneralPageDescriptionAnalyticalPump, component.Name);
					page.Caption = SystemSolutionResources.TandemGeneralPageCaptionAnalyticalPump;
				}
				if (component == inverseGradientInformation.InverseGradientPump)
				{
					page.Description = string.Format(SystemSolutionResources.PumpGeneralPageDescriptionInverseGradientPump, component.Name);
					page.Caption = SystemSolutionResources.PumpGeneralPageCaptionInverseGradient;
				}
			}
		}

        /// <summary>
        /// Fills the item template with channel, analytical solvent name and reconditioning solvent
        /// name, in that order, as its format arguments 0, 1 and 2.
        /// </summary>
        private static string GetConsistencyErrorString(SolventNameConsistencyError error)
        {
            return string.Format(SystemSolutionResources.TandemSolventConsistencyItem,
                                 error.Channel,
                                 error.AnalyticalSolventName,
                                 error.ReconditioningSolventName);
        }

        #endregion
    }
}
