/*
 * Adds trivia questions to a TriviaSet from three file formats: a JSON array, and two plain-text
 * layouts parsed with regular expressions. Each reader picks out a question, four answers and the
 * correct one, keeps the other three as wrong answers and passes them to TriviaSet.Add, which
 * skips a question already present.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Talbevik_Editor
{
	public class TriviaImporter
	{
		/// <summary>
		/// Expects a JSON array of objects with question, option1 to option4 and a 1-based answers
		/// index; an object with a missing field or an index outside 1 to 4 is skipped. The
		/// optional category name is stored lowercased and trimmed. Returns true whenever the whole
		/// array has been read.
		/// </summary>
		public static bool AddFromQriusity(TriviaSet set, String file)
		{
			var json = JsonConvert.DeserializeObject(System.IO.File.ReadAllText(file));
			var jsonArray = json as JArray;

			foreach (var result in jsonArray)
			{
				var question = (JObject)result;

				var questionTitle = question["question"] as JValue;
				var firstOption = question["option1"] as JValue;
				var secondOption = question["option2"] as JValue;
				var thirdOption = question["option3"] as JValue;
				var fourthOption = question["option4"] as JValue;
				var rightAnswerIndex = question["answers"] as JValue;

				var addToNewCategory = String.Empty;

				if (question["category"] != null && question["category"]["name"] is JValue)
				{
					addToNewCategory = ((JValue)question["category"]["name"]).Value.ToString().ToLowerInvariant().Trim();
				}
				

				if (
					new[] { questionTitle, firstOption, secondOption, thirdOption, fourthOption, rightAnswerIndex }.All(o => o != null)
					&& int.TryParse(rightAnswerIndex.Value.ToString(), out var rightAnswerValue) 
					&& rightAnswerValue >= 1 
					&& rightAnswerValue <= 4)
				{
					rightAnswerValue -= 1;
					var allAnswer = new[] { firstOption.Value.ToString(), secondOption.Value.ToString(), thirdOption.Value.ToString(), fourthOption.Value.ToString() }.ToList();


					var correctAnswer = allAnswer[rightAnswerValue];

					// Removing the correct option leaves the three wrong ones in their original
					// order.
					allAnswer.RemoveAt(rightAnswerValue);

					var questionTitleString = questionTitle.Value.ToString().Trim();

					set.Add(questionTitleString, correctAnswer, allAnswer[0], allAnswer[1], allAnswer[2], addToNewCategory);

				}
			}
			return true;
		}

		/// <summary>
		/// Each match is a question between two lines of four or more dashes followed by four
		/// answer lines. Returns true if at least one match passed the check below.
		/// </summary>
		public static bool AddFromOdinoFile(TriviaSet set, String file)
		{
			var result = false;

			var allText = System.IO.File.ReadAllText(file);

			var regex = new Regex(@"\-{4,}-*\n?(?<question>.*?)-{4,}-*\r\n(?<a1>[^\r\n]*)\s*(?<a2>[^\r\n]*)\s*(?<a3>[^\r\n]*)\s*(?<a4>[^\r\n]*)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);

			var matches = regex.Matches(allText);

			foreach (Match match in matches)
			{
				var question = Helper.Clean(match.Groups["question"].Value);
				var a1_orig = Helper.Clean(match.Groups["a1"].Value);
				var a2_orig = Helper.Clean(match.Groups["a2"].Value);
				var a3_orig = Helper.Clean(match.Groups["a3"].Value);
				var a4_orig = Helper.Clean(match.Groups["a4"].Value);

				// A leading letter label such as "B. " is stripped, and the answer ending in * is
				// the correct one. Except also drops duplicates, so two equal answers leave fewer
				// than three wrongs and reject the question.
				var allOrig = new[] { a1_orig, a2_orig, a3_orig, a4_orig }.Select(x => Regex.Replace(x, @"^[A-Z]\.\s*", String.Empty, RegexOptions.IgnoreCase));
				var correct = allOrig.FirstOrDefault(a => a.EndsWith("*", StringComparison.OrdinalIgnoreCase));

				var wrongs = allOrig.Except(new string[] { correct }).ToArray();
				correct = correct?.TrimEnd('*').Trim();

				Console.WriteLine($"Correct: {correct}, Wrong: {String.Join(", ", wrongs)}");

				if (
					new[] { question, a1_orig, a2_orig, a3_orig, a4_orig, correct }.All(x => !String.IsNullOrWhiteSpace(x))
					&& wrongs.Count() == 3
				)
				{
					set.Add(question, correct, wrongs[0], wrongs[1], wrongs[2]);
					result = true;
				}
				else
				{
					Console.WriteLine($"An error occurred while processing question {question} with answers {String.Join(", ", allOrig)}");
				}
			}

			return result;
		}

		/// <summary>
		/// Each match is a # and four digits, the question up to a run of dashes, four answers each
		/// after a *, and the correct text after Answer:.
		/// </summary>
		public static bool AddFromLabmasterFile(TriviaSet set, String file)
		{
			var result = false;
			const string pattern = @"#\d{4}\s+(?<question>.*?)-{2,}.*?\*(?<a1>[^\r\n]*)\s*?\*(?<a2>[^\r\n]*)\s*?\*(?<a3>[^\r\n]*)\s*?\*(?<a4>[^\r\n]*)\s*?Answer\:(?<correct>[^\r\n]*)[^-]*";

			var allText = System.IO.File.ReadAllText(file);

			var regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline);
			var matches = regex.Matches(allText);

			foreach (Match match in matches)
			{
				var question = Helper.Clean(match.Groups["question"].Value);
				var a1_orig = Helper.Clean(match.Groups["a1"].Value);
				var a2_orig = Helper.Clean(match.Groups["a2"].Value);
				var a3_orig = Helper.Clean(match.Groups["a3"].Value);
				var a4_orig = Helper.Clean(match.Groups["a4"].Value);
				var allAnswers = new[] { a1_orig, a2_orig, a3_orig, a4_orig };
				var correct = Helper.Clean(match.Groups["correct"].Value);
				// The correct text must equal one answer ignoring case and the other three must
				// differ, or fewer than three wrongs remain and the question is rejected; the
				// stored correct answer keeps the casing from the Answer: line.
				var wrongs = allAnswers.Except(new [] { correct }, StringComparer.OrdinalIgnoreCase).ToArray();

				Console.WriteLine($"Question: {question}");
				Console.WriteLine($"Correct: {correct}, Wrong: {String.Join(", ", wrongs)}");

				if (
					new[] { question, a1_orig, a2_orig, a3_orig, a4_orig, correct }.All(x => !String.IsNullOrWhiteSpace(x))
					&& wrongs.Count() == 3
				)
				{
					set.Add(question, correct, wrongs[0], wrongs[1], wrongs[2]);
					result = true;
				}
				else
				{
					Console.WriteLine($"An error occurred while processing question {question} with answers {String.Join(", ", allAnswers)}");
				}
			}

			return result;
		}
	}
}
