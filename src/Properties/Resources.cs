/*
 * Serves the application's localized message, status and dialog-title strings from the embedded
 * resource table as static read-only properties. Every property passes its own name as the lookup
 * key to one shared ResourceManager, which is created on first access and then cached, together
 * with the Culture override. While Culture is null, lookups follow the calling thread's
 * CurrentUICulture. Some strings are composite format strings with {0} and {1} placeholders that
 * callers fill through string.Format.
 */
namespace CytoDetectViewer.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder が ResGen
    // または Visual Studio のようなツールを使用して生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        /// <summary>
        /// Cached manager shared by every property; null until the ResourceManager getter first
        /// runs, then reused for the rest of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every GetString call; null by default, in which case ResourceManager
        /// uses the thread's CurrentUICulture and walks its fallback chain down to the neutral
        /// resources.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal constructor, so no code outside the assembly can create an instance; nothing
        /// needs one because every member is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation: the manager is built the first time any string is requested, so
                // merely loading the class reads no resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is the namespace plus class name of the embedded .resources;
                    // if it does not match, the first GetString call throws
                    // MissingManifestResourceException instead of returning text.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CytoDetectViewer.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                // Later calls skip construction and return the same instance, so every property
                // shares one resource-set cache.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns the override only; null here does not mean no culture is used, only that
                // the thread's UI culture decides.
                return resourceCulture;
            }
            set {
                // The field is static, so setting it changes the language of every later lookup on
                // every thread; strings already read are not updated.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   &lt; [CYTO-PAD] 抹消箇所があります。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string CYTO_PAD_SKIP_OVER {
            get {
                // The key passed is the literal property name; if the .resx entry is renamed
                // without this string, GetString finds nothing and returns null rather than
                // throwing.
                return ResourceManager.GetString("CYTO_PAD_SKIP_OVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; handcount 核マーカーを手数種別毎に分別してcsvに出力します。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string DESCRIPTION_EXPORT_PARA {
            get {
                // Plain sentence with no placeholders, so callers can display it as returned
                // without string.Format.
                return ResourceManager.GetString("DESCRIPTION_EXPORT_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡対象となる画像ファイルを指定して下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string DIALOG_MESS_IMAGE_PATH {
            get {
                // Key and text carry no arguments; the string is shown as returned.
                return ResourceManager.GetString("DIALOG_MESS_IMAGE_PATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; インポートする判定パラメータファイルを指定して下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERORR_MESS_IMPORT_PARA {
            get {
                // The key keeps the spelling ERORR exactly; the lookup is a case-sensitive exact
                // match, so the .resx entry must be spelled the same way.
                return ResourceManager.GetString("ERORR_MESS_IMPORT_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果が不正です。 
        ///
        ///確定していないマーカーがあります。
        ///のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_EXPORT_RESULT {
            get {
                // Text spans several lines, with blank lines between its parts, so the display
                // must allow multi-line content.
                return ResourceManager.GetString("ERROR_EXPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果が不正です。 
        ///
        ///確定済みマーカーが存在しません。
        ///のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_EXPORT_RESULT_NO_CHECK {
            get {
                // Shares its first line with ERROR_EXPORT_RESULT; only the second line differs, so
                // the two keys distinguish which check failed.
                return ResourceManager.GetString("ERROR_EXPORT_RESULT_NO_CHECK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡対象n2ファイルパスが不正です。
        ///NASに接続されているか確認して下さい。
        ///
        ///ファイルパス：{0}
        ///エラー名：{1} のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_CONNECT_NAS {
            get {
                // Composite format string: {0} takes the file path and {1} the error name;
                // formatting it with fewer than two arguments throws FormatException.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_CONNECT_NAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; サーバーに接続できないため、検鏡できません。 
        /// 
        /// このメッセージが繰り返し表示される場合は、開発担当者へ問い合わせて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_CONNECT_SERVER {
            get {
                // No placeholders; the stored line breaks are part of the returned text.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_CONNECT_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡対象のIDEが不正です。 
        /// 
        /// このメッセージが繰り返し表示される場合は、開発担当者へ問い合わせて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_IDE {
            get {
                // Same two-part layout as the other ERROR_MESS_ANALYZE messages, with no arguments
                // to fill.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_IDE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 未確認の核マーカーが存在します。
        ///任意のマーカーを決定して下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_NOT_CHECK {
            get {
                // Plain two-line message; no formatting step is needed.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_NOT_CHECK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡対象の臓器が不正です。
        /// 
        /// このメッセージが繰り返し表示される場合は、開発担当者へ問い合わせて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_ORGAN {
            get {
                // No placeholders; reads the same resource set as every other getter, so it
                // follows the Culture override.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_ORGAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡対象染色が不正です。
        /// 
        /// このメッセージが繰り返し表示される場合は、開発担当者へ問い合わせて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_ANALYZE_STAIN {
            get {
                // Another fixed analyze error with no arguments.
                return ResourceManager.GetString("ERROR_MESS_ANALYZE_STAIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; エクスポートする判定パラメータを選択して下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_EXPORT_PARA_NO_SELECT {
            get {
                // Single-sentence message with no arguments.
                return ResourceManager.GetString("ERROR_MESS_EXPORT_PARA_NO_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; エクスポートする判定パラメータが存在しません。 
        ///
        /// 判定パラメータは出力したい判定結果を含んで出力されます。
        ///のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_EXPORT_PARA_NONE {
            get {
                // Multi-line text with no placeholders.
                return ResourceManager.GetString("ERROR_MESS_EXPORT_PARA_NONE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 結果ファイルの出力に失敗しました。 
        ///
        ///出力するファイルパスが存在するか確認して下さい。
        ///のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_EXPORT_RESULT {
            get {
                // Shares its wording, apart from the first line, with ERROR_MESS_EXPORT_SUM; both
                // take no arguments.
                return ResourceManager.GetString("ERROR_MESS_EXPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; サマリーファイルの出力に失敗しました。 
        ///
        ///出力するファイルパスが存在するか確認して下さい。
        ///のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_EXPORT_SUM {
            get {
                // No placeholders, used as returned.
                return ResourceManager.GetString("ERROR_MESS_EXPORT_SUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 指定した細胞IDの判定パラメータが存在しません。
        ///
        ///利用できる細胞IDは {0}
        ///エラー名：{1} のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string ERROR_MESS_NOT_EXIST_PARA {
            get {
                // Format string: {0} takes the usable cell IDs and {1} the error name; both must
                // be supplied to string.Format.
                return ResourceManager.GetString("ERROR_MESS_NOT_EXIST_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; Cu-Cytologyのご使用期限は、{0}までです。
        /// 使用期限について、詳しくは添付のライセンス使用許諾に関する資料をご確認下さい。
        /// 引き続きCu-Cytologyをご利用頂くためには、期限日までにライセンス契約を更新して、再発行したライセンスキーのファイルファイルを差し替えて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string INFO_MESS_LICENSE {
            get {
                // Format string with one placeholder, {0}, for the expiry date; the date's text
                // form is chosen by the caller before formatting.
                return ResourceManager.GetString("INFO_MESS_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; Invalid Range のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string INVALID_RANGE {
            get {
                // Text is stored in English, unlike most entries in this class.
                return ResourceManager.GetString("INVALID_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; Input is required のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string INVALID_REQUIRED {
            get {
                // English text with no placeholders.
                return ResourceManager.GetString("INVALID_REQUIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; Invalid String Length のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string INVALID_STRING_LENGTH {
            // Also English; returned without formatting.
            get {
                return ResourceManager.GetString("INVALID_STRING_LENGTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定結果に変更があります。
        ///取り消してもよろしいですか？ のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string QUESTION_DISCARD_CHANGES {
            get {
                // Question text; handling the answer is left to whoever shows it.
                return ResourceManager.GetString("QUESTION_DISCARD_CHANGES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 同じ名前の判定パラメータが既に存在します。
        ///上書き保存しますか？
        /// </summary>
        public static string QUESTION_MESS_EXPORT_PARA_OVERWRITE {
            get {
                // Same wording as QUESTION_MESS_IMPORT_PARA_OVERWRITE but kept under its own key,
                // so the two can be changed independently.
                return ResourceManager.GetString("QUESTION_MESS_EXPORT_PARA_OVERWRITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 同じ名前の判定パラメータが既に存在します。
        ///上書き保存しますか？ のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string QUESTION_MESS_IMPORT_PARA_OVERWRITE {
            get {
                // Counterpart of the export overwrite question, looked up by a separate key.
                return ResourceManager.GetString("QUESTION_MESS_IMPORT_PARA_OVERWRITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定結果を破棄しますか？ のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string QUESTION_MESS_IMPORT_RESULT {
            get {
                // Short question with no placeholders.
                return ResourceManager.GetString("QUESTION_MESS_IMPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; Cu-Cytologyのご使用期限は本日までです。
        /// 使用期限について、詳しくは添付のライセンス使用許諾に関する資料をご確認下さい。
        /// 引き続きCu-Cytologyをご利用頂くためには、再発行したライセンスキーのファイルファイルを差し替えて下さい。 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string QUESTION_MESS_LICENSE {
            get {
                // Unlike INFO_MESS_LICENSE this text has no {0}, so it needs no date argument.
                return ResourceManager.GetString("QUESTION_MESS_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータ出力中にエラーが発生しました のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_ERROR_MESS_EXPORT_PARA {
            get {
                // Short status text with no arguments.
                return ResourceManager.GetString("STATUS_ERROR_MESS_EXPORT_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_ANALYZE_END {
            get {
                // Among the STATUS_ keys in this class, only STATUS_MESS_INPORT_RESULT takes
                // arguments; this one is a plain label.
                return ResourceManager.GetString("STATUS_MESS_ANALYZE_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_ANALYZING {
            get {
                // Pairs with STATUS_MESS_ANALYZE_END as the in-progress label.
                return ResourceManager.GetString("STATUS_MESS_ANALYZING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定処理中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_ANALYZING_JUDGE {
            get {
                // Each read calls GetString again; the string itself is not cached in this class,
                // only the manager is.
                return ResourceManager.GetString("STATUS_MESS_ANALYZING_JUDGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータ出力中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_PARA {
            get {
                // In-progress label paired with STATUS_MESS_EXPORT_PARA_END.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータ出力完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_PARA_END {
            get {
                // Completion label for the parameter export.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_PARA_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果出力中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_RESULT {
            get {
                // In-progress label paired with STATUS_MESS_EXPORT_RESULT_END.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果出力完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_RESULT_END {
            get {
                // Completion label for result export.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_RESULT_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; サマリー出力中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_SUM {
            get {
                // In-progress label paired with STATUS_MESS_EXPORT_SUM_END.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_SUM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; サマリー出力完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_EXPORT_SUM_END {
            get {
                // Completion label for summary export.
                return ResourceManager.GetString("STATUS_MESS_EXPORT_SUM_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータインポート完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_IMPORT_PARA_END {
            get {
                // Completion label; this class has no matching in-progress key for parameter
                // import.
                return ResourceManager.GetString("STATUS_MESS_IMPORT_PARA_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果インポート完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_IMPORT_RESULT_END {
            get {
                // Completion label paired with STATUS_MESS_INPORTING.
                return ResourceManager.GetString("STATUS_MESS_IMPORT_RESULT_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 核マーカー数が一致していないため、検鏡結果をインポートできません。 
        /// 判定結果の核マーカー数：{0}、インポートされた検鏡結果の核マーカー数：{1} のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_INPORT_RESULT {
            get {
                // Key spelled INPORT; {0} takes the judgment result's marker count and {1} the
                // imported result's count, so callers pass both numbers, for example 12 and 10.
                return ResourceManager.GetString("STATUS_MESS_INPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果インポート中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_INPORTING {
            get {
                // Key spelled INPORTING; the case-sensitive lookup needs that exact spelling.
                return ResourceManager.GetString("STATUS_MESS_INPORTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 起動中 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_STARTUP {
            get {
                // Startup label paired with STATUS_MESS_STARTUP_END.
                return ResourceManager.GetString("STATUS_MESS_STARTUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 起動完了 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string STATUS_MESS_STARTUP_END {
            get {
                // Completion label for startup.
                return ResourceManager.GetString("STATUS_MESS_STARTUP_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータ上書き のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_EDIT_ANNOTATION_DIALOG {
            get {
                // Dialog title; the lookup uses the key name, not the text, so the two need not
                // match.
                return ResourceManager.GetString("TITLE_EDIT_ANNOTATION_DIALOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; エラー のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_ERROR {
            get {
                // Generic error title with no arguments.
                return ResourceManager.GetString("TITLE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; インポート のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_IMPORT_PARA {
            get {
                // Short title text.
                return ResourceManager.GetString("TITLE_IMPORT_PARA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 警告 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_IMPORT_RESULT {
            get {
                // Title text is a general warning word rather than one tied to import.
                return ResourceManager.GetString("TITLE_IMPORT_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; ライセンス のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_LICENSE {
            get {
                // Title text with no arguments.
                return ResourceManager.GetString("TITLE_LICENSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 判定パラメータ新規作成 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_NEW_ANNOTATION_DIALOG {
            get {
                // Title for creating a new parameter set, counterpart of
                // TITLE_EDIT_ANNOTATION_DIALOG.
                return ResourceManager.GetString("TITLE_NEW_ANNOTATION_DIALOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 確認 のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_QUESTION {
            get {
                // Generic confirmation title.
                return ResourceManager.GetString("TITLE_QUESTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt; 検鏡結果が不正です のような型のローカライズされた文字列を検索します。
        /// </summary>
        public static string TITLE_SAVE {
            get {
                // Last getter; like all others it returns null if the key is absent from every
                // resource set in the fallback chain.
                return ResourceManager.GetString("TITLE_SAVE", resourceCulture);
            }
        }
    }
}
