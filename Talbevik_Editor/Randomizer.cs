using System;

namespace Talbevik_Editor
{
	/// <summary>
	/// Provides a wrapper around the .NET random number generator, slightly easier
	/// to change the seed and get the value you need.
	/// </summary>
	public class Randomizer
	{
		private static Random Rnd;

		static Randomizer()
		{
			Rnd = new Random();
		}

		public static int Next()
			=> Rnd.Next();

		/// <summary>
		/// Replacing the generator restarts its sequence, so the same seed always gives the same
		/// values.
		/// </summary>
		public static void SetSeed(int x)
			=> Rnd = new Random(x);
	}
}
