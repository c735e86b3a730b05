using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// A task for an animals building that LogisticManager executes once: its reservations in the
    /// warehouses and the fetching and returning of resources by its workers.
    /// </summary>
    public abstract class AnimalsBuildingCall
    {
        public Building Building;
        public bool IsExecuted;
        public bool IsInterrupted;
        public List<ReservedResource> ReservedResources = new List<ReservedResource>();
        protected List<Animal> Animals = new List<Animal>();
        protected float callAreaSize;

        public AnimalsBuilding AnimalsBuilding => Building as AnimalsBuilding;

        /// <summary>
        /// True while some reservation is not all taken.
        /// </summary>
        public bool AreWarehousesWaiting => ReservedResources.Any(item => !item.IsAllTaken);

        protected AnimalsBuildingCall(AnimalsBuilding building)
        {
            Building = building;
        }

        protected AnimalsBuildingCall(Model model)
        {
            Building = LogisticManager.Instance.Buildings.FirstOrDefault(item => item.Id == model.BuildingId);
        }

        public virtual void Execute()
        {
            IsInterrupted = false;
        }

        public void AddAnimals(List<Animal> animals)
        {
            Animals.AddRange(animals.Where(item => !Animals.Contains(item)));
        }

        protected abstract void OnFinishAllAnimals();

        /// <summary>
        /// The worker walks to the warehouse of the first reservation not all taken and, once inside,
        /// fetches what it can carry of the first one there still open; with setTool it takes the
        /// resource's transport tool in hand.
        /// </summary>
        public IEnumerator GetResource(Staff staff, bool setTool)
        {
            var warehouse = ReservedResources.FirstOrDefault(item => !item.IsAllTaken)?.Building;
            if (warehouse == null)
                yield break;

            yield return staff.EnterBuildingCoroutine(warehouse);
            var reserved = ReservedResources.FirstOrDefault(item => !item.IsAllTaken && item.Building == warehouse);
            var taken = reserved?.TakeReserved(staff.StoredResources.FreeCapacity);
            if (taken != null)
            {
                staff.StoredResources.Add(taken);
                if (setTool)
                    staff.SetTool(taken.Resource.TransportTool);
            }
            yield return staff.ExitCurrentBuildingCoroutine();
        }

        /// <summary>
        /// The worker brings what it carries to the nearest warehouse that takes it.
        /// </summary>
        public IEnumerator ReturnResource(Staff staff)
        {
            var warehouse = LogisticManager.Instance.GetWarehouseBuildingsByResources(staff.StoredResources.Resources).Keys
                .Where(item => item.StoredResources.HasCapacity)
                .OrderBy(item => item.transform.position.XZDistance(staff.transform.position))
                .FirstOrDefault();
            if (warehouse == null)
                yield break;

            staff.SetTool(staff.StoredResources.Resource.TransportTool);
            yield return staff.EnterBuildingCoroutine(warehouse);
            staff.StoredResources.MoveAll(warehouse.StoredResources);
            yield return staff.ExitCurrentBuildingCoroutine();
            staff.RemoveTool();
        }

        [Serializable]
        public class Model
        {
            public Guid BuildingId;

            public Model() { }
            public Model(AnimalsBuildingCall call)
            {
                BuildingId = call.Building.Id;
            }
        }
    }
}
