/*
 * Read-only grid cells that show fixed, centered text on an optional background colour; saving
 * them always reports no error. TextItemAdv adds a settable alignment and lets callers replace the
 * text with a number formatted in the current culture.
 */
using System;
using System.Drawing;
using Syncfusion.Windows.Forms.Grid;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	internal class TextItem: IVirtualItem
	{
		# region constructors
		public TextItem(String text, Color backColor)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			MText = text;
			m_BackColor = backColor;
		}

		public TextItem(String text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			MText = text;
			// Color.Empty means QueryCell leaves the grid's own background unchanged.
			m_BackColor = Color.Empty;
		}

		#endregion constructors

		#region IVirtualItem Members

		public virtual void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			cellStyle.Text = MText;
			// Disabling the cell blocks editing, so SaveCell never has user text to handle.
			cellStyle.Enabled = false;
			if (m_BackColor != Color.Empty)
			{
				cellStyle.BackColor = m_BackColor;
			}
			cellStyle.HorizontalAlignment = GridHorizontalAlignment.Center;
		}
	
		public String SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			return String.Empty;
		}

		#endregion

		#region protected members
		protected String MText;
		#endregion

		private readonly Color m_BackColor;
	}

	internal class TextItemAdv: TextItem
	{
		# region constructors
		public TextItemAdv(String text, Color backColor, String numericNumberFormat) : base(text, backColor)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			m_Format = numericNumberFormat;
			m_TextAlignment = GridHorizontalAlignment.Left;
		}
		#endregion constructors

		#region other properties/methods
		public GridHorizontalAlignment TextAlignment
		{
			set { m_TextAlignment = value; }
		}

		/// <summary>
		/// The base sets centered alignment first, and this override then replaces it with the
		/// stored alignment, which is Left unless set.
		/// </summary>
		public override void QueryCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			base.QueryCell(grid, cellStyle, rowIndex, colIndex);
			cellStyle.HorizontalAlignment = m_TextAlignment;
		}

		/// <summary>
		/// Null clears the text. With no format, the number uses the current culture's default
		/// form. Otherwise the given format applies, so 1.5 with "F2" becomes "1.50" in a culture
		/// that uses a point as the decimal separator.
		/// </summary>
		public void UpdateAndFormatCellValue(double? value)
		{
			if (value != null)
			{
				if (String.IsNullOrEmpty(m_Format))
				{
					MText = value.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
					return;
				}
				MText = value.Value.ToString(m_Format, System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
				return;
			}
			MText = String.Empty;
		}
		#endregion

		#region private members
		private readonly String m_Format;
		private GridHorizontalAlignment m_TextAlignment;
		#endregion
	}	
}
