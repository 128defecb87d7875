/*
 * Holds the visibility filter for pins and their annotations: checked lists of judgements, pin
 * colour names and last persons, an inclusive probability range and a modification state.
 * CreateCheckedListItems fills the lists from a set of annotations, with every distinct value
 * checked, and records the cell-name encoding in use at that moment. It must run before Filters,
 * which reads the lists. Each Filters call first rewrites the judgement items if
 * Globals.CytoEncoding has changed since then, and then rejects an annotation on the first
 * criterion it fails. The property setters raise PropertyChanged only when the value actually
 * changes.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// ピンに対するフィルター設定を扱います．
    /// </summary>
    public class PinFilter
    {
        /// <summary>
        /// フィルター設定が依拠するピン情報のセル表現名表記法が変更された際に，フィルター設定内容を更新するために使われます．
        /// </summary>
        private Annotation.CytoEncoding cytoEncoding;

        /// <summary>陽性率の下限．</summary>
        private double probabilityLowerLimit;
        /// <summary>陽性率の上限．</summary>
        private double probabilityUpperLimit;
        /// <summary>
        /// 修正されたかどうかのフィルタリング状態です．
        /// </summary>
        private ModificationState modification;

        /// <summary>
        /// 修正されたかどうかによるフィルタリングの種類です．
        /// </summary>
        public enum ModificationState { AnyModification, CleanOnly, DirtyOnly };

        /// <summary>プロパティ値が変化した際に発生するイベントです．</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>陽性性／陰性性のリストです．チェック状態は可視状態を示します．</summary>
        public List<CheckedListItem<string>> Judgements { get; set; }

        /// <summary>陽性率の下限．</summary>
        public double ProbabilityLowerLimit
        {
            get { return probabilityLowerLimit; }
            set
            {
                // The equality check avoids raising PropertyChanged when a binding writes back the
                // same value, for example setting 0 when the limit is already 0.
                if (probabilityLowerLimit != value)
                {
                    probabilityLowerLimit = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProbabilityLowerLimit"));
                }
            }
        }

        /// <summary>陽性率の上限．</summary>
        public double ProbabilityUpperLimit
        {
            get { return probabilityUpperLimit; }
            set
            {
                if (probabilityUpperLimit != value)
                {
                    probabilityUpperLimit = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ProbabilityUpperLimit"));
                }
            }
        }

        /// <summary>ピンの色名のリストです．チェック状態は可視状態を示します．</summary>
        public List<CheckedListItem<string>> PinColorNames { get; set; }

        /// <summary>作者のリストです．チェック状態は可視状態を示します．</summary>
        public List<CheckedListItem<string>> Persons { get; set; }

        /// <summary>
        /// 修正されたかどうかのフィルタリング状態
        /// </summary>
        public ModificationState Modification
        {
            get { return modification; }
            set
            {
                // Filters reads Modification on every call, so a change applies to the next
                // filtering pass without rebuilding the lists.
                if (modification != value)
                {
                    modification = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Modification"));
                }
            }
        }

        /// <summary>コンストラクタです．</summary>
        public PinFilter()
        {
            //0%でも陽性であり，0%より詳細に設定する必要はありません．
            probabilityLowerLimit = 0;
            //100％でOKです．
            probabilityUpperLimit = 100;
            //デフォルトでは，フィルタリングしません．
            modification = ModificationState.AnyModification;
        }

        /// <summary>
        /// チェックボックスリストのリストアップ{Judgements, PinColorNames, Persons}をアノテーションから生成します．
        /// </summary>
        /// <param name="annotations">アノテーション</param>
        public void CreateCheckedListItems(List<Annotation> annotations)
        {
            //現在のセル表現名表記法を記憶しておきます．
            cytoEncoding = Globals.CytoEncoding;

            // With null annotations, the three lists keep their previous contents (null if they
            // were never built), while the encoding above is still recorded.
            if (annotations != null)
            {
                Judgements = new List<CheckedListItem<string>>();
                // Each parallel plain list records the values already added, so a value seen on
                // many annotations yields one checked item. For example, three annotations
                // coloured red, red and blue give two items.
                var judgements = new List<string>();
                PinColorNames = new List<CheckedListItem<string>>();
                var pinColorNames = new List<string>();
                Persons = new List<CheckedListItem<string>>();
                var persons = new List<string>();
                foreach (var annotation in annotations)
                {
                    AddCheckedListItem(annotation.DisplayJudgement, Judgements, judgements);
                    AddCheckedListItem(annotation.PinColorName, PinColorNames, pinColorNames);
                    AddCheckedListItem(annotation.LastPerson, Persons, persons);
                }

                // 陽性性／陰性性のリストを並び替えます．
                Judgements.Sort(delegate (CheckedListItem<string> x, CheckedListItem<string> y)
                                { return string.Compare(x.Item, y.Item); });
            }
        }

        /// <summary>
        /// チェックボックスリストにアノテーションのアイテムを追加します．
        /// </summary>
        /// <typeparam name="T">リストアップ対象の型</typeparam>
        /// <param name="item">リストアップ対象</param>
        /// <param name="list">リスト</param>
        /// <param name="uniqueList">リスト（重複判定用）</param>
        private void AddCheckedListItem<T>(T item, List<CheckedListItem<T>> list, List<T> uniqueList)
        {
            // Duplicate detection uses the default equality of T, which for strings is ordinal and
            // case-sensitive, so "Red" and "red" become separate items.
            if (!uniqueList.Contains(item))
            {
                // New items start checked, so a freshly built filter hides nothing.
                CheckedListItem<T> checkedListItem = new CheckedListItem<T> { Item = item, IsChecked = true };
                list.Add(checkedListItem);
                uniqueList.Add(checkedListItem.Item);
            }
        }

        /// <summary>
        /// フィルター設定が依拠するピン情報のセル表現名表記法と現在のセル表現名表記法が異なる場合には，
        /// フィルタリングを予定している陽性性／陰性性リストの各行の情報を現在のセル表現名表記法にもとづいて更新します．
        /// </summary>
        /// <remarks>
        /// 理由： フィルタリングを予定している陽性性／陰性性リストの各行の情報を変更しないと，
        /// フィルタリングを予定している陽性性／陰性性リストの各行がいつまで経っても一致せず，
        /// フィルタリングに失敗するから（ピン情報のセル表現名表記であればフィルタリングは常に成功しますが）．
        /// </remarks>
        private void UpdateCheckedListItems()
        {
            // This runs only when the current encoding differs from the one the items were written
            // in, so repeated Filters calls cost one comparison.
            if (cytoEncoding != Globals.CytoEncoding)
            {
                foreach (var judgement in Judgements)
                {
                    // Each judgement is translated from the old encoding to English, and then from
                    // English to the current encoding, using the cell name list of the current
                    // organ. Its IsChecked state stays on the same item.
                    string englishJudgement = CellNameDataListHelper.CellNameInEnglish(Globals.GetOrganToCellNameList(Globals.OrganName), cytoEncoding, judgement.Item);
                    judgement.Item = CellNameDataListHelper.CellNameInEncoding(Globals.GetOrganToCellNameList(Globals.OrganName), Globals.CytoEncoding, englishJudgement);
                }
                // Recording the new encoding afterwards stops the items from being translated a
                // second time on the next call.
                cytoEncoding = Globals.CytoEncoding;
            }
        }

        /// <summary>
        /// ピンがフィルター設定にマッチしているかどうかを返します．
        /// </summary>
        /// <param name="pin">ピン</param>
        /// <returns>マッチしていればtrue</returns>
        public bool Filters(Pin pin)
        {
            // Delegates to the annotation overload, so pins and annotations are judged by the same
            // rules.
            return Filters(pin.Annotation);
        }

        /// <summary>
        /// アノテーションがフィルター設定にマッチしているかどうかを返します．
        /// </summary>
        /// <param name="annotation">アノテーション</param>
        /// <returns>マッチしていればtrue</returns>
        public bool Filters(Annotation annotation)
        {
            // フィルター設定が依拠するピン情報のセル表現名表記法が変更された際に，フィルター設定内容を更新します．
            UpdateCheckedListItems();

            // Criteria are tested in a fixed order, and the first failure returns false without
            // evaluating the later ones.
            if (!FilterCheckedList(Judgements, annotation.DisplayJudgement)) return false;
            // Both bounds are inclusive: with limits 0 and 100, probabilities 0 and 100 pass,
            // while 100.5 fails.
            if (annotation.Probability < ProbabilityLowerLimit || annotation.Probability > ProbabilityUpperLimit) return false;
            if (!FilterCheckedList(PinColorNames, annotation.PinColorName)) return false;
            if (!FilterCheckedList(Persons, annotation.LastPerson)) return false;
            // AnyModification skips both branches, so IsDirty is ignored.
            if (Modification == ModificationState.CleanOnly)
            {
                if (annotation.IsDirty) return false;
            }
            else if (Modification == ModificationState.DirtyOnly)
            {
                if (!annotation.IsDirty) return false;
            }
            return true;
        }

        /// <summary>
        /// リスト上のアイテムがチェックされていないかどうかを返します．
        /// </summary>
        /// <typeparam name="T">リストアップ対象の型</typeparam>
        /// <param name="list">リスト</param>
        /// <param name="item">リスト上のアイテムを検索するための検索条件となるアイテム</param>
        /// <returns>リスト上のアイテムがチェックされていなければfalse</returns>
        private bool FilterCheckedList<T>(List<CheckedListItem<T>> list, T item)
        {
            // Items whose Item is null are skipped in the search, so a null value never finds an
            // item and always passes.
            CheckedListItem<T> checkedListItem = list.Find(x => x.Item != null && x.Item.Equals(item));
            // A value missing from the list passes; only a value whose item is found and unchecked
            // rejects the annotation. For example, a colour first seen after the lists were built
            // is shown whatever is checked.
            if (checkedListItem != null && checkedListItem.IsChecked == false) return false;
            return true;
        }
    }
}
