/*
 * An observable list of AnalyzeServerData with thin add and remove wrappers, plus a constructor
 * that fills a new list from copies of another list's items.
 */
using System.Collections.ObjectModel;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 解析サーバーデータリスト
    /// </summary>
    public class AnalyzeServerDataList : ObservableCollection<AnalyzeServerData>
    {
        /// <summary>
        /// 初期コンストラクタ
        /// </summary>
        public AnalyzeServerDataList() : base()
        {
        }

        /// <summary>
        /// 初期リストを渡すコンストラクタ
        /// </summary>
        public AnalyzeServerDataList(AnalyzeServerDataList iniList) : base()
        {
            // Each element goes through new AnalyzeServerData(data), so the new list holds its own
            // instances rather than sharing them with iniList; a null iniList throws at the
            // foreach.
            foreach (AnalyzeServerData data in iniList)
            {
                AddData(new AnalyzeServerData(data));
            }
        }

        /// <summary>
        /// データの追加
        /// </summary>
        /// <param name="data">追加するデータ</param>
        public void AddData(AnalyzeServerData data)
        {
            Add(data);
        }

        /// <summary>
        /// データの削除
        /// </summary>
        /// <param name="data">削除するデータ</param>
        public void RemoveData(AnalyzeServerData data)
        {
            Remove(data);
        }


    }

}
