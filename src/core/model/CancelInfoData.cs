namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 解析取消情報
    /// </summary>
    public class CancelInfoData
    {
       public string User { get; set; }     // 取消ユーザ
       /// <summary>
       /// Held as text; no date parsing or format check happens here.
       /// </summary>
       public string Date { get; set; }     // 取消日
    }

}
