using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Device = Mivotor.Chromeleon.DDK.V2.Symbols.Client.IDevice;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents
{
    /// <summary>
    /// This class provides pump related system part specific support for IEditorPlugIn implementations.
    /// </summary>
    /// <remarks>
    /// Can be used by other plugins (e.g. pump or autosampler plugin).
    /// </remarks>
    public class PumpSystemSolutionSupport
    {

        #region Private data members

        /// <summary>
        /// The storage for tandem context information.
        /// </summary>
        ITandemContext m_TandemContext;

		IInverseGradient m_InverseGradientContext;

        /// <summary>
        /// The storage for PumpHead context information.
        /// </summary>
        IWizardPageCreationContext m_PageCreationContext;

        /// <summary>
        /// The plugin the system solution support is instantiated.
        /// </summary>
        IEditorPlugIn m_PlugIn;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="plugIn">The plugin the system solution support is instantiated.</param>
        public PumpSystemSolutionSupport(IEditorPlugIn plugIn)
        {
            // The plug-in must also implement IEditorPlugInExtensions, because the cast below is
            // used without a check.
            if (plugIn == null)
            {
                throw new ArgumentNullException("plugIn");
            }
            m_PlugIn = plugIn;

            IEditorPlugInExtensions funIndEditorPlugIn = plugIn as IEditorPlugInExtensions;
            // Each context is null when the plug-in data holds no object for its key.
            m_TandemContext = funIndEditorPlugIn.PlugInData.TryGetObject<ITandemContext>(funIndEditorPlugIn.PlugInData.KnownKeys.TandemContext);
			m_InverseGradientContext = funIndEditorPlugIn.PlugInData.TryGetObject<IInverseGradient>(funIndEditorPlugIn.PlugInData.KnownKeys.InverseGradient);
            m_PageCreationContext = funIndEditorPlugIn.PlugInData.TryGetObject<IWizardPageCreationContext>(funIndEditorPlugIn.PlugInData.KnownKeys.WizardPageCreationContext);            
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// The tandem context information, if any.
        /// </summary>
        internal ITandemContext TandemContext
        {
            get
            {
                return m_TandemContext;
            }
        }

		/// <summary>
		/// The inverse gradient context information, if any.
		/// </summary>
		internal IInverseGradient InverseGradientContext
		{
			get
			{
				return m_InverseGradientContext;
			}
		}

        /// <summary>
        /// The plugin the system solution support is instantiated.
        /// </summary>
        public IEditorPlugIn PlugIn
        {
            get
            {
                return m_PlugIn;
            }
        }

		/// <summary>
		/// The plain gradient page is shown only when neither a tandem nor an inverse-gradient
		/// context exists.
		/// </summary>
		public Boolean ShowGradientPage()
		{
			return (m_TandemContext == null) && (m_InverseGradientContext == null);
		}

        /// <summary>
        /// Provides functionality for controlling the ordering processor devices (FlowUnit's for now).
        /// </summary>
        /// <remarks>Used for providing support for Tandem Mode/Inverse Gradient/...</remarks>
        /// <param name="devices">The IDevice elements to be ordered by the called.</param>
        /// <returns>The ordered device elements.</returns>
        public IEnumerable<Device> AdjustFlowUnitDeviceOrder(IEnumerable<Device> devices)
        {
            // In case no page creation context is defined no order could be defined!
            if ((m_PageCreationContext == null) || !m_PageCreationContext.GetDeviceOrder().Any())
            {
                return devices;
            }

            // Relevant for Tandem Mode only
            if (m_PageCreationContext.GetDeviceOrder().First() == devices.First())
            {
                return devices;
            }
            return devices.Reverse();
        }

        #endregion
    }
}
