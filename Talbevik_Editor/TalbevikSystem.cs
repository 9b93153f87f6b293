/*
 * Rewrites a byte buffer of CR LF terminated ASCII lines so that quoted question, answer and
 * RIGHT/WRONG description lines carry text from the given TriviaUnits, and quoted event lines
 * carry text popped from the default event set. InjectIntoTalbevikML walks the lines once through
 * a State machine, using BreakQuotedLine to split a quoted line and StripMaxWords to hand out
 * replacement text in width-limited chunks. Every length change is tallied in
 * answers_displacement, and later lines are trimmed, padded or supplemented with inserted lines to
 * pay it back, since a result is only returned when its size equals GlobalConfig.ML_SIZE.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.ComponentModel.Design;
using NAudio.Wave;
using System.Linq;

namespace Talbevik_Editor
{
	public class TalbevikSystem
	{
		// excludes whitespace inside quotes ("     ")
		public static Boolean IsEmptyQuotes(String line)
		{
			// Trailing whitespace after the two quotes, including CR LF, still matches, but any
			// other character fails.
			return Regex.IsMatch(line, @"^""""\s*$");
		}

		/// <summary>
		/// Takes leading words whose total length stays within max, counting the single space
		/// joined in front of every word but the first, returns them trimmed and leaves the rest
		/// trimmed in line. The first word that does not fit sets max to -1, so all later words go
		/// to the leftover in order. Example, max 10 and "the quick brown fox": "the" (3) and "
		/// quick" (9) fit, " brown" (15) does not, so "the quick" is returned and "brown fox" left.
		/// A first word longer than max returns an empty string.
		/// </summary>
		public static string StripMaxWords(ref string line, int max)
		{
			string leftover = String.Empty;
			string addTheseWords = String.Empty;

			var splitStr = line.Split(new [] { " " }, StringSplitOptions.RemoveEmptyEntries);
			splitStr = splitStr.Take(1).Concat(splitStr.Skip(1).Select(p => " " + p)).ToArray();


			foreach (var word in splitStr)
			{
				if (addTheseWords.Length + word.Length <= max)
				{
					addTheseWords = addTheseWords + word;
				}
				else
				{
					max = -1;
					leftover = leftover + word;
				}
			}

			line = leftover.Trim();
			return  addTheseWords.Trim();
		}

		/// <summary>
		/// Gives left as the opening quote, middle as the text and right as the last quote plus
		/// whatever follows it, such as CR LF. It returns false when the line does not start with a
		/// quote or has no quote after index 1. A "" line with only whitespace, or a lone quote,
		/// goes through the regex and returns true; for ""\r\n that yields an empty middle, one
		/// quote in left and the quote and CR LF in right.
		/// </summary>
		public static bool BreakQuotedLine(string line, out string left, out string middle, out string right)
		{
			var result = false;
			left = middle = right = String.Empty;

			if (!line.StartsWith("\""))
			{
				result = false;
			}
			else if (line.Length >= 2 && !Regex.IsMatch(line, @"^\""\""\s*$"))
			{
				var leftIndex = 1;
				var rightIndex = line.LastIndexOf('"');

				if (rightIndex > leftIndex)
				{
					middle = line.Substring(leftIndex, rightIndex - leftIndex);
					left = line.Substring(0, 1);
					right = line.Substring(rightIndex, line.Length - rightIndex);

					result = true;
				}
			}
			else
			{
				var m = Regex.Match(line, @"^(?<left>\""*)(?<middle>.*?)(?<right>\""+.*)", RegexOptions.Singleline);

				left = m.Groups["left"].Value;
				right = m.Groups["right"].Value;
				middle = m.Groups["middle"].Value;

				result = true;
			}
				
			return result;
		}

		public static int LengthDifference(string oldstr, string newstr)
		{
			return newstr.Length - oldstr.Length;
		}

		/// <summary>
		/// Each chunk ends with a CR LF pair, except a final chunk ending at the last byte when the
		/// data does not end in CR LF, so the chunks concatenate back to the input; empty input
		/// gives an empty list. Setting i to the chunk's end lets the outer increment start the
		/// next chunk after it.
		/// </summary>
		public static List<byte[]> SplitBinaryIntoByteLines(byte[] bytes)
		{
			var result = new List<byte[]>();


			for (var i = 0; i < bytes.Length; i++)
			{
				for(var j = i; j < bytes.Length; j++)
				{
					if (j > 0 && bytes[j] == 0xa && bytes[j - 1] == 0xd || j == bytes.Length - 1)
					{
						var cur = bytes.Skip(i).Take(j - i + 1).ToArray();
						result.Add(cur);
						i = j;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// If the result is not exactly ML_SIZE bytes, the unmodified input is copied instead, but
		/// only when outfile does not exist yet, so an existing output is left in place.
		/// </summary>
		public static void InjectIntoTalbevikML(String infile, String outfile, IEnumerable<TriviaUnit> units)
		{
			var origbytes = File.ReadAllBytes(infile);
			var injected = TalbevikSystem.InjectIntoTalbevikML(origbytes, units);

			if (injected != null && injected.Length == GlobalConfig.ML_SIZE)
			{
				File.WriteAllBytes(outfile, injected);
			}
			else
			{
				if (!File.Exists(outfile))
				{
					File.Copy(infile, outfile);
				}
			}
		}

		/// <summary>
		/// Every line, rewritten or not, is appended to finalBytes. answers_displacement is the net
		/// bytes added within the current question or event: positive means later lines must
		/// shrink, negative means they must grow. Units are used in order, one per question block;
		/// once all are used, only event lines are still rewritten.
		/// </summary>
		public static byte[] InjectIntoTalbevikML(byte[] bytes, IEnumerable<TriviaUnit> units)
		{
			var line_width = 44;
			var lines = TalbevikSystem.SplitBinaryIntoByteLines(bytes);
			var events = EventSystem.CreateDefaultEventSet();

			TriviaUnit current_unit = null;
			var question_index = 0;

			var state = TalbevikSystem.State.None;
			var state_after_skip = TalbevikSystem.State.None;


			var question = String.Empty;

			var answers_displacement = 0;
			var correct_answer_index = 0;
			var blanked_answer_index = 0;
			var number_of_answers_checked = 0;
			var section_index = 0;

			var new_text = String.Empty;
			var left = String.Empty;
			var right = String.Empty;
			var middle = String.Empty;

			var finalBytes = new List<byte>();
			string correct_answer = null;
			String[] incorrect_answers = null;
			Stack<bool> toggles = null;
			bool section_done = false, in_right_section = false;
			string leftover = "";
			char marker_char = ' ';



			string cur_line = null;

			for (var i = 0; i < lines.Count; i++)
			{


				byte[] byte_line = lines[i];
				cur_line = System.Text.ASCIIEncoding.ASCII.GetString(byte_line);

				// Events are only recognised from state None, never inside a question block; after
				// that every line comes here until a replaced line empties the toggle stack.
				if (state == TalbevikSystem.State.FoundEvent || (state == TalbevikSystem.State.None && TalbevikSystem.BreakQuotedLine(cur_line, out left, out middle, out right) && events.Contains(middle) && events.Get(middle).Descs.Any()))
				{
					if (state == TalbevikSystem.State.None)
					{
						var ev = events.Get(middle);
						// Reversing before pushing makes Pop return ReplaceFormat entries in their
						// original order, one per line, starting with the event-name line itself.
						toggles = new Stack<bool>(Enumerable.Reverse(ev.ReplaceFormat));
						state = TalbevikSystem.State.FoundEvent;
						leftover = ev.Pop();
						answers_displacement = 0;
					}
					else
					{
						TalbevikSystem.BreakQuotedLine(cur_line, out left, out middle, out right);
					}


					var replace = toggles.Pop();

					if (replace)
					{
						if (toggles.Count == 0 && !string.IsNullOrWhiteSpace(leftover))
						{
							var cap = new String(Enumerable.Repeat(' ', Math.Max(0, Math.Abs(answers_displacement))).ToArray());
							answers_displacement += cap.Length;
							middle += cap;
						}
						var substr = TalbevikSystem.StripMaxWords(ref leftover, middle.Length);
						// A 20-character slot filled with 14 characters moves the displacement by
						// -6; once the text runs out, the next step appends spaces equal to the
						// displacement's magnitude, so -6 adds 6 spaces and returns to 0.
						answers_displacement -= middle.Length - substr.Length;
						if (string.IsNullOrWhiteSpace(leftover))
						{
							var cap = new String(Enumerable.Repeat(' ', Math.Max(0, Math.Abs(answers_displacement))).ToArray());
							answers_displacement += cap.Length;
							substr += cap;
						}						
						substr = left + substr + right;
						byte_line = System.Text.Encoding.ASCII.GetBytes(substr);

						if (toggles.Count == 0)
						{
							state = TalbevikSystem.State.None;
						}
					}
				}
				else if (question_index < units.Count())
				{
					if (state == TalbevikSystem.State.SkipLine)
					{
						state = state_after_skip;
					}
					else if (
						(state == TalbevikSystem.State.None || (state == TalbevikSystem.State.Blanking))
						&& Regex.IsMatch(cur_line, @"^\:RED\d")
					)
					{
						// A line starting with :RED and a digit opens a question block; the next
						// line starting with two quotes then starts the question text.
						state = TalbevikSystem.State.FoundTopQuestion;
					}
					else if (
						state == TalbevikSystem.State.FoundTopQuestion
						&& Regex.IsMatch(cur_line, @"^\""\""\s*")
					)
					{
						state = TalbevikSystem.State.FoundQuestion;
						current_unit = units.ElementAt(question_index);
						question = current_unit.Question;
						answers_displacement = 0;
					}
					else if (state == TalbevikSystem.State.FoundQuestion)
					{
						// A blank line ends the original question lines; question text still left
						// is inserted before it as new quoted lines of at most line_width
						// characters, each adding its full byte length, quotes and CR LF included,
						// to the displacement.
						if (string.IsNullOrWhiteSpace(cur_line))
						{
							while (!String.IsNullOrWhiteSpace(question))
							{
								var new_line = TalbevikSystem.StripMaxWords(ref question, line_width);

								new_line = "\"" + new_line + "\"\r\n";

								var tempBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(new_line);

								answers_displacement += tempBytes.Length;
								finalBytes.AddRange(tempBytes);

							}

							state = TalbevikSystem.State.QuestionReplaced;
						}
						else
						{
							TalbevikSystem.BreakQuotedLine(cur_line, out left, out middle, out right);

							new_text = TalbevikSystem.StripMaxWords(ref question, line_width);

							if (string.IsNullOrWhiteSpace(new_text))
							{
								// Once the new question is used up, remaining original lines are
								// blanked to the length that balances earlier growth, limited to 0
								// to line_width.
								new_text = new String(Enumerable.Repeat(' ', (middle.Length - answers_displacement).Cap(0, line_width)).ToArray());
							}

							// Example: a 40-character middle replaced by 46 characters adds +6; a
							// later exhausted line with a 40-character middle is blanked to 34
							// spaces, bringing the total back to 0.
							answers_displacement += TalbevikSystem.LengthDifference(middle, new_text);
							new_text = left + new_text + right;
							byte_line = System.Text.ASCIIEncoding.ASCII.GetBytes(new_text);


						}
					}
					else if (state == TalbevikSystem.State.QuestionReplaced && Regex.IsMatch(cur_line, @"^SET V20"))
					{

						// Only one digit is read: the 1-based slot of the correct answer among the
						// next five quoted lines.
						correct_answer_index = int.Parse(Regex.Match(cur_line, @"^SET\s+V20\s*=\s*(?<answerindex>\d)").Groups["answerindex"].Value);
						number_of_answers_checked = 0;
						state = TalbevikSystem.State.FoundCorrectIndex;
						correct_answer = current_unit.Answer;

						incorrect_answers = current_unit.WrongAnswers.ToArray();

						// One of the other four slots, picked by ordering on Randomizer.Next()
						// keys, is blanked to spaces of its own length; with one correct and three
						// wrong answers per unit this fills all five slots.
						blanked_answer_index = Enumerable.Range(1, 5).Except(new[] { correct_answer_index })
							.OrderBy(o => Randomizer.Next()).First();

					}
					else if (state == TalbevikSystem.State.FoundCorrectIndex && Regex.IsMatch(cur_line, @"^"""))
					{
						number_of_answers_checked += 1;


						TalbevikSystem.BreakQuotedLine(cur_line, out left, out middle, out right);

						if (number_of_answers_checked == blanked_answer_index)
						{
							new_text = left + new String(Enumerable.Repeat(' ', middle.Length).ToArray()) + right;
							byte_line = System.Text.ASCIIEncoding.ASCII.GetBytes(new_text);
						}
						else if (number_of_answers_checked < 6)
						{
							if (number_of_answers_checked == correct_answer_index)
							{
								new_text = correct_answer;
							}
							else
							{
								new_text = incorrect_answers[0];
								incorrect_answers = incorrect_answers.Skip(1).ToArray();
							}

							answers_displacement += TalbevikSystem.LengthDifference(middle, new_text);

							new_text = left + new_text + right;

							byte_line = System.Text.ASCIIEncoding.ASCII.GetBytes(new_text);
						}

						if (number_of_answers_checked == 5)
						{
							section_index = 0;
							state = TalbevikSystem.State.SearchForDescription;
						}
					}
					else if (
						state == TalbevikSystem.State.SearchForDescription
						&& Regex.IsMatch(cur_line, @"^""+RIGHT|^""+WRONG")
					)
					{
						// Lines starting with one or more quotes and RIGHT or WRONG open a
						// section; the header's next line passes unchanged, and leftover is primed
						// with "* " and the correct answer for WRONG sections to write in.
						section_index += 1;
						in_right_section = Regex.IsMatch(cur_line, @"^""+RIGHT");
						section_done = false;
						state = TalbevikSystem.State.SkipLine;
						state_after_skip = TalbevikSystem.State.CorrectDeficit;
						leftover = "* " + correct_answer;
					}
					else if (state == TalbevikSystem.State.CorrectDeficit)
					{
						// this is a multiline section, we might not need to do anything

						if (TalbevikSystem.BreakQuotedLine(cur_line, out left, out middle, out right) && !section_done)
						{
							// In a RIGHT section an empty "" line ends the rewriting; every other
							// quoted line, and every line of a WRONG section, is blanked to spaces
							// and then resized to pay down the displacement.
							if (TalbevikSystem.IsEmptyQuotes(cur_line) & in_right_section)
							{
								section_done = true;
							}
							else
							{
								middle = new String(Enumerable.Repeat(' ', middle.Length).ToArray());
								// Growth is paid back by dropping spaces: 30 spaces with +10
								// become 20 and the total reaches 0; with +40 the line becomes
								// empty and +10 carries on.
								if (answers_displacement > 0)
								{
									new_text = new String(middle.Skip(answers_displacement).ToArray());
									answers_displacement += TalbevikSystem.LengthDifference(middle, new_text);
								}
								else if (answers_displacement < 0)
								{
									if (!String.IsNullOrEmpty(middle))
									{
										var abs_d = Math.Abs(answers_displacement);

										// A deficit of 1 to 3 is first raised to 4 by shortening
										// this line, so, as with the padding below, no 1 to 3 byte
										// deficit is left over.
										if (abs_d < 4)
										{
											var remainder_to_roll_to_four = 4 - abs_d;

											answers_displacement -= remainder_to_roll_to_four;
											abs_d += remainder_to_roll_to_four;
											middle = new String(middle.Skip(remainder_to_roll_to_four).ToArray());
										}

										// Pads toward line_width but never past the deficit,
										// padding less if 1 to 3 would remain. Example: 40 spaces
										// at -6 leave room 4, which would leave 2, so 2 spaces are
										// added, giving 42 and -4.
										var pad = line_width - middle.Length;


										if (pad > 0)
										{

											pad = Math.Min(pad, abs_d);

											var final_pad = abs_d - pad;

											pad = final_pad > 0 && final_pad < 4 ? pad - (4 - final_pad) : pad;
											new_text = new String(Enumerable.Repeat(' ', pad).ToArray());

											answers_displacement += new_text.Length;
											new_text = middle + new_text;
										}
										else
										{
											new_text = middle;
										}



									}
									else
									{
										byte[] extra_line = null;
										// On an empty quoted line the deficit is filled by
										// inserting quoted space lines of 4 to line_width bytes
										// each, split so no 1 to 3 byte remainder is left. A
										// deficit of 1 to 3, too small for a quoted line, goes
										// into this line as spaces.
										while (answers_displacement < -3)
										{

											var abs_d = Math.Abs(answers_displacement);
											// Example: -46 gives pad 40 with remainder 2, so pad
											// drops to 38, a 42-byte line is inserted ahead of the
											// current one and -4 remains; the next pass inserts a
											// 4-byte "" line and reaches 0.
											var pad = Math.Min(line_width - 4, abs_d - 4);

											pad = abs_d - (pad + 4) > 0 && abs_d - (pad + 4) < 4 ? pad - (4 - (abs_d - (pad + 4))) : pad;

											new_text = new String(Enumerable.Repeat(' ', pad).ToArray());
											new_text = "\"" + new_text + "\"\r\n";


											extra_line = System.Text.Encoding.ASCII.GetBytes(new_text);

											finalBytes.AddRange(extra_line);

											answers_displacement += extra_line.Length;
										}

										new_text = middle + new String(' ', -answers_displacement);
										answers_displacement += TalbevikSystem.LengthDifference(middle, new_text);
									}



								}
								else
								{
									new_text = middle;
								}

								// marker_char is a space and the line is all spaces here, so the
								// span is the whole line: it is overwritten from the start with as
								// many leftover characters as fit, the rest stays spaces and the
								// length is unchanged. Leftover is cut by characters, not words.
								if (!in_right_section && !String.IsNullOrWhiteSpace(leftover) && new_text.Length > 6)
								{
							
									if (new_text.IndexOf(marker_char) >= 0)
									{
										var start = new_text.IndexOf(marker_char);
										var length = new_text.LastIndexOf(marker_char) - start + 1;

										var replace = new String(leftover.Take(length).ToArray());

										new_text = new_text.Substring(0, start) + replace + new_text.Substring(start + replace.Length);
										leftover = new String(leftover.Skip(length).ToArray());
									}
								}
										
								new_text = left + new_text + right;

								byte_line = System.Text.ASCIIEncoding.ASCII.GetBytes(new_text);
							}
						}						
						else if (section_index == 5)
						{
							state = TalbevikSystem.State.None;
							question_index += 1;
						}
						else
						{
							state = TalbevikSystem.State.SearchForDescription;
						}
					}
				}

				finalBytes.AddRange(byte_line);
			}

			if (finalBytes.Count == GlobalConfig.ML_SIZE)
				return finalBytes.ToArray();

			return null;
		}




		private enum State
		{
			None,
			FoundTopQuestion,
			FoundQuestion,
			QuestionReplaced,
			FoundCorrectIndex,
			SearchForDescription,
			CorrectDeficit,
			SkipLine,
			Stopped,
			FoundEvent,
			Blanking
		}
	}
}
