using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.VTCC.EditorPlugIn
{
  /// <summary>
  /// Column page: the compartment's columns and their identification data, one list column per
  /// column device (the editor's column property view).
  /// </summary>
  public class ColumnPage : UserControl, IInitPage
  {
    private readonly ColumnPropertyView m_ColumnPropertyView;

    public ColumnPage()
    {
      m_ColumnPropertyView = new ColumnPropertyView { Name = "m_ColumnPropertyView", Dock = DockStyle.Fill };
      Controls.Add(m_ColumnPropertyView);
      Size = new System.Drawing.Size(520, 300);
    }

    public void Initialize(IPage page, IEditMethod editMethod)
    {
      (page as IPageHelpSupport).TopicId = HelpTopicId.ColumnPage;
    }
  }
}
