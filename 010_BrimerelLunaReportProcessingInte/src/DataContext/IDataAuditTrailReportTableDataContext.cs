/*
 * Builds cell and row contexts for data audit trail tables; row contexts take a sort formula
 * string instead of row sorting data.
 */
namespace Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataContext
{
	using System.Collections.Generic;
	using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;
	using Brimerel.Luna.ReportProcessing.Interfaces.DataContext;
	using Brimerel.Luna.ReportProcessing.Interfaces.Chromeleon.DataAccess;

	public interface IDataAuditTrailReportTableDataContext: IReportTableDataContext
	{
		IReportCellDataContext CreateCellContext(ITableColumnInstance colInstance, IChromeleonReportDataContext reportDataContext);
		IReportRowDataContext CreateRowContext(IChromeleonReportDataContext reportDataContext, string invariantSortFormula);
		/// <summary>
		/// Takes the column formulas as a list; ContainsDetailFormula has no parameter, while
		/// IsDetailFormula checks one given formula.
		/// </summary>
		void InicializeCollumnsFormulas(IList<string> formulas);
		bool ContainsDetailFormula();
		bool IsDetailFormula(string formula);

	}
}
