using UnityEngine;

/// <summary>
/// A flow of income from its source point; it is active while a payout goes along it.
/// </summary>
public class IncomeFlow
{
    public Transform source;
    public bool isActive;
}
