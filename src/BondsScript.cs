/*
 * Prices a coupon bond from a yield, or solves for the yield from a price, using settlement and
 * maturity dates from a date picker and payment frequency and day count from a list picker.
 * getIssueDate steps back from maturity to the last coupon date on or before settlement. Accrued
 * interest and the fraction of a period up to the next coupon follow the chosen day count.
 * calculateBondPrice discounts the remaining coupons and redemption and subtracts accrued
 * interest, and calcYield searches for a yield by calling it repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BondsScript : MonoBehaviour
{
	public  AlertScript alert;
	System.Globalization.GregorianCalendar gregorian;
	private static string df = "d MMM yyyy"; //date format
	private static string nf = "{0:####0.##}"; //number format
	/// <summary>
	/// Four decimals, used for the price.
	/// </summary>
	private static string nf2 = "{0:####0.####}";
	
	public  MyTextField coupon;
	public  MyTextField par;
	public  MyTextField yield;
	public  MyTextField price;
	public  MyTextField redemption;
	public  UIButton payment;
	public  UIButton daycount;
	public  UIButton maturity;
	public  UIButton settlement;
	public  SpriteText accruedInterest;
	public UIPanelManager panelManager;
	public UIPanelBase tvmpanel;
	
	List<string> paymentArray = new List<string>();
	List<string> daycountArray = new List<string>();
	/// <summary>
	/// Both dates start at today, so the price and yield methods alert until a later maturity is
	/// picked.
	/// </summary>
	System.DateTime maturityDate = System.DateTime.Today;
	System.DateTime settleDate   = System.DateTime.Today;

	float direction;
	UISlider slider = null;
	bool moving = false;
	
	public void ShowPayment(){
		UIPicker.getInstance().SetClosedDelegate(PaymentClosed);
		UIPicker.getInstance().ShowMe(paymentArray,payment.Text);
	}
	public void ShowDaycount(){
		UIPicker.getInstance().SetClosedDelegate(DaycountClosed);
		UIPicker.getInstance().ShowMe(daycountArray,daycount.Text);
	}
	public void ShowSettlement(){
		UIDatePicker.getInstance().SetClosedDelegate(SettlementClosed);
		UIDatePicker.getInstance().ShowDate(settleDate);
	}
	public void ShowMaturity(){
		UIDatePicker.getInstance().SetClosedDelegate(MaturityClosed);
		UIDatePicker.getInstance().ShowDate(maturityDate);
	}
	public  void PaymentClosed(List<string> value){
		payment.Text = value[0];
	}
	public void DaycountClosed(List<string> value){
		daycount.Text = value[0];
	}
	/// <summary>
	/// The date is read from the picker instance, not from the list argument.
	/// </summary>
	public void SettlementClosed(List<string> value){
		settleDate = UIDatePicker.getInstance().date;
		setSettleDText(settleDate);
	}
	public void MaturityClosed(List<string> value){
		maturityDate = UIDatePicker.getInstance().date;
		setMaturityDText(maturityDate);
	}
	
	public void calcPV(){
		calcFV();
	}
	/// <summary>
	/// Writes zero into the coupon and par fields.
	/// </summary>
	public void calcFV(){
		double cou = 0.0;
		double pa = 0.0;
		coupon.Text = string.Format(nf,cou);
		par.Text = string.Format(nf,pa);
	}
	//months between payments
	int getMonthsInPeriodTiming(){
		if(payment.Text=="Annual") return 12;
		if(payment.Text=="Semi-Annual") return 6;
		if(payment.Text=="Quarterly") return 3;
		// Any other text, such as "Monthly", gives 1.
		return 1;
	}
	double getCompounding(){
		if(payment.Text=="Annual") return 1.0;
		else if(payment.Text=="Semi-Annual") return 2.0;
		else if(payment.Text=="Quarterly") return 4.0;
		else return 12.0;
	}
	
	/// <summary>
	/// Coupon paid per period; par 100 at 6% paid semi-annually gives 100*6/100/2 = 3.
	/// </summary>
	double getCoupon(){
		return par.doubleValue * coupon.doubleValue/100.0/getCompounding();
	}
	/// <summary>
	/// Whole years between the dates; 13 Jun 2020 to 15 Jan 2023 gives 3 - 1 = 2.
	/// </summary>
	int getYears(DateTime startDate,DateTime endDate){
		int iDiff= endDate.Year-startDate.Year;
        if (endDate.Year != startDate.Year)
        {
            if (endDate.Month < startDate.Month)  // a month before e.g. 13th June to 15th January
                iDiff--;
			else if(endDate.Month==startDate.Month && endDate.Day<startDate.Day) // the same month e.g. 15 May to 13 May
				iDiff--;
        }
        return iDiff;
	}
	/// <summary>
	/// Whole months: the year difference times 12 plus the month difference, less one when the end
	/// day falls before the start day. Example: 15 Jan to 14 Mar is 1 month, since the 14th falls before the 15th.
	/// </summary>
	int getMonths(DateTime startDate,DateTime endDate){
		int years = endDate.Year-startDate.Year;
		int num = years*12+(endDate.Month - startDate.Month);
		if(endDate.Day<startDate.Day) //if the day is the same then it is fine
			num--;
		return num;
	}
	DateTime addYears(DateTime today,int years){
		return gregorian.AddYears(today,years);
	}
	DateTime addMonths(DateTime today,int months){
		return gregorian.AddMonths(today,months);
	}
	/// <summary>
	/// Maturity minus whole years is on or after settlement, and stepping back one period at a time
	/// stops at the first date on or before settlement; settle 10 Mar 2024 and maturity 15 Jun 2026
	/// semi-annual go 15 Jun 2024, then 15 Dec 2023.
	/// </summary>
	DateTime getIssueDate(int monthsInPeriod,DateTime settle,DateTime mat){
		int years = getYears(settle,mat);
		DateTime issueDate = addYears(mat,-years);
		while(settle.CompareTo(issueDate)<0){
			issueDate = addMonths(issueDate,-monthsInPeriod);
		}
		return issueDate;
	}
	/// <summary>
	/// Whole days from TimeSpan.Days, negative if the dates are reversed.
	/// </summary>
	int getDays(DateTime settleD,DateTime maturityD){
		return (maturityD-settleD).Days;
	}
	/// <summary>
	/// Actual / Actual divides actual days since the last coupon by the days in that period; 30 /
	/// 360 counts whole months as 30 days plus the leftover actual days, over months per period
	/// times 30. For 15 Dec 2023 to 10 Mar 2024 semi-annual: 2 months give 60, plus 24 days from 15
	/// Feb, so 84/180 of a coupon of 3 is 1.4.
	/// </summary>
	double getAccruedInterest(int monthsInPeriod,double cpn,DateTime issue,DateTime settle){
		double factor = getDays(issue,settle);
		int monthsSinceIssue;
		
		string dayCountConvention = daycount.Text;
		double denominator = 0;

		if(dayCountConvention == "Actual / Actual"){
			denominator = getDays(issue,addMonths(issue,monthsInPeriod));
		} else if(dayCountConvention == "30 / 360"){
			monthsSinceIssue = getMonths(issue,settle);
			factor = monthsSinceIssue*30;
			factor += getDays(addMonths(issue,monthsSinceIssue),settle);
			denominator = monthsInPeriod*30;
		}
		return cpn * factor/denominator;
	}
	double calculateBondPrice(double yld,DateTime settle,DateTime matdate){
		double cpn = getCoupon();
		int monthsInPeriod = getMonthsInPeriodTiming();
		DateTime issue = getIssueDate(monthsInPeriod,settle,matdate);
		double accrued = getAccruedInterest(monthsInPeriod,cpn,issue,settle);
		
		// Periods per year times 100, since the yield is in percent; semi-annual gives 200, so a
		// 6% yield becomes 0.03 per period.
		double periods = 1200.0 / monthsInPeriod;
		
		double yieldnp = yld/periods;

		// The first coupon date after settlement.
		DateTime nextDate = addMonths(issue,monthsInPeriod);
		

		double timeFactor=0;
		string dayCountConvention = daycount.Text;
		double denominator = 0;
		int monthsSinceIssue;
		if(dayCountConvention == "Actual / Actual"){
			timeFactor = getDays(settle,nextDate);
			denominator = getDays(issue,nextDate);
		} else if(dayCountConvention == "30 / 360"){
			monthsSinceIssue = getMonths(settle,nextDate);
			timeFactor = monthsSinceIssue*30;
			timeFactor += getDays(addMonths(settle,monthsSinceIssue),nextDate);
			denominator = monthsInPeriod*30;
		}
		
		// The part of the current period left before the next coupon, so the first coupon is
		// discounted by this fraction and each later one by one more period.
		double periodFraction = timeFactor / denominator;
		
		int periodNumber = 0;
		double presentValue =0;
		DateTime tempDate = nextDate;

		// Adds every coupon dated up to and including maturity.
		while(tempDate.CompareTo(matdate)<=0){
			presentValue += cpn / System.Math.Pow(1+yieldnp,periodNumber+periodFraction);
			tempDate = addMonths(tempDate,monthsInPeriod);
			periodNumber++;
		}

		// After the loop the counter is one past the last coupon, so stepping back discounts the
		// redemption by the same exponent as the coupon paid at maturity.
		periodNumber--;
		presentValue += redemption.doubleValue/System.Math.Pow(1+yieldnp,periodNumber+periodFraction);
		
		// Subtracting accrued interest gives the clean price.
		return presentValue-accrued;
	}
	public void calcPrice(){
		if(yield.doubleValue==0){
			alert.ShowMe("Yield","Please enter a yield to calculate the price.");
			return;
		}
		// Requires CompareTo to return 1, meaning maturity is strictly after settlement.
		if(maturityDate.CompareTo(settleDate)!=1){
			alert.ShowMe("Maturity","Maturity date must be after settle date.");
			return;
		}

		double cpn = getCoupon();
		int monthsInPeriod = getMonthsInPeriodTiming();
		DateTime issue = getIssueDate(monthsInPeriod,settleDate,maturityDate);
		double accrued = getAccruedInterest(monthsInPeriod,cpn,issue,settleDate);
		double prices = calculateBondPrice(yield.doubleValue,settleDate,maturityDate);
		
		if(accrued==0) accruedInterest.Text = "0"; else
		accruedInterest.Text = string.Format(nf,accrued);
		
			price.Text = string.Format(nf2,prices);
	}
	/// <summary>
	/// Starts the guess at the coupon rate with a step of half of it, or 1 when the coupon is zero;
	/// 6% starts at 6 and first tries 9.
	/// </summary>
	public void calcYield(){
		if(price.doubleValue==0){
			alert.ShowMe("Bond Price","Please enter a price to calculate the yield.");
			return;
		}
		if(maturityDate.CompareTo(settleDate)!=1){
			alert.ShowMe("Maturity","Maturity date must be after settle date.");
			return;
		}

		double cpn = coupon.doubleValue;
		double targetPrice = price.doubleValue;

        double yieldGuess = cpn;
        int maxIterations = 20000;
        double guessPrice = 0;
        double lastPrice = 0;
        double priceGap = 0.0;
        double lastGap = 0.0;
        double steadySteps = 0.0;
		int attempts = 0;
		
		bool encontre = false;
		
		do {
			steadySteps = 0.0;
			yieldGuess = cpn;
			
			double step = yieldGuess*0.5;
			if(step==0) step = 1;
			
            int loopCtr = 0;
            do
			{
                yieldGuess += step;

                // At a guess of exactly zero no price is computed, and the previous price and gap
                // are kept.
                if (yieldGuess != 0)
				{
					guessPrice =	calculateBondPrice(yieldGuess,settleDate,maturityDate);
                    priceGap = System.Math.Abs(guessPrice - targetPrice);
				}
                if (loopCtr > 0)
				{
                    steadySteps++;
                    // The count of steady steps restarts unless the price moved less than 1e-7 and
                    // sits within 1e-7 of the target.
                    if (System.Math.Abs(guessPrice - lastPrice) > .0000001 || priceGap > .0000001 ) { steadySteps = 0; }
                    // When the gap widens, the search turns back with half the step, closing in on
                    // the target like a bisection.
                    if (priceGap > lastGap) { step *= -.5; }
				}
                lastPrice = guessPrice;
                lastGap = priceGap;
            } while ( loopCtr++ < maxIterations && steadySteps < 3);
			// encontre is set only when the search stopped before the iteration limit; otherwise
			// the outer loop runs it again from the same start, at most three runs in all.
			if(loopCtr<maxIterations){
				encontre = true;
			}
			
		} while (attempts++ < 2 && !encontre);
		if(encontre){
			double cpn2 = getCoupon();
			int monthsInPeriod2 = getMonthsInPeriodTiming();
			DateTime issue2 = getIssueDate(monthsInPeriod2,settleDate,maturityDate);
			double accrued = getAccruedInterest(monthsInPeriod2,cpn2,issue2,settleDate);
			if(accrued==0) accruedInterest.Text = "0"; else
				accruedInterest.Text = string.Format(nf,accrued);
			yield.Text = string.Format(nf,yieldGuess);
		}
		else {
			yield.Text = "Error";
		}

	}

	
	void setMaturityDText(DateTime date){
		maturity.Text = date.ToString(df);
	}
	void setSettleDText(DateTime date){
		settlement.Text = date.ToString(df);
	}

	// Use this for initialization
	public void Awake () {
		paymentArray.Add("Annual");
		paymentArray.Add("Semi-Annual");
		paymentArray.Add("Quarterly");
		paymentArray.Add("Monthly");
		gregorian = new System.Globalization.GregorianCalendar();
		
		daycountArray.Add("Actual / Actual");
		daycountArray.Add("30 / 360");
		
		setMaturityDText(maturityDate);
		setSettleDText(settleDate);
	}
	
}
