using System;
using UnityEngine;

/// <summary>
/// An animal of an animals building; the prefab of the kind holds its feeding and production.
/// </summary>
public class Animal : MonoBehaviour
{
    public bool CanProduce = true;
    public bool AllowWalking = true;
    public float ReproductionFactor = 1f;
    public StaffMeshState FeedingState = StaffMeshState.Feeding;

    public float FeedingStaffEnergyConsumption = 0.1f;
    public float MaxFoodAmountPerFeed = 1f;
    public Resource[] GetAllowedFood;
    public AnimalProduction[] Production;

    [Serializable]
    public class AnimalProduction
    {
        public Resource Resource;
        /// <summary>
        /// Minimum and maximum amount a day.
        /// </summary>
        public Vector2 AmountPerDay;
    }
}
