/// <summary>
/// Serializable recipe: a needed resource amount yields a produced resource amount.
/// </summary>
[System.Serializable]
public class ProductionMod
{
	public string ResourceNeededName;
	public float ResourceAmountNeeded;
	public string AbilityImprovingProductionName;
	public string ResourceProducedName;
	public float ResourceProducedAmount;
}
