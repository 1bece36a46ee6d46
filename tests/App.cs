using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the start (host/) in a fresh process with its own data folder, as a user would: lines in,
/// the screen's lines out.
/// </summary>
public sealed class App
{
	public readonly string data = Directory.CreateTempSubdirectory("calc").FullName;

	public string Run(params string[] lines)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "FinancialCalculator.Host.dll"))
		{ RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		start.Environment["XDG_DATA_HOME"] = data;
		using Process process = Process.Start(start);
		process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(string.Join("\n", lines) + "\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}

	public string Conf { get { return File.ReadAllText(Path.Combine(data, "FinancialCalculator", "conf.xml")); } }

	/// <summary>The lines that enter text into a field through the app keypad.</summary>
	public static string Enter(string field, string text)
	{
		return field + "\ntype " + text + "\nKeyboard/Done";
	}

	/// <summary>Every text shown at that path, in order.</summary>
	public static string[] Shown(string output, string path)
	{
		return output.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).ToArray();
	}

	public static string Last(string output, string path)
	{
		return Shown(output, path).LastOrDefault();
	}

	/// <summary>The taps that move a date picker opened today to a date whose day is 28 or less.</summary>
	public static string PickDate(DateTime date)
	{
		DateTime today = DateTime.Today;
		string day = today.Day > date.Day ? "DayDown" : "DayUp";
		string year = today.Year > date.Year ? "YearDown" : "YearUp";
		return string.Join("\n", Enumerable.Repeat("DatePicker/" + day, Math.Abs(today.Day - date.Day))
			.Concat(Enumerable.Repeat("DatePicker/MonthUp", (date.Month - today.Month + 12) % 12))
			.Concat(Enumerable.Repeat("DatePicker/" + year, Math.Abs(today.Year - date.Year)))
			.Concat(new[] { "DatePicker/Done" }));
	}
}
