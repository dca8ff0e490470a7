/*
 * Grid placeholder cell that displays the new-row text. When the cell is saved, it passes itself,
 * the row index and the stage it was built for to a callback supplied by the caller. The typed
 * text is not kept.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid;
using Syncfusion.Windows.Forms.Grid;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.Properties;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.GridItems {
    class AddNewRowItem : IVirtualItem {
        public delegate void CallBackDelegate( IVirtualItem sender, int rowIndex, IStage stage );

        private CallBackDelegate m_CallBack;
        private IStage m_Stage;

        public AddNewRowItem( IStage stage, CallBackDelegate callBack ) {
            // The callback is required, but the stage is stored unchecked and may be null.
            if (callBack == null) {
                throw new ArgumentNullException( "callBack" );
            }

            m_CallBack = callBack;
            m_Stage = stage;
        }


        public void QueryCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            cellStyle.Text = Resources.NewRow;
        }

        public string SaveCell( GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex ) {
            m_CallBack( this, rowIndex, m_Stage );

            // An empty string reports that saving raised no error.
            return string.Empty;
        }
    }
}
