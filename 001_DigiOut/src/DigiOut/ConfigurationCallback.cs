using System;
using System.Runtime.InteropServices;

namespace DigiOut
{
	/// <summary>
	/// What the host application does for the digital-output dialogs. Configuration bits hold the
	/// output levels in bits 0-7 and, in bits 8-15, which of those outputs the configuration sets;
	/// an output it does not set is left as it is.
	/// </summary>
	public interface IConfigurationCallback
	{
		int GetLCID();
		int GetConfigCount();
		string GetConfigName(int index);
		int GetConfigBits(int index);
		bool GetConfigOnToolbar(int index);
		int GetOutputBits();
		void ApplyConfiguration(int index);
		void ApplyBits(int bits);
		void SetConfigurations(string[] names, int[] bits, bool[] onToolbar);
		void ShowHelp();
		void SelectClosed();
		void SelectMoved(int left, int top, int width, int height);
	}

	/// <summary>
	/// Native callback block handed in by the host. Host holds a GCHandle, stored as int, to the
	/// host's IConfigurationCallback; each member forwards to it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ConfigurationCallback
	{
		public int Host;

		private IConfigurationCallback Target
		{
			get { return (IConfigurationCallback)GCHandle.FromIntPtr(new IntPtr(Host)).Target; }
		}

		public int GetLCID() { return Target.GetLCID(); }
		public int GetConfigCount() { return Target.GetConfigCount(); }
		public string GetConfigName(int index) { return Target.GetConfigName(index); }
		public int GetConfigBits(int index) { return Target.GetConfigBits(index); }
		public bool GetConfigOnToolbar(int index) { return Target.GetConfigOnToolbar(index); }
		public int GetOutputBits() { return Target.GetOutputBits(); }
		public void ApplyConfiguration(int index) { Target.ApplyConfiguration(index); }
		public void ApplyBits(int bits) { Target.ApplyBits(bits); }
		public void SetConfigurations(string[] names, int[] bits, bool[] onToolbar) { Target.SetConfigurations(names, bits, onToolbar); }
		public void ShowHelp() { Target.ShowHelp(); }
		public void SelectClosed() { Target.SelectClosed(); }
		public void SelectMoved(int left, int top, int width, int height) { Target.SelectMoved(left, top, width, height); }

		/// <summary>
		/// True when the output bits hold every level that the configuration bits set.
		/// </summary>
		public static bool Matches(int configBits, int outputBits)
		{
			int mask = (configBits >> 8) & 0xFF;
			return ((configBits ^ outputBits) & mask) == 0;
		}
	}
}
