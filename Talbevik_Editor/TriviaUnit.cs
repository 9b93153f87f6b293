/*
 * One question with its correct answer, three wrong answers and a category, all stored trimmed; a
 * null category becomes empty.
 */
using System;
using System.Collections.Generic;

namespace Talbevik_Editor
{
	[Serializable]
	public class TriviaUnit : ICloneable
	{
		public string Category;
		public string Question;
		public string Answer;
		public string Wrong1;
		public string Wrong2;
		public string Wrong3;

		public IEnumerable<string> WrongAnswers
		{
			get
			{
				// A new array is built on each call, in the order Wrong1, Wrong2, Wrong3.
				return new [] { this.Wrong1, this.Wrong2, this.Wrong3 };
			}
		}

		public TriviaUnit(string q, string a1, string w1, string w2, string w3, string cat)
		{
			this.Question = q.Trim();
			this.Answer = a1.Trim();
			this.Wrong1 = w1.Trim();
			this.Wrong2 = w2.Trim();
			this.Wrong3 = w3.Trim();
			this.Category = (cat ?? String.Empty).Trim();
		}

		public object Clone()
		{
			return new TriviaUnit(this.Question, this.Answer, this.Wrong1, this.Wrong2, this.Wrong3, this.Category);
		}
	}
}
