/*
 * Holds a runner's health and web fluid, each kept between zero and its maximum. Both start full,
 * and Reset refills them, so a restart can reuse the same instance.
 */
using UnityEngine;

public class CharacterData
{
    private float fluidDeduction;

    public CharacterData(int maxHealth, float maxWebFluid, float fluidDeduction)
    {
        MaxHealth = maxHealth;
        MaxWebFluid = maxWebFluid;
        this.fluidDeduction = fluidDeduction;

        Reset();
    }

    public int MaxHealth { get; private set; }

    public int CurrentHealth { get; private set; }

    public float MaxWebFluid { get; private set; }

    public float CurrentWebFluid { get; private set; }

    public void Reset()
    {
        CurrentHealth = MaxHealth;
        CurrentWebFluid = MaxWebFluid;
    }

    public void DeductFluid()
    {
        // With a maximum of 10 and a deduction of 1, fluid goes from 10 to 9. At 0.5 the result
        // clamps to 0 rather than going negative.
        CurrentWebFluid = Mathf.Clamp(CurrentWebFluid - fluidDeduction, 0.0f, MaxWebFluid);
    }

    public void IncreaseFluid(float value)
    {
        // Abs makes the argument's sign irrelevant here and in the health methods, so passing -2
        // still adds 2.
        CurrentWebFluid = Mathf.Clamp(CurrentWebFluid + Mathf.Abs(value), 0.0f, MaxWebFluid);
    }

    public void DeductHealth(int value)
    {
        CurrentHealth = Mathf.Clamp(CurrentHealth - Mathf.Abs(value), 0, MaxHealth);
    }

    public void IncreaseHealth(int value)
    {
        CurrentHealth = Mathf.Clamp(CurrentHealth + Mathf.Abs(value), 0, MaxHealth);
    }
}
