/*
 * Turns single key presses into calculator state. parse sends each key to an infix handler
 * (parseRegular) or an RPN handler (parseRPN), which edit the shown number, apply pending
 * operations and fill or solve the TVM registers. Both handlers share numberInScreen, the two
 * display buffers, lastkey and a stack of Command frames, each frame holding a left operand and a
 * pending operator. The formatted buffer is what displayString returns, while the plain buffer
 * keeps the same number with "." and no grouping so digits can be appended and reparsed. The TVM
 * solvers read the public registers and turn IY into a periodic rate w through
 * calculateEffectiveIR, while calculateIY and calculateIRR find rates by a stepping search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;


public class CalculatorParser
{
	static private string DIGITS="0123456789";
	static private string CLEAR="CE";
	
	/// <summary>
	/// Key text that the handlers match to put Math.PI on the screen.
	/// </summary>
	public static string PIString =  "∏";
	
	/// <summary>
	/// Pending-operation frames. Regular mode needs at least one base frame, which the constructor
	/// and setRPN(false) push, because parseRegular peeks it on every key; RPN mode may leave the
	/// stack empty.
	/// </summary>
	private Stack<Command> commands = new Stack<Command>();
	/// <summary>
	/// These flags are static, so every instance shares them; each constructor and each mode switch
	/// resets them. computePressed makes the next TVM key solve for its register instead of storing
	/// the screen value.
	/// </summary>
	private static bool computePressed=false;
	private static bool stoPressed=false;
	private static bool rclPressed=false;
	
	/// <summary>
	/// Built from the current culture's name, but only its decimal separator is read; formatNumber
	/// and the TryParse calls without a provider use the thread's current culture.
	/// </summary>
	CultureInfo culture;
	/// <summary>
	/// Full-precision value behind the display, which is rounded to decimalPlaces.
	/// </summary>
	private double numberInScreen;
	private StringBuilder _display;
	private StringBuilder _plaindisplay;
	/// <summary>
	/// -1 is never a valid count, so the constructor's setDecimalFormat(4) call always builds
	/// nfFormatting.
	/// </summary>
	private int decimalPlaces=-1;
	private string decimalSeparator;
	private string nfFormatting;
	/// <summary>
	/// Previous key. An operator here makes the next digit start a new number, and in regular mode
	/// it lets a second operator replace the pending one.
	/// </summary>
	private string lastkey;
	
	
	/// <summary>
	/// TVM registers, read by the calculate methods and written by the TVM keys; PB enters the
	/// formulas only as the factor (1 + w*PB) on PMT.
	/// </summary>
	public double PB;
	public double N;
	public double IY;
	public double PV;
	public double PMT;
	public double FV;
	public double PY;
	public double CY;
	
	private string path;
	private bool rpn;
	
	/// <summary>
	/// Order matters: nfFormatting must exist before any formatNumber call, and the base frame must
	/// be on the stack before parseRegular peeks it. CY and PY start at 1, so by default w =
	/// IY/100.
	/// </summary>
	public CalculatorParser()
	{
		
		_display = new StringBuilder("0", 20);
		_plaindisplay = new StringBuilder("0", 20);
		culture  = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
		Debug.Log("culture:"+culture.Name+" currentculture:"+CultureInfo.CurrentCulture.Name);
		setDecimalFormat(4);
		
		decimalSeparator = culture.NumberFormat.NumberDecimalSeparator;
		
		addCommand();
		lastkey = String.Empty;
		
		N=0.0;
		PMT=0.0;
		IY=0.0;
		PV=0.0;
		FV=0.0;
		CY=1.0;
		PY=1.0;
		PB=0;
		rpn=false;
		computePressed=false;
		stoPressed=false;
		rclPressed=false;
	}
	
	public double getNumberInScreen()
	{
		return numberInScreen;
	}
	
	/// <summary>
	/// Zero is handled before the integer check, and other non-integers and negatives give NaN.
	/// Example: 5 multiplies 2*3*4*5 = 120. Large inputs overflow to Infinity, and the handlers
	/// show both NaN and Infinity as ERROR.
	/// </summary>
	public double factorial(double op)
	{
		if (op==0.0) return 1.0;
		if ((Math.Floor(op)!=op) || op<0) return Double.NaN;
		double res=1.0;
		for(int i=2;i<=op;i++)
			res*=i;
		return res;
	}

	/// <summary>
	/// n!/(n-r)!. For n=5 and r=2 this is 120/6 = 20. An r greater than n makes factorial(n-r) NaN,
	/// so the result is NaN.
	/// </summary>
	public double permutation(double n,double r)
	{
		return factorial(n)/factorial(n-r);
	}

	/// <summary>
	/// For n=5 and r=2 this is 120/(2*6) = 10.
	/// </summary>
	public double combination(double n,double r)
	{
		return factorial(n)/(factorial(r)*factorial(n-r));
	}
	
	/// <summary>
	/// Rates are percentages. The result is py*((1 + rate/100/cy)^(cy/py) - 1), and callers divide
	/// by py again to get w. Example: rate 12, py 12 and cy 12 give 12*(1.01 - 1) = 0.12, so w =
	/// 0.01. An infinite cy switches to the continuous form e^(rate/100) - 1.
	/// </summary>
	public double calculateEffectiveIR(double rate,double py,double cy)
	{
		if (Double.IsInfinity(cy)) return Math.Exp(rate/100.0)-1;
		double aux=cy/py;
		return py*(Math.Pow((1.0+rate/100.0/cy),aux)-1);
	}
	
	/// <summary>
	/// With a zero rate the flows are linear, so N = -(FV+PV)/PMT, or 0 when PMT is also 0 rather
	/// than dividing by zero. Otherwise it solves the calculateFV equation for the exponent:
	/// ln((PMT(1+w*PB) - FV*w)/(PMT(1+w*PB) + PV*w))/ln(1+w). A non-positive log argument gives
	/// NaN.
	/// </summary>
	public double calculateN()
	{
		if (IY==0) 
		{
			if (PMT!=0)
				return (-(FV+PV))/PMT;
			else
				return 0;
		}
		double w = (calculateEffectiveIR(IY,PY,CY)/PY);
    double aux1 = -FV*w+PMT+w * PMT * PB;
    double aux2 = PMT+w*PV+w*PMT*PB;
    return (Math.Log(aux1/aux2))/(Math.Log(1+w));
	}
	
	/// <summary>
	/// Turns a percentage compounded cy times into an effective percentage. Example: rate 12 and cy
	/// 12 give (1.01^12 - 1)*100 ≈ 12.6825.
	/// </summary>
	public double calculateICONV(double cy,double rate)
	{
		return ((Math.Pow((1+rate/100/cy),cy))-1)*100;
	}
	
	/// <summary>
	/// A zero rate spreads -(FV+PV) evenly over N, or gives 0 when N is 0. Otherwise PMT = -w(FV +
	/// (1+w)^N PV)/(((1+w)^N - 1)(1+w*PB)). Example: w = 0.01, N = 12, PV = 1000, FV = 0 and PB = 0
	/// give -11.268/0.1268 ≈ -88.85, opposite in sign to PV.
	/// </summary>
	public double calculatePMT()
	{
		if (IY==0.0) 
		{
			if (N!=0)
				return (-(FV+PV))/N;
			else
				return 0;
		}
		double w = (calculateEffectiveIR(IY,PY,CY)/PY);
		double UP=Math.Pow(1+w,N);
		return (-(w*(FV+(UP*PV))))/((-1+UP)*(1+w*PB));
	}
	
	/// <summary>
	/// Same formula as calculateFV, but at a trial rate given as a fraction (0.07 is 7%), which is
	/// scaled by 100 before conversion. calculateIY compares the result with the FV register.
	/// </summary>
	public double calculateFVParam(double guess)
	{
    if (guess == 0) 
    {
        return -N * PMT - PV;
    }
    double w = calculateEffectiveIR(guess * 100,PY,CY)/PY;
    double power = Math.Pow(1+w,N);
    return -power * PV - (-1+power) * PMT * (1+w * PB)/w;
	}
	
	/// <summary>
	/// Searches for the rate whose computed FV matches FV. It steps rateGuess by diff and reverses
	/// and halves diff whenever the error grew since the previous step, so the guess zigzags onto
	/// the root. A pass succeeds once three steps in a row change the result and leave an error of
	/// at most 1e-7 each. The rate is returned as a percentage, or NaN if no pass converges.
	/// </summary>
	public double calculateIY()
	{
		double lowGuess=0.07;
    const double HIGHBOUND=20000;
    double rateGuess;
    double result=0.0;
    double lastResult=0.0;
    double foundError=0.0;
    double closestError=0.0;

    // A zero FV is actually a valid input.
    if (FV == 0.0  && PV == 0.0)
		{
			// With PV and FV both zero only the sign of PMT counts: a negative PMT gives -100, and
			// anything else gives 100.
			if (PMT < 0) lowGuess=-1.0;
			else lowGuess=1.0;
			return lowGuess*100.0;
		}
    
    // direction counts passes. The loop test allows up to three passes: the first starts at
    // +lowGuess, and later ones start at -lowGuess, which stays unchanged while no pass converges.
    double direction = 0;
    bool converged=false; 

    // Try different directions - increasing or decreasing from 0%
    const int NUMDIRECTIONS=2;
    do
    {
        double triesN = 0;

        rateGuess = direction!=0?-lowGuess:lowGuess;

        int q = 0;

        // The step starts at half the start guess, so from 0.07 the first rate tried is 0.105. A
        // zero start would give no step, so 1 is used instead.
        double diff = rateGuess*.5;
        if (diff==0) diff = 1;

        // iterate up to HIGHBOUND
        do
				{
            rateGuess+=diff;
            // A zero trial rate is skipped, and the previous result and error carry over.
            if (rateGuess!=0) 
            {
                result = calculateFVParam(rateGuess);
                // Forcing triesN to the bound ends the inner loop, and this pass counts as failed.
                if (Double.IsNaN(result))
                    triesN = HIGHBOUND;
                foundError = Math.Abs(result-FV);
            }

            // The first step has nothing to compare with, so it only seeds lastResult and
            // closestError.
            if (triesN > 0) 
            {
                q++;
                double change = Math.Abs(result - lastResult);
                // q counts consecutive steps in which both the change and the error are at most
                // 1e-7; any larger value restarts the count.
                if (change > 0.0000001 || foundError > 0.0000001)
                    q = 0;

                // closestError holds the previous step's error, not a minimum, so any step that
                // makes the error worse reverses and halves the step.
                if (foundError > closestError) { diff *= -.5; }
            }
            lastResult=result;
            closestError = foundError;

            // stop after 3 consecutive iterations without change
        			} while (triesN++ < HIGHBOUND && q < 3);

        // converges if triesN is < HIGHBOUND
        if (triesN<HIGHBOUND) {
            // The post-increment in the loop test carries triesN past HIGHBOUND on exhaustion or
            // NaN, so only a pass that found three stable steps in time reaches here.
            lowGuess = rateGuess;
            converged = true;
        }
    } while (direction++ < NUMDIRECTIONS && !converged);

    // Failed to Converge Result
    if (!converged) 
    {
        return Double.NaN;
    }
    
		// Scaled back to a percentage, the unit IY is stored in.
		result=lowGuess*100.0;
		return result;
	}
	
	/// <summary>
	/// With a zero rate FV balances PV and N payments linearly. Otherwise FV = -(1+w)^N PV -
	/// ((1+w)^N - 1) PMT (1+w*PB)/w. Example: w = 0.01, N = 12, PV = -1000 and PMT = 0 give ≈
	/// 1126.83.
	/// </summary>
	public double calculateFV()
	{
		if (IY==0.0) return -N*PMT-PV;
		double w = (calculateEffectiveIR(IY,PY,CY)/PY);
		/* Solve for FV */
		double power = Math.Pow(1+w,N);
		return -power * PV - (-1+power) * PMT * (1+w * PB)/w;
	}
	
	/// <summary>
	/// Rearranges the FV equation as PV = -(1+w)^-N (FV + ((1+w)^N - 1) PMT (1+w*PB)/w). With a
	/// zero rate PV = -FV - N*PMT.
	/// </summary>
	public double calculatePV()
	{
		if (IY==0) return -FV - (N * PMT);
		double w= (calculateEffectiveIR(IY,PY,CY)/PY);
    // Solve for PV
    double power1 = Math.Pow(1+w,-N);
    double power2 = Math.Pow(1+w,N);
    return -power1 * (FV + (-1+power2) * PMT * (1+w * PB)/w);
	}
	
	
	/// <summary>
	/// Discounts one amount by n periods at a percentage rate. Example: rate 10, fv 110 and n 1
	/// give 110/1.1 = 100. A zero rate returns fv as it is.
	/// </summary>
	public double calculatePVwithRate(double rate,double fv,double n)
	{
		if (rate==0) 
			return fv;
    double irr = rate / 100.0;
    double power1 = Math.Pow(1+irr,-n);
    return power1*(fv);
	}
	
	/// <summary>
	/// The list index is the period, so cf[0] is not discounted. An empty list gives 0.
	/// </summary>
	public double calculateNPV(double rate,List<double> cf)
	{
		double pv=0;
		for(int i=0;i<cf.Count;i++)
			pv+=calculatePVwithRate(rate,cf[i],i);
		
		return pv;
	}
	
	/// <summary>
	/// Uses the same zigzag search as calculateIY, but the target is an NPV of 0, the tolerance is
	/// 1e-8 and each pass has at most 400 steps. The rate stays a percentage: it starts at 7, tries
	/// 10.5 first and is returned without scaling. Fewer than two flows give NaN.
	/// </summary>
	public double calculateIRR(List<double> cf)
	{
		if (cf.Count<2) return Double.NaN;
    
		const double HIGHBOUND= 400;
    double lowGuess=7;
    double rateGuess;
    double foundError=0.0;
		double result=0.0;
		double lastResult=0.0;
		double closestError=0.0;
    bool converged=false;
    double direction= 0;
    
    // Try different directions - increasing or decreasing from 0%
    do 
    {
        double triesN = 0;
        rateGuess = direction != 0?-lowGuess:lowGuess;

        int q = 0;
        double diff = rateGuess * 0.5;
        if (diff==0) diff = 1;

        // iterate up to HIGHBOUND
        do
				{
            rateGuess+=diff;
            if (rateGuess!=0) 
            {
                result=calculateNPV(rateGuess,cf);
                foundError = Math.Abs(result);
            }
            if (triesN > 0) 
            {
                q++;
                double change = Math.Abs(result-lastResult);
                if (change > 0.00000001 || foundError > 0.00000001)
                    q = 0;

                if (foundError > closestError) { diff *= -.5; }
            }
            lastResult=result;
            closestError=foundError;
            // stop after 3 consecutive iterations without change
        								} while (triesN++ < HIGHBOUND && q < 3);

        // converges if triesN is < HIGHBOUND
        if (triesN<HIGHBOUND) {
            lowGuess = rateGuess;
            converged = true;
        }
    } while (direction++ < 2 && !converged);
    if (!converged)
        return Double.NaN;

    return lowGuess;
	}
	
	
	
	// Commands:
	private Command addCommand()
	{
		// Pushes a blank frame (val 0, op null) and returns it for the caller to fill.
		Command nc=new Command();
		commands.Push(nc);
		return nc;
	}
	
	private Command peekCommand()
	{
		// Stack.Peek and Stack.Pop throw InvalidOperationException on an empty stack.
		return commands.Peek();
	}
	private Command popCommand()
	{
		return commands.Pop();
	}
	
	public string formatNumber(double val)
	{
		// Formats with the current culture and rounds to decimalPlaces. Example: with 4 places,
		// 1234.5 shows as 1,234.5 in en-US and as 1.234,5 in de-DE.
		return String.Format(nfFormatting, val);
	}

	public void setDecimalFormat(int decimalPositions)
	{
		// Skips the rebuild when the count is unchanged.
		if (decimalPlaces == decimalPositions) return;
		decimalPlaces = decimalPositions;
		
		// This builds a pattern like "{0:#,##0.####}"; its "," prints the culture's group separator. The
		// decimals are optional digits, so trailing zeros are not shown.
		nfFormatting="{0:#,##0.";
		for(int i=0;i<decimalPositions;i++)
			nfFormatting+="#";
		nfFormatting+="}";
	}
	
	public int getDecimalFormat()
	{
		return decimalPlaces;
	}
	
	/// <summary>
	/// If parsing fails, aux keeps NaN. _display receives the formatted text, _plaindisplay the same
	/// number with "." and no group separators.
	/// </summary>
	public void setDisplay(string plain)
	{
		// double.TryParse writes 0 to its out argument when parsing fails. It reads plain with the
		// current culture, the same culture the handlers use to produce their ToString("F17")
		// text.
		double aux=double.NaN;
		double.TryParse(plain,out aux);
		string aux_str=formatNumber(aux);
		_display.Length=0;
		_display.Append(aux_str);
		_plaindisplay.Length=0;
		// Invariant formatting groups with ",", so removing it leaves a dotted plain number.
		// Example: 1234.5 becomes 1,234.5 and then 1234.5.
		_plaindisplay.Append(String.Format(CultureInfo.InvariantCulture,nfFormatting,aux).Replace(",",string.Empty));
	}
	
	public void setRPN(bool val)
	{
		// The early return keeps the stack when the mode is unchanged. A switch drops pending
		// operations; regular mode then gets a fresh base frame, and RPN starts with an empty
		// stack.
		if(val==rpn) return;
		commands.Clear();
		if(!val) addCommand();
		
		if(_display.Length==0)
		{
			numberInScreen=0.0;
			setDisplay("0");	
		}
		
		// Clears key history, so no key from the old mode affects the first key in the new one.
		lastkey=String.Empty;
		computePressed = false;
		stoPressed=false;
		rclPressed=false;
		rpn = val;
	}
	
	public bool getRPN()
	{
		return rpn;
	}
	
	public void setNumber(double val)
	{
		numberInScreen=val;
		// F17 gives setDisplay enough digits to round, while numberInScreen keeps the exact value.
		setDisplay(val.ToString("F17"));
	}
	
	/////////////////////////////////////
	
	private double solveCommand(Command command, double n)
	{
	
		// command.val is the left operand and n the right one. Example: val 8, op "/" and n 2 give
		// 4. A null or unknown op returns n, so a base frame without an operator passes the screen
		// value through.
		if(command.op=="+")		return command.val+n;
		else if(command.op=="-")		return command.val-n;
		else if(command.op=="*")  	return command.val*n;
		else if(command.op=="/")  	return command.val/n;
		else if(command.op=="nPr")	return permutation(command.val,n);
		else if(command.op=="nCr")	return combination(command.val,n);
		else if(command.op=="Y^X")	return Math.Pow(command.val,n);
			
		return n;
	}
	
	private bool isDigit(string key)
	{
		// string.Contains returns true for an empty key, so an empty lastkey counts as a digit,
		// not as an operator.
		return DIGITS.Contains(key) || key==decimalSeparator;
	}
	private bool isOperator(string key)
	{
		// Any key other than a digit, +/-, CPT or CE is an operator, including <-, =, brackets and
		// the TVM keys.
		return (!isDigit(key) && key!="+/-" && key!="CPT" && key!=CLEAR);
	}
	
	private bool isOperationKey(string key)
	{
		// Called with lastkey, it is true when the last key was an operator just pressed. After %,
		// ( or ) the screen holds a usable value, so those keys are excluded.
		return isOperator(key) && lastkey!="%" && lastkey!="(" && lastkey!=")";
	}
	
	/// <summary>
	/// Unlike C TVM, it also restores PY, CY, PB and the 4-decimal format; it leaves the display
	/// and the stack as they are.
	/// </summary>
	public void resetAll()
	{
		N=0;
		PMT=0;
		IY=0;
		PV=0;
		FV=0;
		CY=1;
		PY=1;
		PB=0;
		setDecimalFormat(4);
	}
	
	/// <summary>
	/// Folds the stack from the top. Each upper frame is popped and applied to the screen value,
	/// and then the base frame is applied but kept, with its op cleared. Example: for 2 + ( 3 * 4
	/// =, popping 3 * gives 12, and the base 2 + then gives 14.
	/// </summary>
	private void solve()
	{
		int i;
		Command c;
		
		for(i=commands.Count;i>1;i--)
		{
			c=popCommand();
			numberInScreen=solveCommand(c,numberInScreen);
		}
		c=peekCommand();
		numberInScreen=solveCommand(c, numberInScreen);
		// The concatenation formats with the current culture, which setDisplay parses back.
		setDisplay(string.Empty+numberInScreen);
		c.op=null;
	}
	
	/// <summary>
	/// In RPN, ENT pushes the screen value and shows 0, and a binary operator combines the two top
	/// frames into one. Brackets do nothing here, and % is a unary divide by 100.
	/// </summary>
	public void parseRPN(string character)
	{
		bool noPostfix=false;
		//////////////////////////////////////////////////////////////
		// BackSpace key
		if(character=="<-")
		{
			computePressed = false;
			
			// Backspace edits only a number being typed. After an operator key, including a TVM
			// key whose label is on screen, it does nothing.
			if(!isOperator(lastkey)) 
			{
				// A one-character display resets to 0 rather than going empty.
				if(_display.Length==1)
				{
					numberInScreen=0.0;
					setDisplay("0");
				}
				else
				{
					int pos=_plaindisplay.Length-1;
					// pos > 0 keeps at least one character in the plain buffer.
					if(pos>0)
					{
						_plaindisplay.Remove(pos,1);
						// Fraction digits carry no group separators, so one display character can
						// be dropped directly. Without a point the text is reformatted, so 12,345
						// regroups as 1,234.
						if(_plaindisplay.ToString().Contains("."))
						{
							pos=_display.Length-1;
							_display.Remove(pos,1);
						}
						else
							setDisplay(_plaindisplay.ToString());
						double.TryParse(_plaindisplay.ToString(),NumberStyles.Float,CultureInfo.InvariantCulture,out numberInScreen);
					}
				}
			}
			computePressed = false;
			rclPressed=false;
			stoPressed=false;
			// Returning here skips the common tail, so lastkey keeps the key pressed before the
			// backspace and no ERROR check runs.
			return;
		}
		// STO key
		if (character == "STO")
		{
		}

		// RCL key
		else if (character == "RCL")
		{
		}
		//////////////////////////////////////////////////////////////
		// operand keys
		else if (isDigit(character))
		{
			// A new number starts after an operator key or over a lone 0; otherwise the key
			// extends the typed number. Example: after 3 +, typing 4 replaces the 3.
			if (isOperator(lastkey) || _display.ToString()=="0")
			{
				// A leading decimal key shows 0 with the culture's separator, while the plain
				// buffer gets "0.".
				if (character == decimalSeparator)
				{
					numberInScreen=0.0;
					_display.Length=0;
					_display.Append("0"+decimalSeparator);
					_plaindisplay.Length=0;
					_plaindisplay.Append("0.");
				}
				else
				{
					setDisplay(character);
					double.TryParse(_plaindisplay.ToString(),out numberInScreen);
				}
			}
			else 
			{
				// A second decimal point is ignored.
				if (character != decimalSeparator || !_plaindisplay.ToString().Contains("."))
				{
					// The point and the fraction digits go into both buffers directly, because
					// reformatting through setDisplay would drop them: "1." and "1.0" both format
					// to 1.
					if (character == decimalSeparator)
					{
						_plaindisplay.Append(".");
						_display.Append(character);
					}
					else if (_plaindisplay.ToString().Contains("."))
					{
						_plaindisplay.Append(character);
						_display.Append(character);
					}
					else
					{
						// Integer digits are reformatted so the grouping follows the new length:
						// 1234 shows as 1,234.
						_plaindisplay.Append(character);
						setDisplay(_plaindisplay.ToString());
					}
					// The plain buffer always uses ".", hence the invariant parse.
					double.TryParse(_plaindisplay.ToString(),NumberStyles.Float,CultureInfo.InvariantCulture,out numberInScreen);
				}
			}
		}
		// FIN Operandos
		///////////////////////////////////////////////////

		// Inntercambiar signo:
		else if (character == "+/-") 
		{
			numberInScreen *= -1.0;
			setDisplay(numberInScreen.ToString("F17"));
		}
		else if (character == "C TVM") //C TVM
		{
			// PY, CY and PB are left as they are.
			N = 0.0;
			PMT = 0.0;
			IY = 0.0;
			PV = 0.0;
			FV = 0.0;
		}
		else if (character == "N") //N
		{
			// In RPN the screen value is stored as it is, while right after CPT or another TVM key
			// the register is solved from the others.
			if (computePressed)
				numberInScreen=calculateN();
			N=numberInScreen;
			_display.Length=0;
			// The label replaces the text in _display only; _plaindisplay still holds the previous
			// number.
			_display.Append("N  ="+formatNumber(numberInScreen));
		}
		else if (character == "PV") //PV
		{
			if (computePressed)
				numberInScreen=calculatePV();
			PV=numberInScreen;
			_display.Length=0;
			_display.Append("PV ="+formatNumber(numberInScreen));
		}
		else if (character == "I/Y") //I/Y
		{
			if (computePressed)
				numberInScreen=calculateIY();
			IY=numberInScreen;
			_display.Length=0;
			_display.Append("I/Y="+formatNumber(numberInScreen));
		}
		else if (character == "PMT") //PMT
		{
			if (computePressed)
				numberInScreen=calculatePMT();
			PMT=numberInScreen;
			_display.Length=0;
			_display.Append("PMT="+formatNumber(numberInScreen));
		}
		else if (character == "FV") //FV
		{
			if (computePressed)
				numberInScreen=calculateFV();
			FV=numberInScreen;
			_display.Length=0;
			_display.Append("FV ="+formatNumber(numberInScreen));
		}

		// Calculadora - compute key
		else if (character == "CPT")
		{
			computePressed = true;
		}
		else if (character == "(" || character == ")")
		{
		}

		else if (character == CLEAR) // C
		{
			// A first press zeroes the entry. Pressing again with 0 shown empties the whole stack,
			// since RPN needs no base frame.
			if (numberInScreen == 0)
				commands.Clear();
			if(_display.Length>0)
			{
				numberInScreen = 0;
				setDisplay("0");
			}
		}
		else // Operador General (esto si fuera RPN)
		{
			try
			{
				double tnum=numberInScreen;
				if(character=="X^2")
				{
					tnum*=tnum;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					// noPostfix leaves lastkey unchanged, so the key before the function still
					// decides whether the next digit starts a new number.
					noPostfix=true;
				}
				else if(character=="e^X")
				{
					tnum=Math.Exp(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="e")
				{
					tnum=Math.E;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character==PIString)
				{
					tnum=Math.PI;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="xP/Y")
				{
					tnum=tnum*PY;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="X!")
				{
					tnum=factorial(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="LN")
				{
					tnum=Math.Log(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="1/X")
				{
					// 1/X of 0 gives Infinity rather than an exception, and the tail turns it into
					// ERROR.
					tnum=1/tnum;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="SQR")
				{
					tnum=Math.Sqrt(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="%")
				{
					tnum=tnum/100.0;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				////////////////////////////////////// FIN SINGLE FUNCTIONS
				else if(character!="ENT")
				{
					// The screen value is pushed unless it is already on the stack: ENT pushed it,
					// and after an operator the result frame is on top. Example: for 3 ENT 4 +, 4
					// is pushed, then 4 and 3 are popped and 7 is pushed.
					if(lastkey!="ENT" && !isOperationKey(lastkey))
					{
						Command c=addCommand();
						c.val=tnum;
					}
					if(commands.Count>1)
					{
						// c2 is the newer value and becomes the right operand, so 3 ENT 4 - gives
						// 3 - 4 = -1.
						Command c2=popCommand();
						Command c1=popCommand();
						c1.op=character;
						
						numberInScreen=solveCommand(c1,c2.val);
						c1=addCommand();
						c1.val=numberInScreen;

						setDisplay(numberInScreen.ToString("F17"));
					}
					else
					{ 
						// Fewer than two values, as in 3 ENT +, show ERROR.
						_display.Length=0;
						_display.Append("ERROR");
						numberInScreen=0.0;
						_plaindisplay.Length=0;
						_plaindisplay.Append("0");
					}
				}
				else
				{
					// Pushes the screen value and shows 0 for the next operand.
					Command c=addCommand();
					c.val=tnum;
					numberInScreen=0.0;
					setDisplay("0");
				}

			}
			catch(Exception e)
			{	
				Debug.Log("error:"+e.ToString());
				_display.Length=0;
				_display.Append("ERROR");
				numberInScreen=0.0;
				_plaindisplay.Length=0;
				_plaindisplay.Append("0");
			}
		}
		
		// Double division and Math functions return NaN or Infinity instead of throwing, so this
		// check is what shows ERROR for 1/0 or for LN of a negative number.
		if (double.IsNaN(numberInScreen) || double.IsInfinity(numberInScreen))
		{
			_display.Length=0;
			_display.Append("ERROR");
			numberInScreen=0.0;
			_plaindisplay.Length=0;
			_plaindisplay.Append("0");
		}
		
		// Every TVM key also sets computePressed, so a TVM key pressed right after CPT or after
		// another TVM key solves. Any other key in between makes the next TVM key store the screen
		// value.
		computePressed = character=="CPT" || character=="N" || character=="PMT" || character=="PV" || character=="FV" || character=="I/Y";
		stoPressed= character== "STO";
		rclPressed= character== "RCL";
		if(!noPostfix)
			 lastkey=character;
	
	}
	
	public void parseRegular(string character)
	{
		bool noPostfix=false;
		// Peeks before anything else, so in regular mode the stack must hold at least one frame.
		Command c=peekCommand();
	
		//////////////////////////////////////////////////////////////
		// BackSpace key
		Debug.Log("principio character:"+character+" decimal:"+decimalSeparator+" plain:"+_plaindisplay.ToString()+" and:"+(!_plaindisplay.ToString().Contains(".")));
		if(character=="<-")
		{
			computePressed = false;
	
			if(!isOperator(lastkey)) 
			{
				if(_display.Length==1)
				{
					numberInScreen=0.0;
					setDisplay("0");
				}
				else
				{
					int pos=_plaindisplay.Length-1;
					if(pos>0)
					{
						_plaindisplay.Remove(pos,1);
						if(_plaindisplay.ToString().Contains("."))
						{
							pos=_display.Length-1;
							_display.Remove(pos,1);
						}
						else
							setDisplay(_plaindisplay.ToString());
						double.TryParse(_plaindisplay.ToString(),NumberStyles.Float,CultureInfo.InvariantCulture,out numberInScreen);
					}
				}
			}
			computePressed = false;
			rclPressed=false;
			stoPressed=false;
			return;
		}
		// STO key
		if (character == "STO")
		{
			
		}

		// RCL key
		else if (character == "RCL")
		{
		}


		//////////////////////////////////////////////////////////////
		// operand keys
		else if (isDigit(character))
		{
			if (isOperator(lastkey) || _display.ToString()=="0")
			{
				if (character == decimalSeparator)
				{
					numberInScreen=0.0;
					_display.Length=0;
					_display.Append("0"+decimalSeparator);
					_plaindisplay.Length=0;
					_plaindisplay.Append("0.");
				}
				else
				{
					setDisplay(character);
					double.TryParse(_plaindisplay.ToString(),out numberInScreen);
				}
			}
			else 
			{
				if (character != decimalSeparator || !_plaindisplay.ToString().Contains("."))
				{
					if (character == decimalSeparator)
					{
						_plaindisplay.Append(".");
						_display.Append(character);
					}
					else if (_plaindisplay.ToString().Contains("."))
					{
						_plaindisplay.Append(character);
						_display.Append(character);
					}
					else
					{
						_plaindisplay.Append(character);
						setDisplay(_plaindisplay.ToString());
					}
					double.TryParse(_plaindisplay.ToString(),NumberStyles.Float,CultureInfo.InvariantCulture,out numberInScreen);
				}
			}
		}
		// FIN Operandos
		///////////////////////////////////////////////////


		// Inntercambiar signo:
		else if (character == "+/-") 
		{
			numberInScreen *= -1.0;
			setDisplay(numberInScreen.ToString("F17"));
		}
		else if (character == "C TVM") //C TVM
		{
			N = 0.0;
			PMT = 0.0;
			IY = 0.0;
			PV = 0.0;
			FV = 0.0;
		}
		else if (character == "N") //N
		{
			// Regular mode first finishes pending arithmetic with solve, so 2 + 3 PMT stores 5.
			// Right after CPT or another TVM key it solves the register instead.
			if (computePressed)
				numberInScreen=calculateN();
			else
				solve();
			N=numberInScreen;
			_display.Length=0;
			_display.Append("N  ="+formatNumber(numberInScreen));
		}
		else if (character == "PV") //PV
		{
			if (computePressed)
				numberInScreen=calculatePV();
			else
				solve();
			PV=numberInScreen;
			_display.Length=0;
			_display.Append("PV ="+formatNumber(numberInScreen));
		}
		else if (character == "I/Y") //I/Y
		{
			if (computePressed)
				numberInScreen=calculateIY();
			else
				solve();
			IY=numberInScreen;
			_display.Length=0;
			_display.Append("I/Y="+formatNumber(numberInScreen));
		}
		else if (character == "PMT") //PMT
		{
			if (computePressed)
				numberInScreen=calculatePMT();
			else
				solve();
			PMT=numberInScreen;
			_display.Length=0;
			_display.Append("PMT="+formatNumber(numberInScreen));
		}
		else if (character == "FV") //FV
		{
			if (computePressed)
				numberInScreen=calculateFV();
			else
				solve();
			FV=numberInScreen;
			_display.Length=0;
			_display.Append("FV ="+formatNumber(numberInScreen));
		}
		// Calculadora - compute key
		else if (character == "CPT")
		{
			computePressed = true;
		}

		else if (character == "(")
		{
				// A bracket opens a frame only right after an operator while an op is pending, as
				// in 2 + (; anywhere else it is ignored.
				if(c.op!=null && isOperator(lastkey))
				{
					addCommand();
				}
		}
		else if (character == ")")
		{
			// Closes the top frame and applies its op to the screen, unless an operator was the
			// last key. With only the base frame, that frame is applied and its op cleared.
			// Example: 2 + ( 3 * 4 ) shows 12 and leaves 2 + pending.
			if(commands.Count>1)
			{
				c=popCommand();
				if(!isOperationKey(lastkey))
					numberInScreen=solveCommand(c,numberInScreen);
			}
			else if(!isOperationKey(lastkey))
			{
				numberInScreen=solveCommand(c,numberInScreen);
				c.op=null;
			}
			setDisplay(numberInScreen.ToString("F17"));
		}
		
		else if (character == CLEAR) // C
		{
			// A first CE clears only the entry. A second CE with 0 shown drops pending work:
			// nested frames become one fresh base, or the base's op is cleared. Example: after 5 +
			// 3 CE, 5 + is still pending, and another CE drops it.
			if (numberInScreen == 0)
			{
				if(commands.Count>1)
				{
					commands.Clear();
					addCommand();
				}
				else
				{
					c.op=null;
				}
			}
			if(_display.Length>0)
			{
				numberInScreen = 0;
				setDisplay("0");
			}
		}
		else // Operador General
		{
			try
			{
				double tnum=numberInScreen;
				if(character=="X^2")
				{
					tnum*=tnum;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="e^X")
				{
					tnum=Math.Exp(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="e")
				{
					tnum=Math.E;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character==PIString)
				{
					tnum=Math.PI;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="xP/Y")
				{
					tnum=tnum*PY;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="X!")
				{
					tnum=factorial(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="LN")
				{
					tnum=Math.Log(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="1/X")
				{
					tnum=1/tnum;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				else if(character=="SQR")
				{
					tnum=Math.Sqrt(tnum);
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}

				////////////////////////////////////// FIN SINGLE FUNCTIONS
				else if((c.op==null || c.op=="/" || c.op=="*") && character=="%")
				{
					tnum=tnum/100.0;
					numberInScreen=tnum;
					setDisplay(tnum.ToString("F17"));
					noPostfix=true;
				}
				
				else if((c.op==null || isOperationKey(lastkey)) && character!="=")
				{
					c.val=tnum;
					c.op=character;
				}
				else
				{
					if(character=="=")
					{
						solve();
					}
					else
					{
						if(c.op!=null)
						{
							// With + or - pending, % takes a percentage of the left operand.
							// Example: 200 + 5 % shows 10, and = then gives 210.
							if(character=="%")
							{
								numberInScreen=(c.val*numberInScreen)/100.0;
								setDisplay(numberInScreen.ToString("F17"));
							}
							else
							{
								// Evaluation runs left to right with no precedence. Example: 2 + 3
								// * shows 5 and leaves 5 * pending, so 2 + 3 * 4 = gives 20;
								// brackets provide grouping.
								numberInScreen=solveCommand(c,numberInScreen);
								setDisplay(numberInScreen.ToString("F17"));
								c.val=numberInScreen;
								c.op=character;
							}
						}
					}
				}
			}
			catch(Exception e)
			{	
				Debug.Log("error:"+e.ToString());
				_display.Length=0;
				_display.Append("ERROR");
				numberInScreen=0.0;
				_plaindisplay.Length=0;
				_plaindisplay.Append("0");
			}
		}
		if (double.IsNaN(numberInScreen) || double.IsInfinity(numberInScreen))
		{
			_display.Length=0;
			_display.Append("ERROR");
			numberInScreen=0.0;
			_plaindisplay.Length=0;
			_plaindisplay.Append("0");
		}
		computePressed = character=="CPT" || character=="N" || character=="PMT" || character=="PV" || character=="FV" || character=="I/Y";
		stoPressed= character== "STO";
		rclPressed= character== "RCL";
		if(!noPostfix)
			 lastkey=character;
	
	}
	
	
	/// <summary>
	/// Dispatch follows the mode set by setRPN.
	/// </summary>
	public void parse(string character)
	{
		if (!rpn)
			parseRegular(character);
		else
			parseRPN(character);
	}
	
	/// <summary>
	/// Returns the formatted number, a TVM label or ERROR; an empty buffer shows as 0.
	/// </summary>
	public string displayString()
	{
		if(_display.Length>0)
			return _display.ToString();
		else
			return "0";
	}
	
	/// <summary>
	/// isDigit accepts only this string as the decimal key, and handles any other separator key as
	/// an operator.
	/// </summary>
	public string displayDecimal()
	{
		return decimalSeparator;
	}
}
