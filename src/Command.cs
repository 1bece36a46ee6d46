/// <summary>
/// Holds a left operand and pending operator; null op means none.
/// </summary>
public class Command
{
	public double val;
	public string op;
	
	public Command()
	{
		
	}
}
