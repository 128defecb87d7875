/*
 * Declares an empty model class with only a parameterless constructor.
 */
namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 診断情報保持クラスです。
    /// </summary>
    public class DiagnosedData
    {
        public DiagnosedData()
        {
        }
    }
}
