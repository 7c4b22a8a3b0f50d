/*
 * Drives the digital-output select window and setup dialog through DigiOutPart's Module1 entry
 * points in xUnit tests, with TestConfigHost as the host they call back into. Each test gets a
 * fresh host, callback block and shown owner form, because xUnit builds a new class instance for
 * each test. The select tests create, show and close the window themselves and inspect its rows.
 * The setup tests give their steps to RunSetup, to be run against the dialog and its rows. Both
 * then check what the host recorded in Calls, Output and its configuration lists.
 */
extern alias DigiOutPart;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DigiOut;
using Xunit;

namespace Tests
{
	// The host's side of the digital-output dialogs, recording what reaches it.
	internal class TestConfigHost : IConfigurationCallback
	{
		/// <summary>
		/// Hidden is the only configuration with OnToolbar false, so the select window is expected
		/// to leave it out.
		/// </summary>
		public List<string> Names = new List<string> { "All off", "All on", "Pump", "Hidden" };
		/// <summary>
		/// The high byte picks the outputs a configuration sets and the low byte gives their
		/// levels: 0xFF00 sets all eight low, 0xFFFF all high, 0x0300 the two lowest low, and
		/// 0x8080 output 7 high.
		/// </summary>
		public List<int> Bits = new List<int> { 0xFF00, 0xFFFF, 0x0300, 0x8080 };
		public List<bool> OnToolbar = new List<bool> { true, true, true, false };
		public int Output;
		public List<string> Calls = new List<string>();

		public int GetLCID() { return 1033; }
		public int GetConfigCount() { return Names.Count; }
		public string GetConfigName(int index) { return Names[index]; }
		public int GetConfigBits(int index) { return Bits[index]; }
		public bool GetConfigOnToolbar(int index) { return OnToolbar[index]; }
		public int GetOutputBits() { return Output; }
		public void ApplyConfiguration(int index) { Calls.Add("config " + index); ApplyBits(Bits[index]); }
		/// <summary>
		/// Worked example: Output 0 and bits 0xFFFF give mask 0xFF and Output (0 &amp; ~0xFF) |
		/// 0xFF = 0xFF. Outputs outside the mask keep their level.
		/// </summary>
		public void ApplyBits(int bits) { Calls.Add("bits " + bits); int mask = bits >> 8; Output = (Output & ~mask) | (bits & mask); }
		public void SetConfigurations(string[] names, int[] bits, bool[] onToolbar)
		{
			Calls.Add("save " + string.Join(",", names));
			// The lists are rebuilt as copies, so later changes to the passed arrays do not reach
			// the host.
			Names = new List<string>(names); Bits = new List<int>(bits); OnToolbar = new List<bool>(onToolbar);
		}
		public void ShowHelp() { Calls.Add("help"); }
		public void SelectClosed() { Calls.Add("closed"); }
		public void SelectMoved(int left, int top, int width, int height) { Calls.Add("moved " + left + "," + top); }
	}

	/// <summary>
	/// xUnit runs the tests of one collection one after another, so these never run in parallel
	/// with other tests in the "UI" collection.
	/// </summary>
	[Collection("UI")]
	public unsafe class DigiOutTests
	{
		private readonly TestConfigHost mHost = new TestConfigHost();
		private readonly ConfigurationCallback* mCallback;
		private readonly Form mOwner = new Form();

		public DigiOutTests()
		{
			mCallback = (ConfigurationCallback*)Ui.Callback(mHost);
			mOwner.Show();
		}

		private SelectHolder* OpenSelect(PosRect* pos)
		{
			SelectHolder* holder = DigiOutPart::Module1.CreateSelect(mOwner.Handle.ToInt32(), mCallback, pos, 0, 0);
			DigiOutPart::Module1.ShowSelect(holder);
			return holder;
		}

		/// <summary>
		/// holder-&gt;Form holds a GCHandle as an int, and FromIntPtr turns it back into the select
		/// form. Rows come in the panel's control order, unlike the setup Rows below, which sorts
		/// them by Top.
		/// </summary>
		private static List<DOutSelectRow> Rows(SelectHolder* holder)
		{
			DOutSelectForm form = (DOutSelectForm)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(holder->Form)).Target;
			List<DOutSelectRow> rows = new List<DOutSelectRow>();
			foreach (DOutSelectRow row in Ui.Field<Panel>(form, "mConfigList").Controls) rows.Add(row);
			return rows;
		}

		/// <summary>
		/// A state label counts as checked when it shows image 1.
		/// </summary>
		private static bool Checked(Control row, string label)
		{
			return Ui.Field<Label>(row, label).ImageIndex == 1;
		}

		[Fact]
		public void SelectShowsToolbarConfigurationsAndApplyMovesTheCheck()
		{
			PosRect pos = new PosRect { Left = 10, Top = 20 };
			SelectHolder* holder = OpenSelect(&pos);
			List<DOutSelectRow> rows = Rows(holder);
			// Only config indexes 0 to 2 get rows: Hidden (index 3) is off the toolbar and has
			// none.
			Assert.Equal(new[] { 0, 1, 2 }, rows.ConvertAll(r => r.ConfigIndex()));
			Assert.Equal("All on", Ui.Field<Button>(rows[1], "mConfiguration").Text);
			// Output starts at 0, which matches All off's 0xFF00 (every output low), so that row
			// starts checked.
			Assert.True(Checked(rows[0], "mState"));

			Ui.Field<Button>(rows[1], "mConfiguration").PerformClick();

			Assert.Contains("config 1", mHost.Calls);
			// All on's 0xFFFF raised all eight outputs, so All off no longer matches and the check
			// moves to row 1.
			Assert.Equal(0xFF, mHost.Output);
			Assert.False(Checked(rows[0], "mState"));
			Assert.True(Checked(rows[1], "mState"));
			// Pump sets only outputs 1 and 2 low; the rest are left, so it matches once they are low.
			Assert.False(Checked(rows[2], "mState"));
			// 0xFC & 0x03 is 0, the level that Pump's 0x0300 asks for on its two outputs, so after
			// the refresh Pump's row is checked.
			mHost.Output = 0xFC;
			DigiOutPart::Module1.UpdateSelectChecks(holder, false);
			Assert.True(Checked(rows[2], "mState"));
			DigiOutPart::Module1.CloseSelect(holder, true, &pos);
		}

		[Fact]
		public void UpdateSelectChecksRebuildsTheRowsWhenAsked()
		{
			PosRect pos = new PosRect();
			SelectHolder* holder = OpenSelect(&pos);
			mHost.OnToolbar[3] = true;
			// A refresh with false keeps the rows already built, so Hidden, now on the toolbar,
			// still has no row; with true the rows are built again from the host and Hidden
			// appears.
			DigiOutPart::Module1.UpdateSelectChecks(holder, false);
			Assert.Equal(3, Rows(holder).Count);
			DigiOutPart::Module1.UpdateSelectChecks(holder, true);
			Assert.Equal(4, Rows(holder).Count);
			DigiOutPart::Module1.CloseSelect(holder, true, &pos);
		}

		[Fact]
		public void SelectMoveAndCloseReachTheHostAndCloseSelectHandsBackTheBounds()
		{
			PosRect pos = new PosRect { Left = 30, Top = 40, Width = 200, Height = 150 };
			SelectHolder* holder = OpenSelect(&pos);
			Form form = (Form)System.Runtime.InteropServices.GCHandle.FromIntPtr(new IntPtr(holder->Form)).Target;
			// Moving the form is expected to reach SelectMoved at once, and closing it is expected
			// to reach SelectClosed.
			form.Location = new System.Drawing.Point(60, 70);
			Assert.Contains("moved 60,70", mHost.Calls);
			form.Close();
			Assert.Contains("closed", mHost.Calls);

			PosRect back = new PosRect();
			// CloseSelect, called after the window has closed, still writes the last bounds: the
			// position the form was moved to and the 200x150 size given at creation.
			DigiOutPart::Module1.CloseSelect(holder, true, &back);
			Assert.Equal(new[] { 60, 70, 200, 150 }, new[] { back.Left, back.Top, back.Width, back.Height });
		}

		private static List<DOutConfigRow> Rows(DOutSetupForm form)
		{
			List<DOutConfigRow> rows = new List<DOutConfigRow>();
			foreach (DOutConfigRow row in Ui.Field<Panel>(form, "mCfgList").Controls) rows.Add(row);
			// Sorted by Top so that rows[i] is the i-th row down the dialog; the tests index rows
			// this way, with the add row last.
			rows.Sort((a, b) => a.Top.CompareTo(b.Top));
			return rows;
		}

		private bool RunSetup(Action<DOutSetupForm, List<DOutConfigRow>> steps)
		{
			// ok is RunSetup's result: true in the test whose steps press the accept button, false
			// in the one that presses cancel.
			Ui.OnOpen<DOutSetupForm>(form => steps(form, Rows(form)));
			return DigiOutPart::Module1.RunSetup(mOwner.Handle.ToInt32(), mCallback);
		}

		private static void Click(object owner, string button)
		{
			Ui.Field<Button>(owner, button).PerformClick();
		}

		[Fact]
		public void SetupShowsTheOutputBitsAndOneRowPerConfigurationPlusTheAddRow()
		{
			mHost.Output = 0x81;
			RunSetup((form, rows) =>
			{
				// Going by these asserts, label n shows image n-1 when its output is low and n+7
				// when it is high. 0x81 has outputs 0 and 7 high, which gives 8, 1 and 15.
				Assert.Equal(8, Ui.Field<Label>(form, "mBitsLabel1").ImageIndex);
				Assert.Equal(1, Ui.Field<Label>(form, "mBitsLabel2").ImageIndex);
				Assert.Equal(15, Ui.Field<Label>(form, "mBitsLabel8").ImageIndex);
				Assert.Equal(new[] { "All off", "All on", "Pump", "Hidden", "" }, rows.ConvertAll(r => r.ConfigName()));
				Assert.Equal(0x0300, rows[2].Bits());
				// The fifth row, with an empty name and a hidden name box, is the add row.
				Assert.True(rows[4].IsAddRow());
				Assert.False(Ui.Field<TextBox>(rows[4], "mConfigName").Visible);
			});
		}

		[Fact]
		public void ClickingABitCyclesItsImagesAndApplySendsTheRowBits()
		{
			RunSetup((form, rows) =>
			{
				Button bit = Ui.Field<Button>(rows[2], "mBit7");
				// Each click moves a bit through three states, traced on Pump's 0x0300: untouched
				// (image 0), set low (mask bit 15 on, 0x8300), set high (level bit 7 on too,
				// 0x8380), and then untouched again.
				Assert.Equal(0, bit.ImageIndex);
				bit.PerformClick();
				Assert.Equal(1, bit.ImageIndex);
				Assert.Equal(0x8300, rows[2].Bits());
				bit.PerformClick();
				Assert.Equal(0x8380, rows[2].Bits());
				bit.PerformClick();
				Assert.Equal(0, bit.ImageIndex);

				// Apply on All on sends its bits 0xFFFF (65535) as the host's last call. It also
				// moves the show check to that row and raises output 7, so label 8 shows image 15.
				Click(rows[1], "mApply");
				Assert.Equal("bits 65535", mHost.Calls[mHost.Calls.Count - 1]);
				Assert.True(Checked(rows[1], "mShowCheck"));
				Assert.False(Checked(rows[0], "mShowCheck"));
				Assert.Equal(15, Ui.Field<Label>(form, "mBitsLabel8").ImageIndex);
			});
		}

		[Fact]
		public void AddAndRemoveRowsThenOkWritesTheListBack()
		{
			bool ok = RunSetup((form, rows) =>
			{
				// Pressing add on the add row turns it into a normal row. Removing row 0 then
				// shifts the rest up, and a new add row appears at the bottom.
				Click(rows[4], "mAddRemove");
				Assert.False(rows[4].IsAddRow());
				Ui.Field<TextBox>(rows[4], "mConfigName").Text = "Lamp";
				Click(rows[0], "mAddRemove");
				List<DOutConfigRow> now = Rows(form);
				Assert.Equal(new[] { "All on", "Pump", "Hidden", "Lamp", "" }, now.ConvertAll(r => r.ConfigName()));
				Assert.True(now[4].IsAddRow());
				((Button)form.AcceptButton).PerformClick();
			});
			Assert.True(ok);
			Assert.Equal(new[] { "All on", "Pump", "Hidden", "Lamp" }, mHost.Names);
			// Lamp, the added row, is saved off the toolbar, and the add row itself is not saved.
			Assert.Equal(new[] { true, true, false, false }, mHost.OnToolbar);
		}

		[Fact]
		public void EmptyAndDuplicateNamesAreFlaggedAndOkShowsTheErrorDialog()
		{
			string shown = null;
			bool ok = RunSetup((form, rows) =>
			{
				TextBox name = Ui.Field<TextBox>(rows[1], "mConfigName");
				// Names are compared without regard to case: ALL OFF flags both All off and this
				// row as duplicates.
				name.Text = "ALL OFF";
				Assert.Equal("Duplicate configuration title", rows[0].GetError());
				Assert.True(rows[1].HasError());
				name.Text = "";
				// An empty name gets its own error and lifts the duplicate flag from row 0, while
				// the add row's empty name is not flagged.
				Assert.Equal("Type a configuration title", rows[1].GetError());
				Assert.False(rows[0].HasError());
				Assert.False(rows[4].HasError());

				Ui.OnOpen<DOutCfgError>(dlg =>
				{
					shown = Ui.Field<ErrorProvider>(dlg, "mErrorProvider").GetError(Ui.Field<Label>(dlg, "mMessageLabel"));
				});
				((Button)form.AcceptButton).PerformClick();
				// Accept with an error standing left the setup dialog open. The error dialog it
				// raised is checked after the run for the empty-title message.
				Assert.True(form.Visible);
				name.Text = "Other";
				Assert.False(rows[1].HasError());
				((Button)form.CancelButton).PerformClick();
			});
			Assert.Equal("Type a configuration title", shown);
			// Cancel gives false and saves nothing: the host saw no save call and keeps its
			// original names.
			Assert.False(ok);
			Assert.DoesNotContain(mHost.Calls, c => c.StartsWith("save"));
			Assert.Equal("All on", mHost.Names[1]);
		}

		[Fact]
		public void RemovingADuplicateClearsTheFlagAndHelpReachesTheHost()
		{
			RunSetup((form, rows) =>
			{
				Ui.Field<TextBox>(rows[2], "mConfigName").Text = "all on";
				Assert.True(rows[1].HasError());
				// Removing the row that held the copy clears the flag on the row it duplicated.
				Click(rows[2], "mAddRemove");
				Assert.False(rows[1].HasError());
				Click(form, "mHelp");
				Assert.Contains("help", mHost.Calls);
			});
		}
	}
}
