/*
 * Represents one annotated point on an image: its location, a cell judgement, a probability, a pin
 * color and the list of people who edited it. The X, Y, Judgement, Probability, PinColor and
 * LastPerson setters act only when the value differs; they then set IsDirty and raise
 * PropertyChanged, so callers can bind to the object and also detect unsaved edits.
 * DisplayJudgement converts between the stored judgement and its shown form with the
 * CellNameDataListHelper methods, using the organ and encoding held in Globals. Static helpers
 * renumber a list from 1 and deep-copy a list through the virtual Clone.
 */
namespace CytoDetectViewer.core.model
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using common;
	using System.Windows.Media;

	public class Annotation : INotifyPropertyChanged
	{
		public int Number { get; set; }

		private int x;
		private int y;
		private string judgement;
		private double probability;
		private Color pinColor;


		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Location
		/// </summary>
		public int X
		{
			get { return x; }
			set
			{
				if (x != value)
				{
					x = value;
					IsDirty = true;
					OnPropertyChanged(nameof(X));
				}
			}
		}

		/// <summary>
		/// Location
		/// </summary>
		public int Y
		{
			get { return y; }
			set
			{
				if (y != value)
				{
					y = value;
					IsDirty = true;
					OnPropertyChanged(nameof(Y));
				}
			}
		}

		/// <summary>
		/// Judgement
		/// </summary>
		public string Judgement
		{
			get { return judgement; }
			set
			{
				if (!String.Equals(judgement, value))
				{
					judgement = value;
					IsDirty = true;
					// Raises the event for DisplayJudgement rather than Judgement, since the shown
					// text is what depends on the stored value.
					OnPropertyChanged(nameof(DisplayJudgement));
				}
			}
		}

		/// <summary>
		/// Judgement
		/// </summary>
		public string DisplayJudgement
		{
			get
			{
				return CellNameDataListHelper.CellNameInEncoding(
					Globals.GetOrganToCellNameList(Globals.OrganName),
					Globals.CytoEncoding, judgement);
			}


			set
			{
				// Converts the entered text back through the helper and writes the backing field
				// directly, so this path raises no change event and does not set IsDirty.
				judgement = CellNameDataListHelper.CellNameInEnglish(
					Globals.GetOrganToCellNameList(Globals.OrganName),
					Globals.CytoEncoding, value);
			}
		}

		/// <summary>
		/// Probability
		/// </summary>
		public double Probability
		{
			get { return probability; }
			set
			{
				if (probability != value)
				{
					probability = value;
					IsDirty = true;
					OnPropertyChanged(nameof(Probability));
				}
			}
		}

		/// <summary>
		/// Color of the Pin that can be associated with this annotation.
		/// </summary>
		public Color PinColor
		{
			get { return pinColor; }
			set
			{
				if (pinColor != value)
				{
					pinColor = value;
					IsDirty = true;
					OnPropertyChanged(nameof(PinColor));
					// PinColorName is derived from PinColor, so listeners to the name are notified
					// as well.
					OnPropertyChanged(nameof(PinColorName));
				}
			}
		}

		/// <summary>
		/// Name of the Pin's color.
		/// </summary>
		public string PinColorName
		{
			get { return PinColorConverter.ToName(PinColor); }
			set
			{
				PinColor = PinColorConverter.FromName(value);
			}
		}

		/// <summary>
		/// Name of the person who developped the cell.
		/// </summary>
		// ReSharper disable once CollectionNeverUpdated.Global
		public List<string> Person { get; set; }

		/// <summary>
		/// Name of the last person who updated the annotation.
		/// </summary>
		public string LastPerson
		{
			get
			{
				if (Person.Count > 0)
					return Person[Person.Count - 1];
				else
					return "";
			}
			set
			{
				// Null is ignored, and a name equal to the current last entry is not appended
				// again: with Person ["A"], setting "A" changes nothing, while setting "B" gives
				// ["A","B"] and marks the annotation dirty.
				if (value != null)
				{
					if (Person.Count == 0)
					{
						Person.Add(value);
						IsDirty = true;
						OnPropertyChanged(nameof(LastPerson));
					}
					else if (!String.Equals(value, Person[Person.Count - 1]))
					{
						Person.Add(value);
						IsDirty = true;
						OnPropertyChanged(nameof(LastPerson));
					}
				}
			}
		}

		[SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
		public bool IsDirty { get; set; }

		public Annotation()
		{
			Person = new List<string>();
			IsDirty = false;
		}

		protected Annotation(Annotation other)
		{
			Number = other.Number;
			X = other.X;
			Y = other.Y;
			Judgement = other.Judgement;
			Probability = other.Probability;
			PinColor = other.PinColor;
			// A new list, so later additions to the copy's history do not reach the source.
			Person = new List<string>(other.Person);
			// The property setters mark the copy dirty as they assign values, so the flag is
			// cleared once all fields are copied.
			IsDirty = false;
		}

		/// <summary>
		/// Virtual, so a derived annotation type can return a copy of its own type; CopyCollection
		/// relies on this for each element.
		/// </summary>
		public virtual object Clone()
		{
			return new Annotation(this);
		}

		protected void OnPropertyChanged(string name)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Assigns 1, 2, 3 and so on in list order, overwriting existing numbers; an empty list is
		/// left as it is.
		/// </summary>
		public static void Renumber(List<Annotation> collection)
		{
			int count = 1;
			foreach (var item in collection)
				item.Number = count++;
		}

		public static List<Annotation> CopyCollection(List<Annotation> otherCollection)
		{
			var result = new List<Annotation>();
			foreach (var annotation in otherCollection)
				result.Add((Annotation)annotation.Clone());

			return result;
		}

		/// <summary>
		/// Returns true if this annotation and the other are the same, false otherwise.
		/// </summary>
		public bool IsEquivalentTo(Annotation other)
		{
			if (X != other.X) return false;
			if (Y != other.Y) return false;
			if (Judgement != other.Judgement) return false;
			if (Probability != other.Probability) return false;
			if (PinColor != other.PinColor) return false;
			// Only the last editor is compared, not the whole Person history, and Number is not
			// compared at all; Probability must match exactly as a double.
			if (LastPerson != other.LastPerson)
				return false;
			return true;
		}

		public enum CytoEncoding
		{
			Mixed,
			English,
			Japanese,
			Abbreviation
		}
	}
}
