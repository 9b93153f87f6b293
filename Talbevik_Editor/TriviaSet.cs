/*
 * Holds a list of TriviaUnits with a rotating read position, and saves or loads the set with
 * BinaryFormatter. Index is not serialized, so a loaded set starts reading from the first unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Talbevik_Editor
{
	[Serializable]
	public class TriviaSet
	{
		[NonSerialized]
		public int Index;

		public List<TriviaUnit> Units;

		public TriviaSet()
		{
			this.Units = new List<TriviaUnit>();
		}

		/// <summary>
		/// Returns count units from Index, wrapping to the start when the end is reached and count
		/// fits within the list. Example: 10 units, Index 8, count 4 gives units 8, 9, 0, 1 and
		/// sets Index to 2.
		/// </summary>
		public IEnumerable<TriviaUnit> NextUnits(int count)
		{
			var result = Units.Skip(Index).Take(count);
			if (result.Count() < count && count <= Units.Count)
			{
				var resultRemainder = count - result.Count();
				result = result.Concat(Units.Take(resultRemainder));
			}


			Index = (Index + count) % Units.Count;

			return result;
		}

		public void Shuffle()
		{
			Units = Units.OrderBy(u => Randomizer.Next()).ToList();
		}

		public void Add(string q, string correct, string wrong1, string wrong2, string wrong3, string cat = "")
		{
			// A question already present, compared ignoring case, is not added again.
			if (this.Units.All(u => !u.Question.Equals(q, StringComparison.OrdinalIgnoreCase)))
			{
				var unit = new TriviaUnit(q, correct, wrong1, wrong2, wrong3, cat);

				this.Units.Add(unit);
			}
		}

		public void Save(string filename)
		{
			// FileMode.Create truncates an existing file first, so a swallowed
			// SerializationException can leave it empty or partial.
			using (var stream = new FileStream(filename, FileMode.Create))
			{

				try
				{
					var formatter = new BinaryFormatter();
					formatter.Serialize(stream, this);
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
				}
			}
		}

		public static TriviaSet Load(string file)
		{
			TriviaSet result = null;

			try
			{
				using (var stream = new FileStream(file, FileMode.Open))
				{
					var formatter = new BinaryFormatter();
					// Only TriviaSet, TriviaUnit, TriviaUnit[] and List<TriviaUnit> are bound; any
					// other type throws SerializationException, which is caught and makes Load
					// return null.
					formatter.Binder = new TriviaSetBinder();
					result = (TriviaSet)formatter.Deserialize(stream);
				}
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
			}

			return result;
		}

		private sealed class TriviaSetBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				var type = Type.GetType(typeName + ", " + assemblyName, false);

				if (type == typeof(TriviaSet) || type == typeof(TriviaUnit) || type == typeof(TriviaUnit[]) || type == typeof(List<TriviaUnit>))
				{
					return type;
				}

				throw new SerializationException("Unexpected type in trivia set file: " + typeName);
			}
		}
	}
}
