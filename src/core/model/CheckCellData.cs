namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// PdfPrintImageData に渡すための画像情報です
    /// </summary>
    public class CheckCellData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckCellData()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="origin">元データ</param>
        public CheckCellData(CheckCellData origin)
        {
            // This copies both values, so later changes to origin do not affect the copy. A null
            // origin throws NullReferenceException.
            Check = origin.Check;
            CellName = origin.CellName;
        }

        /// <summary>
        /// チェック状態
        /// </summary>
        public bool Check
        {
            get;
            set;
        }

        /// <summary>
        /// 細胞名
        /// </summary>
        public string CellName
        {
            get;
            set;
        }
    }
}
