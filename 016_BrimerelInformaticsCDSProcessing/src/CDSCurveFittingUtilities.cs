// Curve-fitting enumerations of the CDS processing engine, as the calibration rows hold them.
namespace Brimerel.Informatics.CDS.Processing.CDSCurveFittingUtilities
{
    public enum CurveFitType
    {
    }

    public enum TransformationType
    {
    }

    public enum WeightFormula
    {
    }

    public enum Extrapolation
    {
    }
}
