#region --- Namespaces ---

using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn.Properties;

#endregion //--- Namespaces ---

namespace Mivotor.DDK.V2.ChromatographySystem.EditorPlugIn {
	/// <summary>
	/// This component defines the wizard page for selecting the injector in a multi injector system.
	/// Currently every device model that implements an injector could be selected in the page.
	/// </summary>
	public partial class InjectorSelectionPage : UserControl, IInitPage {
		#region --- Members ---

		private IPage m_Page;

		private IInjectorDeviceCollection m_InjectorDevices;

		/// <summary>
		/// -1 until the page is first entered. It then holds the index shown on entry, so
		/// validation can tell whether the user changed the choice.
		/// </summary>
		int m_InitialSelectedInjectorIndex = -1;

		#endregion //--- Members ---

		#region --- Methods ---
		/// <summary>
		/// Standard Ctor
		/// </summary>
		public InjectorSelectionPage() {
			InitializeComponent();
		}

		/// <summary>
		/// Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IInitPage interface implementation.
		/// Connects the component with the framework.
		/// </summary>
		public void Initialize(IPage page, IEditMethod editMethod) {
			((IPageHelpSupport)page).TopicId = Mivotor.Chromeleon.Help.HelpTopicId.System_WP_InjectorSelectionPage;

			m_Page = page;

			//
			// register handlers for the framework events
			//
			m_Page.Component.PageEnterEvent += Component_PageEnterEvent;
			m_Page.Component.PageLeaveEvent += Component_PageLeaveEvent;
			m_Page.Component.PageValidationEvent += Component_PageValidationEvent;

			//
			// Synchronize selected injector
			//
			m_InjectorDevices = m_Page.Component.SystemComponent.InjectorSubsystem.InjectorDevices;
			// Initialize hides the page, and only this handler makes it visible later.
			m_InjectorDevices.OnApplyInjectorSelection += InjectorDevices_OnApplyInjectorSelection;

			//
			// hide the page for now
			//
			m_Page.Visible = false;
		}

		private void InjectorDevices_OnApplyInjectorSelection(object sender, InjectorSelectionChangeArgs e) {
			// React only on device model selection wizard or SelectedInjector property coming from  IImportExport interface 
			if (e.Context == DeviceSelectionChangeContext.Wizard ||
				e.Context == DeviceSelectionChangeContext.IImportExport) {
				// With one injector the page shows only in the editor, and only while that
				// injector is not selected. With no injectors it stays hidden.
				if (m_InjectorDevices.Count == 1) {
					// hide if editor and hard selection
					if (m_Page.Component.EditMethod.Mode == EditMode.Editor) {
						m_Page.Visible = (!m_InjectorDevices[0].Selected);
					} else {
						m_Page.Visible = (false);
					}
				} else if (m_InjectorDevices.Count > 1) {
					// multi inject system, page must be always shown
					m_Page.Visible = (true);
				} else {
					m_Page.Visible = (false);
				}
			}
		}

		/// <summary>
		/// Handles the PageValidationEvent.
		/// </summary>
		private void Component_PageValidationEvent(object sender, PageValidationArgs e) {
			if (m_Page.Component.EditMethod.Mode == EditMode.Editor) {
				if (m_InitialSelectedInjectorIndex != m_ListBoxInjectors.SelectedIndex) {
					// warn the user
					string message = string.Format(Resources.InjectorSelectionChangedHint, m_InjectorDevices[m_ListBoxInjectors.SelectedIndex].Symbol.Name);

					if (MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel) {
						// Cancel fails validation. The text is empty because the warning box has
						// already told the user.
						e.Fail(string.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Handles the framework PageLeaveEvent for this page.
		/// </summary>
		private void Component_PageLeaveEvent(object sender, PageLeaveArgs e) {
			((IInjectorDeviceCollectionExtensions)m_InjectorDevices).SelectedInjectorIndex = m_ListBoxInjectors.SelectedIndex;
		}

		/// <summary>
		/// Handles the framework PageEnterEvent for this page.
		/// </summary>
		private void Component_PageEnterEvent(object sender, PageEnterArgs e) {
			//
			// fill the list box with the injectors
			//
			m_ListBoxInjectors.Items.Clear();

			// Items are added in collection order, so a list index is also the injector index used
			// on leave and in validation.
			foreach (IInjectorDevice item in m_InjectorDevices) {
				m_ListBoxInjectors.Items.Add(item.Symbol.Name);
			}

			m_InitialSelectedInjectorIndex = ((IInjectorDeviceCollectionExtensions)m_InjectorDevices).SelectedInjectorIndex;
			// This must follow filling the list, because a ListBox throws when given an index
			// beyond its item count.
			m_ListBoxInjectors.SelectedIndex = m_InitialSelectedInjectorIndex;
		}

		#endregion //--- Methods ---
	}
}
