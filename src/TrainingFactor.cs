/// <summary>
/// Factors raised by training; the defaults change nothing.
/// </summary>
public static class TrainingFactor
{
    public static float FarmersBreedingFactor = 1f;
    public static float HRStaffFactor = 1f;
}
