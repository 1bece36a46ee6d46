/*
 * Drives the app end to end. Each test starts host/ in a fresh process through App, feeds it
 * control paths, typed text and open, drag and pause commands, then reads back the texts shown at
 * given paths. App.Shown returns every text printed for a path in order, so many asserts check a
 * whole sequence and skip its starting entries, while App.Last checks only the final state. Tests
 * that call Run twice on one App share its data folder, and that is how saving and loading across
 * runs is checked.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>One test a job of the app, through the scene as host/ builds it.</summary>
public class JobTests
{
	const string Display = "Calculator/txtDisplay";

	/// <summary>
	/// Prefixes each key with Calculator/ and joins them with newlines, so one string carries one
	/// input line per key and can sit among other Run lines.
	/// </summary>
	static string Keys(params string[] keys)
	{
		return string.Join("\n", keys.Select(k => "Calculator/" + k));
	}

	[Fact]
	public void KeypadArithmetic()
	{
		// Back on 7 returns to 0. After 0.5 + 10, Percent turns 10 into 10 % of 0.5, which is
		// 0.05, and Equals gives 0.55. Keys that leave the display unchanged, such as Multiply and
		// OpenP, add no entry to the expected list.
		string output = new App().Run(Keys("7", "Back", "1", "Decimal", "5", "Multiply", "OpenP", "3", "Plus", "1", "CloseP", "Equals",
			"Divide", "4", "Equals", "Minus", "2", "Equals", "Sign", "Plus", "1", "0", "Percent", "Equals", "Clear"));
		Assert.Equal(new[] { "0", "7", "0", "1", "1.", "1.5", "3", "1", "4", "6", "4", "1.5", "2", "-0.5", "0.5", "1", "10", "0.05", "0.55", "0" },
			App.Shown(output, Display));
	}

	[Fact]
	public void KeypadFunctions()
	{
		// In the expected texts, ln(1/3) = -1.0986 and 2 ^ 10 shows with a group separator as
		// 1,024. Shift Power on 1 gives 2.7183, Shift Multiply on 5 gives 120, and Shift Plus and
		// Shift Minus with 5 and 2 give 10 and 20.
		string output = new App().Run(Keys("3", "Square", "Sqrt", "Inverse", "LN", "Clear", "2", "Power", "1", "0", "Equals", "Clear",
			"1", "Shift", "Power", "Clear", "5", "Shift", "Multiply", "Clear", "5", "Shift", "Plus", "2", "Equals", "Clear",
			"5", "Shift", "Minus", "2", "Equals", "Clear", "Shift", "OpenP", "Shift", "CloseP"));
		Assert.Equal(new[] { "0", "3", "9", "3", "0.3333", "-1.0986", "0", "2", "1", "10", "1,024", "0", "1", "2.7183", "0", "5", "120",
			"0", "5", "2", "10", "0", "5", "2", "20", "0", "3.1416", "2.7183" }, App.Shown(output, Display));
	}

	[Fact]
	public void RpnMode()
	{
		// RPN is switched on in Settings before any key is pressed, and Equals then reads ENT.
		// Entering 2 resets the display to 0, Plus after 3 gives 5 and Multiply after 4 gives 20.
		string output = new App().Run("open Settings", "Settings/RPN", "open Calculator", Keys("2", "Equals", "3", "Plus", "4", "Multiply", "OpenP", "Minus"));
		Assert.Equal("ENT", App.Last(output, "Calculator/Equals"));
		Assert.Equal(new[] { "0", "2", "0", "3", "5", "4", "20", "3.1416", "ERROR" }, App.Shown(output, Display).Skip(1));
	}

	[Fact]
	public void TvmOnTheKeypad()
	{
		// N = 10, I/Y = 5 and PV = -1000, negated by Sign, then CPT PMTButton.
		string output = new App().Run(Keys("1", "0", "NButton", "5", "IY", "1", "0", "0", "0", "Sign", "PV", "CPT", "PMTButton"));
		Assert.Equal("PMT=129.5046", App.Last(output, Display));
		Assert.Equal("129.5046", App.Last(output, "Calculator/txtPMT"));
		// Shift PMTButton turns on begin mode, which moves each payment one period earlier:
		// 129.5046 / 1.05 = 123.3377. Shift FVButton then sets txtN back to 0.
		output = new App().Run(Keys("1", "0", "NButton", "5", "IY", "1", "0", "0", "0", "Sign", "PV", "Shift", "PMTButton", "CPT", "PMTButton", "Shift", "FVButton"));
		Assert.Equal("BGN", App.Last(output, "Calculator/txtBgn"));
		Assert.Equal("PMT=123.3377", App.Last(output, Display));
		Assert.Equal(new[] { "0", "10", "0" }, App.Shown(output, "Calculator/txtN"));
	}

	[Fact]
	public void CashFlows()
	{
		const string list = "CashFlows/CFScriptHolder/List/";
		// Add is tapped once after -100 and twice after 60, and the third row is changed to 70.
		// IRR and NPV are then computed, with 10 typed into RatePopup, and the first flow row is
		// removed on reopening.
		string output = new App().Run("open CashFlows", App.Enter("CashFlows/Value", "-100"), "CashFlows/Add", App.Enter("CashFlows/Value", "60"),
			"CashFlows/Add", "CashFlows/Add", App.Enter("CashFlows/List/2/Value", "70"), "CashFlows/Done", "Calculator/IRR",
			"Calculator/NPV", "type 10", "RatePopup/OK", "open CashFlows", "CashFlows/List/1/Remove");
		Assert.Equal(new[] { "20", "13.2231" }, App.Shown(output, Display).Skip(2));
		Assert.Equal(new[] { "70", "60" }, new[] { "1", "2" }.Select(i => App.Last(output, list + i + "/Value")));
		Assert.Equal("CF 1", App.Last(output, list + "2/Label"));
	}

	[Fact]
	public void InterestConversion()
	{
		// 12 and 12 give 12.6825, which equals (1 + 0.12 / 12) ^ 12 - 1 as a percentage.
		string output = new App().Run(Keys("Shift", "Square"), "type 12", App.Enter("ConvertPopup/Rate", "12"), "ConvertPopup/OK");
		Assert.Equal("12.6825", App.Last(output, Display));
	}

	[Fact]
	public void Memory()
	{
		const string row = "Memory/STOScriptHolder/List/0/Value";
		// 42 is stored and the display cleared. Tapping row 0 recalls 42, Edit lets the row become
		// 7, and after Remove the same tap finds no control.
		string output = new App().Run(Keys("4", "2", "STO", "Clear"), "open Memory", "Memory/List/0/Value", "open Memory", "Memory/Edit",
			App.Enter("Memory/List/0/Value", "7"), "Memory/Edit", "Memory/List/0/Value", "open Memory", "Memory/Edit", "Memory/List/0/Remove", "Memory/List/0/Value");
		Assert.Equal(new[] { "42", "7" }, App.Shown(output, row).Distinct());
		// Skip(3) drops the starting 0, 4 and 42; what remains is the cleared 0 and the two
		// recalled values.
		Assert.Equal(new[] { "0", "42", "7" }, App.Shown(output, Display).Skip(3));
		Assert.EndsWith("no such control: Memory/List/0/Value\n", output);
	}

	[Fact]
	public void Settings()
	{
		App app = new App();
		// Precision dragged to 0.3 gives 2 decimals, so 1/3 shows as 0.33. Reset is cancelled
		// once, then confirmed. After Settings/Quit, opening Help must print nothing from Help.
		string output = app.Run("open Settings", "drag Settings/Precision 0.3", "Settings/BGN", "open Calculator", Keys("3", "Inverse"),
			"open Settings", "Settings/Reset", "ResetAlert/Cancel", "Settings/Reset", "ResetAlert/OK", "Settings/Save", Keys("5", "STO"), "pause",
			"Settings/Quit", "pause", "open Help");
		Assert.Equal(new[] { "4", "2", "2", "4" }, App.Shown(output, "Settings/Decimals"));
		Assert.Equal("BGN", App.Last(output, "Calculator/txtBgn"));
		Assert.Equal("0.33", App.Last(output, Display));
		Assert.DoesNotContain("Help/", output);
		Assert.DoesNotContain("stoSettings", app.Conf);
	}

	[Fact]
	public void SavingAndLoading()
	{
		App app = new App();
		// The first run sets N, stores 42, turns on begin mode and adds flow rows. The second run
		// only opens forms, so every value it shows comes from the shared data folder.
		app.Run(Keys("1", "0", "NButton", "4", "2", "STO", "Shift", "PMTButton"), "open CashFlows", App.Enter("CashFlows/Value", "-100"), "CashFlows/Add",
			"open NetPresentValue", App.Enter("NetPresentValue/Amount", "-100"), App.Enter("NetPresentValue/Count", "1"), "NetPresentValue/Add",
			App.Enter("NetPresentValue/Amount", "60"), "NetPresentValue/Add");
		string output = app.Run("open CashFlows", "open Memory", "open NetPresentValue");
		Assert.Equal("10", App.Last(output, "Calculator/txtN"));
		Assert.Equal("BGN", App.Last(output, "Calculator/txtBgn"));
		Assert.Equal("-100", App.Last(output, "CashFlows/CFScriptHolder/List/1/Value"));
		Assert.Equal("42", App.Last(output, "Memory/STOScriptHolder/List/0/Value"));
		Assert.Equal(new[] { "-100", "60" }, new[] { "0", "1" }.Select(i => App.Last(output, "NetPresentValue/NPVScriptHolder/List/" + i + "/Value")));
		// With the flows -100 and 60, -100 + 60 / (1 + r) = 0 gives r = -0.4.
		Assert.Equal("-40%", App.Last(output, "NetPresentValue/NPVScriptHolder/IRR"));
	}

	[Fact]
	public void DeletedRowsStayDeleted()
	{
		App app = new App();
		// The pause comes before the removals and the NPV reset, so the second run checks that
		// deletions made after it also carry over.
		app.Run(Keys("1", "STO", "2", "STO"), "open CashFlows", App.Enter("CashFlows/Value", "5"), "CashFlows/Add", "CashFlows/Add",
			"open NetPresentValue", App.Enter("NetPresentValue/Amount", "5"), App.Enter("NetPresentValue/Count", "2"), "NetPresentValue/Add", "pause",
			"open Memory", "Memory/Edit", "Memory/List/1/Remove", "open CashFlows", "CashFlows/List/2/Remove", "open NetPresentValue", "NetPresentValue/Reset");
		string output = app.Run("open CashFlows", "open Memory", "open NetPresentValue");
		Assert.Contains("List/1/Value", output);
		Assert.DoesNotContain("List/2/Value", output);
		Assert.DoesNotContain("Memory/STOScriptHolder/List/1", output);
		Assert.DoesNotContain("NetPresentValue/NPVScriptHolder/List", output);
	}

	[Fact]
	public void EmptyPeriodsKeepTheTvmKeysWorking()
	{
		// CY and PY are closed with nothing typed, yet the TVM keys must still give the payment
		// from TvmOnTheKeypad.
		string output = new App().Run("open Settings", "Settings/CY", "Keyboard/Done", "Settings/PY", "Keyboard/Done", "open Calculator",
			Keys("1", "0", "NButton", "5", "IY", "1", "0", "0", "0", "Sign", "PV", "CPT", "PMTButton"));
		Assert.Equal("PMT=129.5046", App.Last(output, Display));
	}

	[Fact]
	public void EasyModeOpensEachForm()
	{
		string[] forms = { "TVM", "Growing Annuity", "Growing Perpetuity", "NPV", "Loan Amortization", "Bonds" };
		string output = new App().Run(forms.SelectMany(f => new[] { "open EasyMode", "EasyMode/" + f }).ToArray());
		foreach (string shown in new[] { "TimeValue/Solve PV", "Annuity/Solve PV", "Perpetuity/Solve PV", "NetPresentValue/NPVScriptHolder/Add",
			"LoanAmortization/LoanScriptHolder/Email", "Bonds/Solve Price" })
			Assert.Contains(shown + ": ", output);
	}

	[Fact]
	public void TimeValueForm()
	{
		// Results show two decimals, so solving IY, N and PV back from the rounded PMT of 101.88
		// gives 5.01, 10 and -1000.01. Three Picker/Next taps pick Monthly.
		string output = new App().Run("open TimeValue", App.Enter("TimeValue/N", "10"), App.Enter("TimeValue/IY", "5"), App.Enter("TimeValue/PV", "-1000"),
			"TimeValue/Solve PMT", "TimeValue/Solve FV", "TimeValue/Compounding", "Picker/Next", "Picker/Next", "Picker/Next", "Picker/Done",
			"TimeValue/BGN", "TimeValue/Solve PMT", App.Enter("TimeValue/IY", ""), "TimeValue/Solve IY", "TimeValue/Solve N", "TimeValue/Solve PV");
		Assert.Equal(new[] { "129.5", "101.88" }, App.Shown(output, "TimeValue/PMT").Skip(1));
		Assert.Equal("Monthly", App.Last(output, "TimeValue/Compounding"));
		Assert.Equal("5.01", App.Last(output, "TimeValue/IY"));
		Assert.Equal("10", App.Last(output, "TimeValue/N"));
		Assert.Equal("-1000.01", App.Last(output, "TimeValue/PV"));
	}

	[Fact]
	public void GrowingAnnuityForm()
	{
		// PV = 100 / (0.10 - 0.05) × (1 - (1.05 / 1.10) ^ 3) = 260.52, and FV = 260.52 × 1.1 ^ 3 =
		// 346.75.
		string output = new App().Run("open Annuity", App.Enter("Annuity/IY", "10"), App.Enter("Annuity/Growth", "5"), App.Enter("Annuity/N", "3"),
			App.Enter("Annuity/Annuity", "100"), "Annuity/Solve PV", App.Enter("Annuity/Annuity", ""), "Annuity/Solve Annuity", App.Enter("Annuity/N", ""), "Annuity/Solve N");
		Assert.Equal("260.52", App.Last(output, "Annuity/PV"));
		Assert.Equal("346.75", App.Last(output, "Annuity/FV"));
		Assert.Equal("100", App.Last(output, "Annuity/Annuity"));
		Assert.Equal("3", App.Last(output, "Annuity/N"));
		// Monthly, growth equal to the rate: each period discounts at 1 %, in begin mode too.
		output = new App().Run("open Annuity", App.Enter("Annuity/IY", "12"), App.Enter("Annuity/Growth", "12"), App.Enter("Annuity/N", "12"),
			App.Enter("Annuity/Annuity", "100"), "Annuity/Compounding", "Picker/Next", "Picker/Next", "Picker/Next", "Picker/Done", "Annuity/Solve PV",
			App.Enter("Annuity/N", ""), "Annuity/Solve N", "Annuity/BGN", "Annuity/Solve PV", App.Enter("Annuity/Annuity", ""), "Annuity/Solve Annuity",
			App.Enter("Annuity/N", ""), "Annuity/Solve N");
		// 12 × 100 / 1.01 = 1188.12, and begin mode removes that discount, giving 1200. The FVs
		// are these times 1.01 ^ 12.
		Assert.Equal(new[] { "1188.12", "1200" }, App.Shown(output, "Annuity/PV").Skip(1));
		Assert.Equal(new[] { "1338.8", "1352.19" }, App.Shown(output, "Annuity/FV").Skip(1));
		Assert.Equal(new[] { "", "12", "", "12", "", "12" }, App.Shown(output, "Annuity/N"));
		Assert.Equal("100", App.Last(output, "Annuity/Annuity"));
	}

	[Fact]
	public void GrowingPerpetuityForm()
	{
		string output = new App().Run("open Perpetuity", App.Enter("Perpetuity/IY", "8"), App.Enter("Perpetuity/Growth", "3"),
			App.Enter("Perpetuity/Annuity", "100"), "Perpetuity/Solve PV");
		// 100 / (0.08 - 0.03) = 2000.
		Assert.Equal("2000", App.Last(output, "Perpetuity/PV"));
	}

	[Fact]
	public void NetPresentValueForm()
	{
		const string form = "NetPresentValue/NPVScriptHolder/";
		// At 10 %, -100 once and 60 twice make rows 0, 1 and 2. Row 2 is then set to 70 and row 1
		// removed.
		string output = new App().Run("open NetPresentValue", App.Enter("NetPresentValue/Rate", "10"), App.Enter("NetPresentValue/Amount", "-100"),
			App.Enter("NetPresentValue/Count", "1"), "NetPresentValue/Add", App.Enter("NetPresentValue/Amount", "60"), App.Enter("NetPresentValue/Count", "2"),
			"NetPresentValue/Add", App.Enter("NetPresentValue/List/2/Value", "70"), "NetPresentValue/List/1/Remove");
		// -100 + 60 / 1.1 + 60 / 1.21 = 4.13, and after the removal -100 + 70 / 1.1 = -36.36. The
		// last IRR is 70 / 100 - 1.
		Assert.Equal(new[] { "-100", "4.13", "12.4", "-36.36" }, App.Shown(output, form + "NPV").Skip(1));
		Assert.Equal(new[] { "13.07%", "18.88%", "-30%" }, App.Shown(output, form + "IRR").Skip(1));
		Assert.Equal("1", App.Last(output, form + "List/1/Label"));
	}

	[Fact]
	public void LoanAmortization()
	{
		const string form = "LoanAmortization/LoanScriptHolder/";
		// 0.25 years at 12 payments a year is 3 payments of 340.02. Interest runs 10, 6.7 and
		// 3.37, totalling 20.07, and row 2 is the third period.
		string output = new App().Run("open LoanAmortization", App.Enter("LoanAmortization/Amount", "1000"), App.Enter("LoanAmortization/Rate", "12"),
			App.Enter("LoanAmortization/Payments", "12"), App.Enter("LoanAmortization/Years", "0.25"), "LoanAmortization/Compounding", "Picker/Next",
			"Picker/Next", "Picker/Next", "Picker/Done", "LoanAmortization/Email");
		Assert.Equal("$ 340.02", App.Last(output, form + "Payment"));
		Assert.Equal("$ 20.07", App.Last(output, form + "TotalInterest"));
		Assert.Equal(new[] { "3", "$ 3.37", "$ 336.66", "$ 0" }, new[] { "Period", "Interest", "Principal", "Balance" }.Select(c => App.Last(output, form + "List/2/" + c)));
		// The mail body holds the payment, the total interest and each row with two spaces between
		// columns, percent-encoded.
		Assert.Contains("open URL: mailto:?subject=Loan Amortization&body=Payment%3A%20%24%20340.02%0ATotal%20Interest%3A%20%24%2020.07%0A"
			+ "1%20%20%24%2010%20%20%24%20330.02%20%20%24%20669.98%0A2%20%20%24%206.7%20%20%24%20333.32%20%20%24%20336.66%0A3%20%20%24%203.37%20%20%24%20336.66%20%20%24%200%0A\n", output);
	}

	[Fact]
	public void Bonds()
	{
		// Solve Price first alerts for the missing Yield, then for the missing Maturity. A 6 %
		// coupon at a 6 % yield prices at 100, and a price of 98 gives 7.09.
		string output = new App().Run("open Bonds", "Bonds/Solve Price", "Alert/OK", App.Enter("Bonds/Yield", "6"), "Bonds/Solve Price", "Alert/OK",
			"Bonds/Maturity", "DatePicker/YearUp", "DatePicker/YearUp", "DatePicker/Done", App.Enter("Bonds/Coupon", "6"), App.Enter("Bonds/Par", "100"),
			App.Enter("Bonds/Redemption", "100"), "Bonds/Solve Price", App.Enter("Bonds/Price", "98"), "Bonds/Solve Yield", App.Enter("Bonds/Price", ""), "Bonds/Solve Yield",
			"Bonds/Payment", "Picker/Previous", "Picker/Done", App.Enter("Bonds/Yield", "4"), "Bonds/Solve Price");
		Assert.Equal(new[] { "Yield", "Maturity", "Bond Price" }, App.Shown(output, "Alert/Title"));
		Assert.Equal(DateTime.Today.AddYears(2).ToString("d MMM yyyy"), App.Last(output, "Bonds/Maturity"));
		// At an annual 4 % yield: 6 / 1.04 + 106 / 1.04 ^ 2 = 103.7722.
		Assert.Equal(new[] { "100", "98", "", "103.7722" }, App.Shown(output, "Bonds/Price").Skip(1));
		Assert.Equal(new[] { "6", "7.09", "4" }, App.Shown(output, "Bonds/Yield").Skip(1));
		Assert.Equal("Annual", App.Last(output, "Bonds/Payment"));
		Assert.Equal("0", App.Last(output, "Bonds/Accrued"));
	}

	[Fact]
	public void Help()
	{
		string output = new App().Run("open Help", "Help/Tutorial");
		Assert.StartsWith("Financial Calculator\\nv2.0", App.Last(output, "Help/About"));
		Assert.Equal("[#0000AA]author@calc-tutorial.example", App.Last(output, "Help/Contact"));
		Assert.EndsWith("open URL: http://calc-tutorial.example/help\n", output);
	}

	[Fact]
	public void AppKeypad()
	{
		const string form = "NetPresentValue/NPVScriptHolder/";
		// Back drops the last digit, the second dot of .5. is ignored, - changes the sign, and
		// Count takes .2 as 2. NPV is -1.5 × 2 = -3 at 0 %, and -1.5 - 1.5 / 1.1 = -2.86 at 10 %.
		// The second Done finds no keypad open.
		string output = new App().Run("open NetPresentValue", "NetPresentValue/Amount", "type 12", "Keyboard/Back", "type .5.", "type -", "Keyboard/Done",
			"NetPresentValue/Count", "type .2", "Keyboard/Done", "NetPresentValue/Add", "NetPresentValue/Rate", "type 10", "Keyboard/Done", "Keyboard/Done");
		Assert.Equal(new[] { "", "12", "1", "1.5", "-1.5" }, App.Shown(output, form + "Amount"));
		Assert.Equal(new[] { "", "2" }, App.Shown(output, form + "Count"));
		Assert.Equal(new[] { "0", "-3", "-2.86" }, App.Shown(output, form + "NPV"));
		Assert.EndsWith("no such control: Keyboard/Done\n", output);
	}

	[Fact]
	public void GenuinenessCheckOpensTheStore()
	{
		// With no input lines at all, the first output line opens the store URL.
		Assert.StartsWith("open URL: http://calculator.example/get\n", new App().Run());
	}
}
