/// <summary>
/// Holds five per-resource expense rates as public float fields.
/// </summary>
public class Data_ResConsumeSpeed
{
	public float FoodExpenseSpeed;
	public float WoodExpenseSpeed;
	public float OreExpenseSpeed;
	public float PreciousStoneExpenseSpeed;
	public float GoldExpenseSpeed;		
}
