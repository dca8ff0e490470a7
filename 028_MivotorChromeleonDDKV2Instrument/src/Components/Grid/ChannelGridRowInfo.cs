/*
 * Two grid-row helpers live here. One is a checkbox cell that keeps a flush flag and converts it
 * to and from the grid's "true"/"false" cell text. The other is a struct holding a channel's
 * description, its enclosing component and an optional editor. QueryCell shows the stored flag and
 * SaveCell reads the edited text back into it.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Grid
{
	internal class FlushCheckItem : IVirtualItem
	{
		public bool FlushEnabled
		{
			get
			{
				return m_flushEnabled;
			}
		}

		public FlushCheckItem()
		{
		}

		public FlushCheckItem(bool flushEnabled)
		{
			m_flushEnabled = flushEnabled;
		}

		public void QueryCell(GridBase grid, GridStyleInfo cellStyle, int gridRowIndex, int gridColIndex)
		{
			// Each query rebuilds the whole style, so the checkbox always shows m_flushEnabled and
			// uses the same checked and unchecked strings that SaveCell compares against.
			cellStyle.CellType = GridCellTypeName.CheckBox;
			cellStyle.CheckBoxOptions = new GridCheckBoxCellInfo(CheckedValue, UncheckedValue, string.Empty, true);
			cellStyle.Text = m_flushEnabled ? CheckedValue : UncheckedValue;
			cellStyle.HorizontalAlignment = GridHorizontalAlignment.Center;
		}

		public string SaveCell(GridBase grid, GridStyleInfo cellStyle, int rowIndex, int colIndex)
		{
			string result = string.Empty;
			// The comparison is exact and case-sensitive, so any text other than "true" (for
			// example "True") clears the flag. The method always returns an empty string.
			m_flushEnabled = cellStyle.Text.Equals(CheckedValue, StringComparison.InvariantCulture);
			return result;
		}

		private bool m_flushEnabled;
		private const string CheckedValue = "true";
		private const string UncheckedValue = "false";
	}

	public struct ChannelGridRowInfoCore
	{
		public ChannelGridRowInfoCore(IChannelEditor channelEditor)
		{
			if (channelEditor == null)
			{
				throw new ArgumentNullException("channelEditor");
			}
			m_ChannelDescription = channelEditor.ChannelDescription;
			m_ChannelComponent = channelEditor.Component;
			m_ChannelEditor = channelEditor;
		}

		public ChannelGridRowInfoCore(IChannelDescription channelDescription, IEditorComponent channelComponent)
		{
			if (channelDescription == null)
			{
				throw new ArgumentNullException("channelDescription");
			}
			m_ChannelDescription = channelDescription;
			m_ChannelComponent = channelComponent;
			m_ChannelEditor = null;
		}

		public bool IsValid
		{
			get
			{
				// Both constructors reject a null description, so only a default-initialised
				// struct reports false here.
				return (null != m_ChannelDescription);
			}
		}

		public IChannelDescription ChannelDescription
		{
			get { return m_ChannelDescription; }
		}

		public IEditorComponent ChannelComponent
		{
			get
			{
				return m_ChannelComponent;
			}
		}

		public IChannelEditor ChannelEditor
		{
			get
			{
				return m_ChannelEditor;
			}
		}

		/// <summary>
		/// If the channel editor exists, it is return.
		/// Otherwise, a new one is create and return.
		/// </summary> 
		/// <param name="parentComponent">The parent component.</param>
		/// <returns>The channel editor.</returns>
		internal IChannelEditor GetOrCreateChannelEditor(IEditorComponent parentComponent)
		{
			// The editor is looked up in this order: the stored editor, then one created for the
			// enclosing component, then one created for parentComponent. A created editor is not
			// kept in the struct, so a later call reaches CreateChannelEditor again.
			if (ChannelEditor != null)
			{
				return ChannelEditor;
			}
			
			if (ChannelComponent != null)
			{
				return ChannelDescription.CreateChannelEditor(ChannelComponent);
			}

			return ChannelDescription.CreateChannelEditor(parentComponent);
		}

		private IChannelDescription m_ChannelDescription;

		private IEditorComponent m_ChannelComponent; // enclosing component of this channel

		private IChannelEditor m_ChannelEditor; // editor of this channel
	}
} // namespace
