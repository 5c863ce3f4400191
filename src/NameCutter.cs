namespace GTAConverter
{
	public class NameCutter
	{
		private bool AdvancedMode { get; }
		private int MaxLength { get; }

		public NameCutter(int maxLength, bool advancedMode)
		{
			MaxLength = maxLength;
			AdvancedMode = advancedMode;
		}

		public string CutName(string name) => AdvancedMode ? AdvancedCutter(name) : BasicCutter(name);

		/// <summary>
		/// Throws ArgumentOutOfRangeException when the name is shorter than MaxLength, so callers
		/// must check the length first.
		/// </summary>
		private string BasicCutter(string name) => name.Substring(0, MaxLength);

		private string AdvancedCutter(string name)
		{
			// Underscores are dropped first. If the name is still too long, characters are removed
			// near the start.
			if (name.Length > MaxLength)
				name = name.Replace("_", "");
			if (name.Length > MaxLength)
			{
				// Each pass removes the character after the one kept in the previous pass. With
				// "abcdef" and max 4, two removals give "acef". Once that passes the end, the last
				// character is removed.
				int removals = name.Length - MaxLength;
				for (int i = 0; i < removals; i++)
					name = name.Remove(System.Math.Min(i + 1, name.Length - 1), 1);
			}
			return name;
		}
	}
}
