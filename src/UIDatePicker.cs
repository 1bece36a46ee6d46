using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Picks a date on day, month and year wheels; Done sets date and hands on the day, month and year.
/// </summary>
public class UIDatePicker : UIPicker {
	
	public DateTime date;
	
	private static UIDatePicker dateInstance;
	
	DateTime shown;
	
	public static new UIDatePicker getInstance(){
		return dateInstance;
	}
	
	protected override void Awake(){
		dateInstance = this;
	}
	
	public void ShowDate(DateTime date){
		shown = date;
		Show();
	}
	
	/// <summary>
	/// The day stays within the month's length: it wraps on its own wheel and is cut to a shorter
	/// month.
	/// </summary>
	void SetDate(int day, int month, int year){
		month = (month+11)%12+1;
		shown = new DateTime(year, month, Math.Min(day, DateTime.DaysInMonth(year, month)));
		Show();
	}
	
	public void DayDown(){
		int days = DateTime.DaysInMonth(shown.Year, shown.Month);
		SetDate((shown.Day+days-2)%days+1, shown.Month, shown.Year);
	}
	
	public void DayUp(){
		SetDate(shown.Day%DateTime.DaysInMonth(shown.Year, shown.Month)+1, shown.Month, shown.Year);
	}
	
	public void MonthDown(){
		SetDate(shown.Day, shown.Month-1, shown.Year);
	}
	
	public void MonthUp(){
		SetDate(shown.Day, shown.Month+1, shown.Year);
	}
	
	public void YearDown(){
		SetDate(shown.Day, shown.Month, shown.Year-1);
	}
	
	public void YearUp(){
		SetDate(shown.Day, shown.Month, shown.Year+1);
	}
	
	protected override List<string> Shown(){
		return new List<string> { shown.Day.ToString(), shown.ToString("MMM"), shown.Year.ToString() };
	}
	
	public override void Done(){
		date = shown;
		base.Done();
	}
}
