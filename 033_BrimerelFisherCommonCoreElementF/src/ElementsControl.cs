namespace BrimerelFisher.CommonCore.ElementFormsControls
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using BrimerelFisher.CommonCore.Element;
    using BrimerelFisher.CommonCore.ElementFormsControls.Properties;

 

    /// <summary>
    /// Defines interaction with an element control
    /// </summary>
    /// <param name="data">Result data from the element</param>
    public delegate void DelegateElement(ElementsControlData data);

    /// <summary>
    /// Control for interacting with elements on a form
    /// </summary>
    public partial class ElementsControl : UserControl
    {
        /// <summary>
        /// Indicates a custom element file has been opened once
        /// </summary>
        private bool customElementsOpened;

        /// <summary>
        /// Custom elements opened
        /// </summary>
        CustomElements custom;

        /// <summary>
        /// Indicates the open file dialog for custom elements
        /// </summary>
        private OpenFileDialog customElementsBrowseDialog;
                           

        /// <summary>
        /// The element data
        /// </summary>
        private ElementsControlData m_objElementsControlData;

        /// <summary>
        /// Define public field Element
        /// </summary>
        private DelegateElement m_ElementDeleg;

        /// <summary>
        /// Gets or sets DelegateElement
        /// </summary>
        public DelegateElement Element
        {
            get
            {
                return this.m_ElementDeleg;
            }

            set
            {
                this.m_ElementDeleg = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementsControl"/> class.
        /// </summary>
        public ElementsControl()
        {
            this.InitializeComponent();
            this.InitializeControlValues();
        }

        /// <summary>
        ///  Initialize Control Values method
        /// </summary>
        private void InitializeControlValues()
        {
            this.m_objElementsControlData = new ElementsControlData();           
            // Selects the second reference entry by default. The designer adds four items, so this
            // index exists.
            this.comboReference.SelectedIndex = 1;
        }

        /// <summary>
        /// initialize the specific formula
        /// </summary>
        /// <returns>operation success</returns>
        public bool Initialize()
        {
            // The entry is chosen by matching the stored Reference against the item text. The
            // stored Reference is an empty string unless it has been set.
            this.comboReference.SelectedItem = m_objElementsControlData.Reference;                     
            return true;
        }
        
        /// <summary>
        /// Gets the composition formula.
        /// </summary>
        /// <returns>Structure containing updated formula</returns>
        public ElementsControlData GetData()
        {
            ElementsControlData elementData = new ElementsControlData();
            // Only the displayed text of the chosen entry is carried. The index is not kept.
            elementData.Reference = this.comboReference.Text;         
                      
            if (this.m_ElementDeleg != null)
            {
                // Subscribers get a separate copy, so changes they make do not reach the object
                // returned to the caller.
                this.Element(new ElementsControlData(elementData));
            }

            return elementData;
        }

        /// <summary>
        /// The mouse enters Combo Reference
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">event arguments</param>
        private void comboReference_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip is set on enter and cleared on leave, so it shows only while the pointer
            // is over the combo box.
            this.toolTipReference.SetToolTip(this.comboReference, ElementFormsControls.Properties.Resources.ElementsTooltip);
        }

        /// <summary>
        ///  The mouse leaves Combo Reference
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">event arguments</param>
        private void comboReference_MouseLeave(object sender, EventArgs e)
        {
            this.toolTipReference.SetToolTip(this.comboReference, string.Empty);
        }

        /// <summary>
        /// Button Load File method
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">event arguments</param>
        private void buttonLoadFile_Click(object sender, EventArgs e)
        {
            // The dialog is built once and then reused. Later clicks reopen it with the folder and
            // file name from the previous choice.
            if (!customElementsOpened)
            {
                this.customElementsBrowseDialog = new OpenFileDialog();
                this.customElementsBrowseDialog.Filter = "text files (*.txt)|*.txt";
                this.customElementsBrowseDialog.InitialDirectory = Properties.Resources.CustomElementsDialogFilePath;
                this.customElementsBrowseDialog.FileName = null;
                customElementsOpened = true;
            }
            DialogResult result = this.customElementsBrowseDialog.ShowDialog();

            // Cancelling the dialog leaves the previously loaded elements in place.
            if (result == DialogResult.OK)
            {
                string fileName = this.customElementsBrowseDialog.FileName;
                custom = CustomElements.FromFile(fileName);

                // A file that FromFile cannot turn into elements results in nothing being written.
                if (custom != null)
                {
                    try
                    {
                        custom.ToFile(@"C:\CustomElementsFile");
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        MessageBox.Show(ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 0);
                    }
                }
            }
        }
    }
}
