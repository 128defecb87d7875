/*
 * Declares an empty model class with only a parameterless constructor.
 */
namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 移動すべきファイルを保持するクラスです。
    /// </summary>
    public class MoveFileData
    {
        public MoveFileData()
        {
        }
    }
}
