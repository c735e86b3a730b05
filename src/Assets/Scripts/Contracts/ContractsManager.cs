using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Contracts
{
    /// <summary>
    /// Open contracts: harvest ones count what the animals produce, stock ones are met once the
    /// warehouses have held the amount for the contract's days.
    /// </summary>
    public class ContractsManager : MonoBehaviour
    {
        public static ContractsManager Instance;
        public List<Contract> Contracts = new List<Contract>();

        private void Awake()
        {
            Instance = this;
        }

        public void OnHarvestAnimalResource(Resource resource, float amount)
        {
            foreach (var contract in Contracts.Where(item => !item.IsDone && item.Days == 0 && item.Resource.Equals(resource)))
            {
                contract.Progress += amount;
                contract.IsDone = contract.Progress >= contract.Amount;
            }
        }

        public void OnDailyCheckResourcesAmount(List<ResourcesManager.ResourceAmountsHistory> histories)
        {
            foreach (var contract in Contracts.Where(item => !item.IsDone && item.Days > 0))
            {
                var history = histories.FirstOrDefault(item => item.Resource.Equals(contract.Resource));
                if (history != null)
                {
                    contract.Progress = history.GetResourceAmountDaysCount(contract.Amount);
                    contract.IsDone = contract.Progress >= contract.Days;
                }
            }
        }
    }

    /// <summary>
    /// A harvest contract (Days 0) asks for Amount produced; a stock contract for Amount held
    /// Days days in a row.
    /// </summary>
    public class Contract
    {
        public Resource Resource;
        public float Amount;
        public int Days;
        public float Progress;
        public bool IsDone;
    }
}
