/*
 * Keeps the sequence of annotation registrations, each an Entry with a timestamp and its
 * annotations, appended in order to Entries; Latest reads the last one.
 */
using System;
using System.Collections.Generic;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// アノテーション履歴
    /// </summary>
    public class AnnotationHistory
    {
        /// <summary>
        /// アノテーション登録の1回分
        /// </summary>
        public class Entry
        {
            /// <summary>
            /// 初期コンストラクタ
            /// </summary>
            public Entry()
            {
                // CreateDate stays DateTime.MinValue until it is set, and Annotations starts as an
                // empty list rather than null.
                CreateDate = DateTime.MinValue;
                Annotations = new List<Annotation>();
            }

            /// <summary>
            /// 登録日時
            /// </summary>
            public DateTime CreateDate
            {
                get;
                set;
            }
            /// <summary>
            /// 登録情報
            /// </summary>
            public List<Annotation> Annotations
            {
                get;
                set;
            }
        }

        /// <summary>
        /// アノテーション登録の複数回
        /// </summary>
        public List<Entry> Entries { get; private set; }

        /// <summary>
        /// 最新の登録
        /// </summary>
        public Entry Latest {
            get {
                // Picks the last entry by position rather than by CreateDate, and returns null on
                // an empty history.
                if (Entries.Count > 0) {
                    return Entries[Entries.Count - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// 初期コンストラクタ
        /// </summary>
        public AnnotationHistory()
        {
            // The private setter means the list is created only here, though outside code can
            // still add or remove entries through it.
            Entries = new List<Entry>();
        }
    }

}
