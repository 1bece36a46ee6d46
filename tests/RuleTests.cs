using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on. The parser keeps static state, so these run one at a time.</summary>
[Collection("in-process")]
public class ParserRuleTests
{
	static string Keys(params string[] keys)
	{
		// Uses a fresh parser each call. RPN switches the mode, and . becomes the culture's own
		// decimal key, so one key list works in any culture.
		CalculatorParser parser = new CalculatorParser();
		foreach (string key in keys)
			if (key == "RPN") parser.setRPN(true);
			else parser.parse(key == "." ? parser.displayDecimal() : key);
		return parser.displayString();
	}

	/// <summary>Runs the check where the decimal separator is a comma and the group separator a dot.</summary>
	static void Spanish(Action check)
	{
		// The culture is restored in finally, so a failing check leaves no es-ES culture for later
		// tests.
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("es-ES");
		try { check(); }
		finally { CultureInfo.CurrentCulture = before; }
	}

	[Fact]
	public void InfixStack()
	{
		// Precedence gives 2 + 12 = 20. In the later cases, 200 × 10 % = 20, the two CE keys drop
		// the pending 5 +, and 1.50 with one Back shows 1.5.
		Assert.Equal("20", Keys("2", "+", "3", "*", "4", "="));
		Assert.Equal("12", Keys("2", "*", "(", "3", "+", "(", "4", "-", "1", ")", ")", "="));
		Assert.Equal("20", Keys("2", "0", "0", "*", "1", "0", "%", "="));
		Assert.Equal("3", Keys("5", "+", "CE", "CE", "3", "="));
		Assert.Equal("1.5", Keys("1", ".", "5", "0", "<-"));
		Assert.Equal("ERROR", Keys("1", "/", "0", "="));
		Spanish(() =>
		{
			// 1.5 + 1234 = 1235.5, negated and shown with es-ES separators.
			Assert.Equal("-1.235,5", Keys("1", ".", "5", "+", "1", "2", "3", "4", "=", "+/-"));
			Assert.Equal("2,5", Keys("1", ".", "5", "0", "<-", "+", "1", "="));
			Assert.Equal("1.235,5", Keys("RPN", "1", ".", "5", "=", "1", "2", "3", "4", "+"));
			Assert.Equal("2,5", Keys("RPN", "1", ".", "5", "0", "<-", "=", "1", "+"));
		});
	}

	[Fact]
	public void TvmSolvers()
	{
		// The solvers are checked against each other: a PMT of 129.5046 on -1000 over 10 periods
		// gives back 5 %, then 10 periods.
		CalculatorParser parser = new CalculatorParser { N = 10, PV = -1000, PMT = 129.5046 };
		Assert.Equal(5, parser.calculateIY(), 3);
		parser.IY = 5;
		Assert.Equal(10, parser.calculateN(), 3);
		parser.IY = 0;
		// At 0 % the payment is 1000 / 10 = 100.
		Assert.Equal(100, parser.calculatePMT(), 9);
		parser = new CalculatorParser { N = 1, PV = -100, IY = 5, CY = double.PositiveInfinity };
		// An infinite CY is continuous compounding: 100 × e ^ 0.05.
		Assert.Equal(100 * Math.Exp(0.05), parser.calculateFV(), 9);
		Assert.Equal(-100, new CalculatorParser { PMT = -1 }.calculateIY());
	}

	[Fact]
	public void NpvAndIrr()
	{
		CalculatorParser parser = new CalculatorParser();
		List<double> flows = new List<double> { -100, 60, 60 };
		// At 0 % the NPV is the plain sum, -100 + 60 + 60 = 20.
		Assert.Equal(20, parser.calculateNPV(0, flows), 9);
		Assert.Equal(0, parser.calculateNPV(parser.calculateIRR(flows), flows), 6);
		// A single negative flow has no rate that makes its NPV zero.
		Assert.Equal(double.NaN, parser.calculateIRR(new List<double> { -100 }));
	}

	[Fact]
	public void FileElements()
	{
		XElement section = new XElement("s");
		FileIO.setXmlVariable(section, "d", 3.14159265);
		Assert.Equal("3.14159265", section.Element("d").Value);
		FileIO.setXmlVariable(section, "d", 3.14159265);
		Assert.Equal("3.1415927", section.Element("d").Value);
		double value = 7;
		// A missing element leaves the value as it was, while text that does not parse sets it to
		// 0.
		FileIO.getXmlVariable(section, "missing", ref value);
		Assert.Equal(7, value);
		section.Add(new XElement("bad", "x"));
		FileIO.getXmlVariable(section, "bad", ref value);
		Assert.Equal(0, value);
		Spanish(() =>
		{
			// Under es-ES the value is still written with a dot and reads back the same.
			FileIO.setXmlVariable(section, "c", 1.5);
			FileIO.getXmlVariable(section, "c", ref value);
			Assert.Equal(1.5, value);
			FileIO.setXmlVariable(section, "c", 2.5);
			Assert.Equal("2.5", section.Element("c").Value);
		});
	}
}

/// <summary>One scene in this process, run on the Unity stand-in's player as host/ runs it.</summary>
public sealed class SceneFixture
{
	public readonly Scene scene;

	public SceneFixture()
	{
		// Points XDG_DATA_HOME at a fresh temporary folder before the scene is built, as App does
		// for each process.
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("calc").FullName);
		scene = Scene.Build();
		// Run makes the GUI the scene root and sends Awake, OnEnable and then every pending Start.
		Player.Run(scene.gui);
	}
}

[Collection("in-process")]
public class SceneTests : IClassFixture<SceneFixture>
{
	readonly Scene scene;

	public SceneTests(SceneFixture fixture) { scene = fixture.scene; }

	[Fact]
	public void GuiScaleFollowsTheScreen()
	{
		// The scale is width over height divided by 0.6. After the screen turns, one Frame sends
		// Update and rescales.
		Assert.Equal(640f / 960 / 0.6f, scene.gui.transform.localScale.x, 4);
		Screen.width = 960;
		Screen.height = 640;
		Player.Frame();
		Assert.Equal(960f / 640 / 0.6f, scene.gui.transform.localScale.x, 4);
	}

	[Fact]
	public void SoundSwitchMutesTheKeyClick()
	{
		// Settings is brought in first because GameObject.Find sees only active objects in the
		// scene.
		scene.panelManager.BringIn(scene.panelManager.panels.First(p => p.gameObject.name == "Settings"), UIPanelManager.MENU_DIRECTION.Auto);
		GameObject.Find("Sound").GetComponent<UISlider>().Tap();
		// Invoked methods run only as Frame advances the clock, so frames run until none is
		// pending.
		do Player.Frame(); while (Player.InvokePending);
		Assert.Equal(0f, scene.gui.audio.volume);
	}
}

public class BondRuleTests
{
	[Fact]
	public void DayCountsAndCouponDates()
	{
		string output = new App().Run("open Bonds", App.Enter("Bonds/Coupon", "6"), App.Enter("Bonds/Par", "100"), App.Enter("Bonds/Redemption", "100"),
			App.Enter("Bonds/Yield", "6"), "Bonds/Settlement", App.PickDate(new DateTime(2031, 4, 15)), "Bonds/Maturity", App.PickDate(new DateTime(2033, 8, 15)),
			"Bonds/Solve Price", "Bonds/Day Count", "Picker/Next", "Picker/Done", "Bonds/Solve Price");
		Assert.Equal(new[] { "15 Apr 2031", "15 Aug 2033" }, new[] { "Settlement", "Maturity" }.Select(b => App.Last(output, "Bonds/" + b)));
		// With coupon dates on 15 Feb and 15 Aug, 59 of 181 days accrue 3 × 59 / 181 = 0.98. The
		// next day count gives 60 / 180 × 3 = 1.
		Assert.Equal(new[] { "0.98", "1" }, App.Shown(output, "Bonds/Accrued").Skip(1));
		Assert.Equal(new[] { "", "99.9903", "99.9902" }, App.Shown(output, "Bonds/Price"));
		// A 30 / 360 coupon period across a year end: 15 Dec 2026 to 10 Mar 2027 is 2 x 30 + 23 days.
		output = new App().Run("open Bonds", App.Enter("Bonds/Coupon", "5"), App.Enter("Bonds/Par", "100"), App.Enter("Bonds/Redemption", "100"),
			App.Enter("Bonds/Yield", "6"), "Bonds/Settlement", App.PickDate(new DateTime(2027, 3, 10)), "Bonds/Maturity", App.PickDate(new DateTime(2031, 12, 15)),
			"Bonds/Day Count", "Picker/Next", "Picker/Done", "Bonds/Solve Price");
		// A half-year coupon of 2.5 × 83 / 180 gives 1.15.
		Assert.Equal("1.15", App.Last(output, "Bonds/Accrued"));
	}
}
