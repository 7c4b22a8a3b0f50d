// Stands in for the native application's spreadsheet engine: it keeps each sheet's cells as
// entered (text, or formula text starting with '=') and tells its observers of each change.
// Formulas are not evaluated (that is the native engine's work): a formula cell's value is its
// formula text.
using System;
using System.Collections.Generic;
using SpreadsheetInterface;

namespace Engine
{
	public unsafe class SpreadsheetEngine : ISpreadsheetEngineHost
	{
		public const int kCellsChanged = 1;

		private readonly Dictionary<Tuple<int, int, int>, string> mCells = new Dictionary<Tuple<int, int, int>, string>();
		private readonly List<IntPtr> mObservers = new List<IntPtr>();

		public void AddObserver(SSObserver* observer) { mObservers.Add(new IntPtr(observer)); }
		public void RemoveObserver(SSObserver* observer) { mObservers.Remove(new IntPtr(observer)); }

		public int ObserverCount { get { return mObservers.Count; } }

		// Stores the cell (an empty text clears it) and tells each observer which row changed.
		public void SetCell(int sheet, int row, int col, string text)
		{
			Tuple<int, int, int> key = Tuple.Create(sheet, row, col);
			if (String.IsNullOrEmpty(text))
				mCells.Remove(key);
			else
				mCells[key] = text;
			foreach (IntPtr observer in mObservers.ToArray())
				((SSObserver*)observer)->OnSSEvent(kCellsChanged, 0, row, row);
		}

		public int GetNumberOfUsedRows(int sheet)
		{
			int rows = 0;
			foreach (Tuple<int, int, int> key in mCells.Keys)
				if (key.Item1 == sheet)
					rows = Math.Max(rows, key.Item2 + 1);
			return rows;
		}

		public int GetNumberOfUsedColumns(int sheet)
		{
			int columns = 0;
			foreach (Tuple<int, int, int> key in mCells.Keys)
				if (key.Item1 == sheet)
					columns = Math.Max(columns, key.Item3 + 1);
			return columns;
		}

		public string GetCellText(int sheet, int row, int col, bool formatted)
		{
			string text;
			return mCells.TryGetValue(Tuple.Create(sheet, row, col), out text) ? text : "";
		}

		public string GetCellFormula(int sheet, int row, int col)
		{
			string text = GetCellText(sheet, row, col, false);
			return text.StartsWith("=") ? text : "";
		}

		// A formula is '=' and something after it, with its brackets closed in order.
		public bool IsValidFormula(int sheet, string text)
		{
			if (text == null || text.Length < 2 || text[0] != '=')
				return false;
			int depth = 0;
			foreach (char c in text)
			{
				if (c == '(') ++depth;
				if (c == ')' && --depth < 0) return false;
			}
			return depth == 0;
		}
	}
}
