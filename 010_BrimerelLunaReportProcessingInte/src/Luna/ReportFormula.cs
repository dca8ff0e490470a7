// Value of a report formula, as row data contexts hand out their sort results.
namespace Brimerel.Luna.ReportFormula
{
    public class ReportValue
    {
    }
}
