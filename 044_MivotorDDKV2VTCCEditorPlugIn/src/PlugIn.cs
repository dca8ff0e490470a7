/*
 * Sets up the method editor for a column compartment device and answers method transfer requests
 * from other drivers. Initialize registers the device model and always adds a general page.
 * Outside a tandem context it may also add a column page or a time program page, chosen from the
 * symbol's auto column selection and its column and valve children, and then registers the device
 * for injection and data acquisition. InitializePlugInInfo stores the symbol and subscribes the
 * transfer handlers. Each handler routes by source driver ID to one of three transfer modules,
 * built lazily from that stored symbol, so it must run before any handler creates a module.
 */
using System;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.VTCC.EditorPlugIn.MethodTransfer;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using IEditorPlugInExtensions = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IEditorPlugInExtensions;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
    [DriverIDAttribute("Brimerel.Vanquish.TCC")]
    public class PlugIn : IInitEditorPlugIn, ISupportPlugInInfo
    {
        /// <summary>
        /// Assigned only in InitializePlugInInfo, and only when the info supports method transfer;
        /// each transfer module receives this value when it is first created.
        /// </summary>
        private ISymbol m_PlugInSymbol;

        /// <summary>
        /// Lazily created and then reused across events, so the same module instance serves
        /// queries, translation, the translate page and action execution for one source driver.
        /// </summary>
        private VanquishMethodTransfer m_VanquishMethodTransferModule;
        private UltimateTCCTransfer m_UltimateTCCTransferModule;
        private UltimateACCTransfer m_UltimateACCTransferModule;

        public void Initialize(IEditorPlugIn plugIn)
        {
            IDeviceModel deviceModel = plugIn.DeviceModels.Add(plugIn.Symbol, DeviceIcon.ColumnCompartment);

            // The view is placed first among the editor views.
            IEditorDeviceView deviceView = deviceModel.EditorDeviceViews.Add(EditorViewOrder.VeryFirst);

            // The general page goes into both the device view and the wizard, and it is added even
            // in a tandem context.
            IPage generalPage = deviceModel.CreatePage(new GeneralPage(plugIn.Symbol), Properties.Resources.PageCaptionGeneralSettings, plugIn.Symbol);
            deviceView.Pages.Add(generalPage);
            deviceModel.WizardPages.Add(generalPage, WizardPageOrder.VeryFirst);

            // In a tandem context only the general page is created, but chromatography components
            // are still registered below.
            if (!IsTandem(plugIn))
            {
                // Per TimeProgramPage's logic, the two flags cannot both be true: with
                // AutoColumnSelection above zero and a numeric CurrentColumn child, the column
                // flag is true and the valve flag is false.
                bool showColTimeProg = TimeProgramPage.ShowColumnTimeProgram(plugIn.Symbol);
                bool showValveTimeProg = TimeProgramPage.ShowValveTimeProgram(plugIn.Symbol);

                // The plain column page appears only when the column time program is not shown and
                // at least one child symbol is a column.
                if (!showColTimeProg && plugIn.Symbol.Children.Any(symbol => symbol.IsColumn()))
                { 
                    IPage columnPage = deviceModel.CreatePage(new ColumnPage(), Properties.Resources.PageCaptionColumnsPage, plugIn.Symbol);
                    deviceView.Pages.Add(columnPage);
                    deviceModel.WizardPages.Add(columnPage, WizardPageOrder.VeryFirst);
                }

                if (showColTimeProg || showValveTimeProg)
                {
                    // At most one time program page is added; its caption uses the column title
                    // when the column program applies, otherwise the valve title.
                    string displayName =
                        showColTimeProg ? Properties.Resources.PageCaptionColumnTimeProgram : Properties.Resources.PageCaptionMsvTimeProgram;
                    IPage timeProgPage = deviceModel.CreatePage(new TimeProgramPage(), displayName, plugIn.Symbol);
                    deviceView.Pages.Add(timeProgPage);
                    deviceModel.WizardPages.Add(timeProgPage, WizardPageOrder.VeryFirst);
                }
            }

            RegisterChromatographyComponents(plugIn);
        }

        private void RegisterChromatographyComponents(IEditorPlugIn plugIn)
        {
            plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);

            // The audit level is the full Chromeleon set with the start, stop and update
            // acquisition bits masked out by AND-ing with their complements.
            plugIn.System.DataAcquisition.Channels.AddChannelsOfDevice(plugIn.Symbol, (Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.ChromeleonFull & ~Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.DeviceStartAcquisition &
                                          ~Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.DeviceStopAcquisition &
                                          ~Mivotor.Chromeleon.DDK.V2.Symbols.AuditLevel.DeviceUpdateAcquisition));
        }

        static bool IsTandem(IEditorPlugIn plugIn)
        {
            // Tandem is detected by whether the tandem context key is present in the plug-in data;
            // the stored value itself is not read.
            IEditorPlugInExtensions ext = plugIn as IEditorPlugInExtensions;
            return ext.PlugInData.ContainsData(ext.PlugInData.KnownKeys.TandemContext);
        }

        internal VanquishMethodTransfer VanquishMethodTransferModule
        {
            get
            {
                // Created on first access with m_PlugInSymbol as it is at that moment; later calls
                // return the same instance.
                if (m_VanquishMethodTransferModule == null)
                {
                    m_VanquishMethodTransferModule = new VanquishMethodTransfer(m_PlugInSymbol);
                }
                return m_VanquishMethodTransferModule;
            }
        }

        internal UltimateTCCTransfer UltimateTCCTransferModule
        {
            get
            {
                if (m_UltimateTCCTransferModule == null)
                {
                    m_UltimateTCCTransferModule = new UltimateTCCTransfer(m_PlugInSymbol);
                }
                return m_UltimateTCCTransferModule;
            }
        }

        internal UltimateACCTransfer UltimateACCTransferModule
        {
            get
            {
                if (m_UltimateACCTransferModule == null)
                {
                    m_UltimateACCTransferModule = new UltimateACCTransfer(m_PlugInSymbol);
                }
                return m_UltimateACCTransferModule;
            }
        }

        public void InitializePlugInInfo(IEditorPlugInInfo editorPlugInInfo)
        {
            // Other kinds of plug-in info leave the symbol unset and subscribe no handlers.
            if (editorPlugInInfo is ITransferPlugInInfo)
            {
                m_PlugInSymbol = editorPlugInInfo.Symbol;

                ITransferPlugInInfo info = editorPlugInInfo as ITransferPlugInInfo;
                info.MethodTransferInfo.OnQueryTranslationCapabilities +=
                    new EventHandler<QueryTranslationCapabilitiesEventArgs>(InfoOnQueryTranslationCapabilities);

                info.MethodTransferInfo.OnQueryTargetDevice +=
                    new EventHandler<QueryTargetDeviceEventArgs>(InfoOnQueryTargetDevice);

                info.MethodTransferInfo.OnTranslateSymbol +=
                    new EventHandler<TranslateSymbolEventArgs>(InfoOnTranslateSymbol);

                info.MethodTransferInfo.OnCreateDevicePage +=
                    new EventHandler<CreateDevicePageEventArgs>(InfoOnCreateDevicePage);

                info.MethodTransferInfo.OnCollectActionsAndMessages +=
                    new EventHandler<CollectActionsAndMessagesEventArgs>(InfoOnOnCollectActionsAndMessages);

                info.MethodTransferInfo.OnExecuteTransferAction +=
                    new EventHandler<ExecuteActionEventArgs>(InfoOnExecuteTransferAction);
            }
        }

        /// <summary>
        /// Sources are checked in the order Vanquish, Ultimate TCC, Ultimate ACC, and the first
        /// match wins. ACC sources report Predefined, the others Translate, and an unknown source
        /// leaves Result untouched.
        /// </summary>
        private void InfoOnQueryTranslationCapabilities(object sender, QueryTranslationCapabilitiesEventArgs queryArgs)
        {
            if (VanquishMethodTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                queryArgs.Result = TranslationCapability.Translate;
                return;
            }

            if (UltimateTCCTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                queryArgs.Result = TranslationCapability.Translate;
                return;
            }

            if (UltimateACCTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                queryArgs.Result = TranslationCapability.Predefined;
                return;
            }
        }

        /// <summary>
        /// Only the check is static; the matching module instance is created here on first use and
        /// fills in the target on queryArgs.
        /// </summary>
        private void InfoOnQueryTargetDevice(object sender, QueryTargetDeviceEventArgs queryArgs)
        {
            if (VanquishMethodTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                VanquishMethodTransferModule.GetTranslateTarget(queryArgs);
                return;
            }

            if (UltimateTCCTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                UltimateTCCTransferModule.GetTranslateTarget(queryArgs);
                return;
            }

            if (UltimateACCTransfer.ResponsibleFor(queryArgs.SourceDriverID))
            {
                UltimateACCTransferModule.GetTranslateTarget(queryArgs);
                return;
            }
        }


        /// <summary>
        /// Vanquish sources get no symbol-by-symbol translation here; their transfer goes through
        /// CollectActionsAndMessages and the actions executed later.
        /// </summary>
        private void InfoOnTranslateSymbol(object sender, TranslateSymbolEventArgs args)
        {
            if (UltimateTCCTransfer.ResponsibleFor(args.SourceDriverID))
            {
                UltimateTCCTransferModule.TranslateSymbol(args);
                return;
            }

            if (UltimateACCTransfer.ResponsibleFor(args.SourceDriverID))
            {
                UltimateACCTransferModule.TranslateSymbol(args);
                return;
            }
        }
        /// <summary>
        /// Both Ultimate sources share one page type, each given its own module, and the page goes
        /// first in the wizard; other sources get no page.
        /// </summary>
        private void InfoOnCreateDevicePage(object sender, CreateDevicePageEventArgs args)
        {
            if (UltimateTCCTransfer.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePageUltimateVanquishCC(UltimateTCCTransferModule);
                args.PageOrder = WizardPageOrder.VeryFirst;
                return;
            }

            if (UltimateACCTransfer.ResponsibleFor(args.SourceDriverID))
            {
                args.PageControl = new TranslatePageUltimateVanquishCC(UltimateACCTransferModule);
                args.PageOrder = WizardPageOrder.VeryFirst;
                return;
            }
        }

        /// <summary>
        /// Only Vanquish sources contribute actions and messages, which come back as VTCCActionBase
        /// instances in InfoOnExecuteTransferAction.
        /// </summary>
        private void InfoOnOnCollectActionsAndMessages(object sender, CollectActionsAndMessagesEventArgs args)
        {
            if (VanquishMethodTransfer.ResponsibleFor(args.SourceDriverID))
            {
                VanquishMethodTransferModule.CollectActionsAndMessages(args);
                return;
            }
        }

        private void InfoOnExecuteTransferAction(object sender, ExecuteActionEventArgs translateActionEventArgs)
        {
            // Any action that is not a VTCCActionBase is marked as failed. Otherwise routing uses
            // the action's own SourceDriverID rather than a value on the event arguments.
            VTCCActionBase transferAction = translateActionEventArgs.Action as VTCCActionBase;
            if (transferAction == null)
            {
                translateActionEventArgs.Failed = true;
                return;
            }

            if (VanquishMethodTransfer.ResponsibleFor(transferAction.SourceDriverID))
            {
                transferAction.Execute(translateActionEventArgs.Component, VanquishMethodTransferModule);
                return;
            }

            if (UltimateTCCTransfer.ResponsibleFor(transferAction.SourceDriverID))
            {
                transferAction.Execute(translateActionEventArgs.Component, UltimateTCCTransferModule);
                return;
            }

            // If no module claims the driver ID, nothing runs and Failed is left as it was.
            if (UltimateACCTransfer.ResponsibleFor(transferAction.SourceDriverID))
            {
                transferAction.Execute(translateActionEventArgs.Component, UltimateACCTransferModule);
                return;
            }
        }
    }
}
