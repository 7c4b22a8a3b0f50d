// Stands in for the native application: the digital-output side that the DigiOut dialogs call
// back into. Configurations and the output bits live in digiout.txt beside the program: the first
// line holds the output bits, each further line a configuration (name, bits, on-toolbar) by tabs.
extern alias DigiOutPart;
using System;
using System.Collections.Generic;
using System.IO;
using DigiOut;

namespace Host
{
	internal unsafe class DigiOutHost : IConfigurationCallback
	{
		private readonly string mFile;
		private readonly List<string> mNames = new List<string>();
		private readonly List<int> mBits = new List<int>();
		private readonly List<bool> mOnToolbar = new List<bool>();
		private int mOutput;

		internal SelectHolder* mSelect;
		internal PosRect mSelectPos = new PosRect { Left = 80, Top = 80 };

		public DigiOutHost(string file)
		{
			mFile = file;
			string[] lines = File.ReadAllLines(file);
			mOutput = int.Parse(lines[0]);
			for (int ix = 1; ix < lines.Length; ++ix)
			{
				string[] parts = lines[ix].Split('\t');
				if (parts.Length == 3)
				{
					mNames.Add(parts[0]);
					mBits.Add(int.Parse(parts[1]));
					mOnToolbar.Add(bool.Parse(parts[2]));
				}
			}
		}

		private void Save()
		{
			List<string> lines = new List<string> { mOutput.ToString() };
			for (int ix = 0; ix < mNames.Count; ++ix)
			{
				lines.Add(mNames[ix] + "\t" + mBits[ix] + "\t" + mOnToolbar[ix]);
			}
			File.WriteAllLines(mFile, lines);
		}

		public int GetLCID() { return 1033; }
		public int GetConfigCount() { return mNames.Count; }
		public string GetConfigName(int index) { return mNames[index]; }
		public int GetConfigBits(int index) { return mBits[index]; }
		public bool GetConfigOnToolbar(int index) { return mOnToolbar[index]; }
		public int GetOutputBits() { return mOutput; }

		public void ApplyConfiguration(int index)
		{
			Console.WriteLine("apply configuration '" + mNames[index] + "'");
			ApplyBits(mBits[index]);
		}

		// The outputs that the bits set (bits 8-15) take the levels of bits 0-7; the rest stay.
		public void ApplyBits(int bits)
		{
			int mask = (bits >> 8) & 0xFF;
			mOutput = (mOutput & ~mask) | (bits & mask);
			Console.WriteLine("apply outputs " + Convert.ToString(mOutput | 0x100, 2).Substring(1) + " (bits " + bits + ")");
			Save();
			if (mSelect != null)
			{
				DigiOutPart::Module1.UpdateSelectChecks(mSelect, false);
			}
		}

		public void SetConfigurations(string[] names, int[] bits, bool[] onToolbar)
		{
			mNames.Clear(); mNames.AddRange(names);
			mBits.Clear(); mBits.AddRange(bits);
			mOnToolbar.Clear(); mOnToolbar.AddRange(onToolbar);
			Console.WriteLine("save " + names.Length + " configurations: " + string.Join(", ", names));
			Save();
			if (mSelect != null)
			{
				DigiOutPart::Module1.UpdateSelectChecks(mSelect, true);
			}
		}

		public void ShowHelp()
		{
			Console.WriteLine("show help: digital outputs");
		}

		public void SelectClosed()
		{
			fixed (PosRect* pos = &mSelectPos)
			{
				DigiOutPart::Module1.CloseSelect(mSelect, false, pos);
			}
			mSelect = null;
			Console.WriteLine("select window closed at " + mSelectPos.Left + "," + mSelectPos.Top + " " + mSelectPos.Width + "x" + mSelectPos.Height);
		}

		public void SelectMoved(int left, int top, int width, int height)
		{
			Console.WriteLine("select window at " + left + "," + top + " " + width + "x" + height);
		}
	}
}
