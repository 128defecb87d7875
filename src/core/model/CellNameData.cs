/*
 * Holds one editable cell-name entry: English, Japanese and abbreviated names with a choice of
 * which one is selected, a numeric key, a color name, and integer upper and lower bounds. The
 * three Check properties act as a radio group, and each setter clears the other two when set to
 * true. The name and bound setters validate on every assignment and keep at most one message per
 * property in a dictionary exposed through INotifyDataErrorInfo, raising ErrorsChanged on each add
 * or remove. The constructors fill the drop-down lists NumericKeys and Colors, which start empty
 * from their field initializers.
 */
namespace CytoDetectViewer.core.model
{
    using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Windows;

	public class CellNameData : INotifyPropertyChanged, INotifyDataErrorInfo
	{
		/// <summary>英語ラジオボタンデータ</summary>
		private bool _CheckEn;

        /// <summary>日本語ラジオボタンデータ</summary>
        private bool _CheckJp;

        /// <summary>略語ラジオボタンデータ</summary>
        private bool _CheckAb;

        /// <summary>色データ</summary>
        private string _ColorText;

        /// <summary>更新日データ</summary>
        private string _ChangeDate;

        /// <summary>数値判断処理</summary>
        private string _NumericText;

        /// <summary>データ初期化</summary>
        public CellNameData(CellNameData source)
		{
			// Each Check setter clears the other two when given true, so copying in this order
			// reproduces a source that has one option selected.
			CheckEn = source.CheckEn;
			CheckJp = source.CheckJp;
			CheckAb = source.CheckAb;
			English = source.English;
			Japanese = source.Japanese;
			Abbreviation = source.Abbreviation;
			// The copy constructor does not run the default one, so the lists start empty here and
			// receive only the source's entries.
			foreach (var key in source.NumericKeys)
				NumericKeys.Add(key);
			NumericText = source.NumericText;
			Upper = source.Upper;
			Lower = source.Lower;
			ColorText = source.ColorText;
			foreach (var color in source.Colors)
				Colors.Add(color);
		}

		public CellNameData()
		{
			// Empty names add an error for each of English, Japanese and Abbreviation, so a new
			// entry reports HasErrors until all three are filled; the empty bounds leave no bound
			// error.
			NumericText = string.Empty;
			English = string.Empty;
			Japanese = string.Empty;
			Abbreviation = string.Empty;
			CheckEn = true;
			Upper = string.Empty;
			Lower = string.Empty;
			ColorText = string.Empty;

			NumericKeys.Add(string.Empty);
			NumericKeys.Add("1");
			NumericKeys.Add("2");
			NumericKeys.Add("3");
			NumericKeys.Add("4");
			NumericKeys.Add("5");
			NumericKeys.Add("6");
			NumericKeys.Add("7");
			NumericKeys.Add("8");
			NumericKeys.Add("9");
			NumericKeys.Add("0");
			NumericKeys.Add("+");
			NumericKeys.Add("-");

			// As with NumericKeys, the list begins with an empty entry, followed by every name
			// that PinColorConverter lists.
			Colors.Add(string.Empty);
			foreach (var colorName in PinColorConverter.ColorNames)
				Colors.Add(colorName);
		}

		public bool CheckEn
		{
			get { return _CheckEn; }

			set
			{
				if (value)
				{
					// Writes the other backing fields directly rather than through their setters,
					// so those setters do not clear this one in turn; setting false clears only
					// this option, so all three can end up false.
					_CheckAb = false;
					_CheckJp = false;
					OnPropertyChanged("CheckAb");
					OnPropertyChanged("CheckJp");
				}
				_CheckEn = value;
				OnPropertyChanged("CheckEn");
			}
		}

		public bool CheckJp
		{
			get { return _CheckJp; }

			set
			{
				if (value)
				{
					_CheckAb = false;
					_CheckEn = false;
					OnPropertyChanged("CheckAb");
					OnPropertyChanged("CheckEn");
				}

				_CheckJp = value;
				OnPropertyChanged("CheckJp");
			}
		}

		public bool CheckAb
		{
			get { return _CheckAb; }

			set
			{
				if (value)
				{
					_CheckJp = false;
					_CheckEn = false;
					OnPropertyChanged("CheckJp");
					OnPropertyChanged("CheckEn");
				}

				_CheckAb = value;
				OnPropertyChanged("CheckAb");
			}
		}

        private string _english = string.Empty;
		public string English
		{
			get { return _english; }

			set
			{
				_english = value;
				// The value is stored before validation, so an empty name is kept and shown while
				// its error is reported.
				if (string.IsNullOrEmpty(value))
					AddError("English", "英語の欄が未入力です");
				else
					RemoveError("English", null);
				OnPropertyChanged("English");
			}
		}

        private string _japanese = string.Empty;
		public string Japanese
		{
			get { return _japanese; }

			set
			{
				_japanese = value;
				if (string.IsNullOrEmpty(value))
					AddError("Japanese", "日本語の欄が未入力です");
				else
					RemoveError("Japanese", null);
				OnPropertyChanged("Japanese");
			}
		}

        private string _abbreviation = string.Empty;
		public string Abbreviation
		{
			get { return _abbreviation; }

			set
			{
				_abbreviation = value;
				if (string.IsNullOrEmpty(value))
					AddError("Abbreviation", "略語の欄が未入力です");
				else
					RemoveError("Abbreviation", null);
				OnPropertyChanged("Abbreviation");
			}
		}

		public ObservableCollection<string> NumericKeys
		{
			get { return _NumericKeys; }
			set
			{
				_NumericKeys = value;
				OnPropertyChanged("NumericKeys");
			}
		}

		public string NumericText
		{
			get { return _NumericText; }
			set
			{
				_NumericText = value;
				OnPropertyChanged("NumericText");
			}
		}
		
		private string _upper;
		public string Upper
		{
			get { return _upper; }
			set
			{
				_upper = value;
				// Validation reads both stored bounds, so this value must be stored before the
				// call; changing one bound re-checks the pair.
				ValidateUpperAndLower(value);
				OnPropertyChanged("Upper");
			}
		}

		private string _lower;
		public string Lower
		{
			get { return _lower; }
			set
			{
				_lower = value;
				ValidateUpperAndLower(value);
				OnPropertyChanged("Lower");
			}
		}

		//色データ
		public string ColorText
		{
			get { return _ColorText; }
			set
			{
				_ColorText = value;
				OnPropertyChanged("ColorText");
			}
		}

		public ObservableCollection<string> Colors
		{
			get { return _Colors; }
			set
			{
				_Colors = value;
				OnPropertyChanged("Colors");
			}
		}

		/// <summary>
		/// 上限と下限の値と入力をチェックする。
		/// </summary>
		/// <param name="value"></param>
		private void ValidateUpperAndLower(string value)
		{
			// If either bound is empty, no comparison or range check runs, and the errors of both
			// bounds are cleared.
			if (string.IsNullOrEmpty(Lower) || string.IsNullOrEmpty(Upper))
			{
				RemoveError("Lower", null);
				RemoveError("Upper", null);
				return;
			}

			// Both bounds must hold integer text; other text flags its bound and skips the checks
			// below.
			int lowerValue;
			int upperValue;
			bool isLower = int.TryParse(Lower, out lowerValue);
			bool isUpper = int.TryParse(Upper, out upperValue);
			// Both errors are cleared first, so an earlier order or range message on a valid bound
			// does not remain; e.g. Lower "abc" with Upper "50" leaves only the Lower error.
			if (!isLower || !isUpper)
			{
				RemoveError("Upper", null);
				RemoveError("Lower", null);
				if (!isLower)
					AddError("Lower", "下限の値は整数にしてください");
				if (!isUpper)
					AddError("Upper", "上限の値は整数にしてください");
				return;
			}

			// Equal bounds pass; with Lower "80" and Upper "20" both fields get an error and the
			// range checks below are skipped.
			if (lowerValue > upperValue)
			{
				AddError("Upper", "上限の値は下限値より小さい値にする必要があります");
				AddError("Lower", "下限の値は上限値より小さい値にする必要があります");
				return;
			}

			RemoveError("Upper", null);
			RemoveError("Lower", null);

			// Each bound must lie in 0 to 100 inclusive and is checked on its own; e.g. Lower "-5"
			// with Upper "10" flags only Lower.
			if (upperValue > 100 || upperValue < 0)
				AddError("Upper", "上限の値は0～100までの間に抑えてください");
			else
				RemoveError("Upper", null);

			if (lowerValue > 100 || lowerValue < 0)
				AddError("Lower", "下限の値は0～100までの間に抑えてください");
			else
				RemoveError("Lower", null);
		}



		/// <summary>イベントハンドラ</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>プロパティ変更通知</summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private readonly Dictionary<string, string> _currentErrors = new Dictionary<string, string>();
		/// <summary>エラー放映イベント</summary>
		public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

		private ObservableCollection<string> _NumericKeys = new ObservableCollection<string>();

		private ObservableCollection<string> _Colors = new ObservableCollection<string>();

		public bool HasErrors => _currentErrors.Count > 0;

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public IEnumerable GetErrors(string propertyName)
        {
            // Each property holds at most one message; an empty or unknown name yields null.
            if (string.IsNullOrEmpty(propertyName) || !_currentErrors.ContainsKey(propertyName)) return null;
            return new[] { _currentErrors[propertyName] };
        }

        protected void AddError(string propertyName, string error)
        {
            // An existing message is kept rather than replaced, so a second AddError for the same
            // property leaves the first text in place.
            if (!_currentErrors.ContainsKey(propertyName))
                _currentErrors[propertyName] = error;
            OnErrorsChanged(propertyName);
        }

        protected void RemoveError(string propertyName, string error)
        {
            if (_currentErrors.ContainsKey(propertyName))
                _currentErrors.Remove(propertyName);
            OnErrorsChanged(propertyName);
        }
	}
}
