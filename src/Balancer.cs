/// <summary>
/// Global balancing factors; the defaults change nothing.
/// </summary>
public static class Balancer
{
    public static float ProduceMultiplier = 1f;
    public static float ExpirationDateOffset = 0f;
}
