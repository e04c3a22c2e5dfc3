/*
 * Translates between the LevelValues and LevelIndices enums and log4net Level objects. Two fixed
 * lookup tables handle most directions, and a numeric cast handles the reverse one. Looking up a
 * key that a table lacks throws KeyNotFoundException instead of returning a default.
 */
using System.Collections.Generic;
using log4net.Core;

namespace BelmeZa {
	public static class LevelExtensions {
		private static readonly Dictionary<LevelValues, Level> mLevelMap = new Dictionary<LevelValues, Level> {
			{LevelValues.Undefined, null},
			{LevelValues.All, Level.All},
			{LevelValues.Debug, Level.Debug},
			{LevelValues.Info, Level.Info},
			{LevelValues.Warn, Level.Warn},
			{LevelValues.Error, Level.Error},
			{LevelValues.Fatal, Level.Fatal},
			{LevelValues.Off, Level.Off}
		};
		private static readonly Dictionary<Level, LevelIndices> mLevelIndicesMap = new Dictionary<Level, LevelIndices> {
			{Level.Debug, LevelIndices.Debug},
			{Level.Info, LevelIndices.Info},
			{Level.Warn, LevelIndices.Warn},
			{Level.Error, LevelIndices.Error},
			{Level.Fatal, LevelIndices.Fatal}
		};
		/// <summary>
		/// Undefined maps to null, so callers should check IsDefined or be ready for a null Level.
		/// </summary>
		public static Level ToLevel(this LevelValues vLevelValue) {
			return mLevelMap[vLevelValue];
		}

		/// <summary>
		/// The cast keeps log4net's integer Value, so it names a LevelValues member only when that
		/// enum uses the same numbers as log4net.
		/// </summary>
		public static LevelValues ToLevelValue(this Level vLevel) {
			return (LevelValues)vLevel.Value;
		}

		public static bool IsDefined(this LevelValues vLevel) {
			return vLevel != LevelValues.Undefined;
		}

		/// <summary>
		/// Only Debug through Fatal are mapped; All, Off, Trace or any other level throws
		/// KeyNotFoundException.
		/// </summary>
		public static LevelIndices ToLevelIndex(this Level vLevelIndex) {
			return mLevelIndicesMap[vLevelIndex];
		}
	}
}
