/*
 * Looks up prices for cars and customization parts from the public arrays and returns each price
 * as a Cost. A car price is found in carCost by name. A part price first picks the ItemCost list
 * whose className matches the car class, then the item in it by name. Interior, suspension and
 * plate prices use fixed item names. ItemCost.GetCost casts the stored ObscuredInt amounts to
 * plain ints in a new Cost, and Cost then decides whether the price is silver, gold or both.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CostManager : MonoBehaviour
{
    public CostManager.ItemCost[] carCost;
    public CostManager.ItemClassCost[] rimCost;
    public CostManager.ItemClassCost[] decalCost;
    public CostManager.ItemClassCost[] IntriorCost;
    public CostManager.ItemClassCost[] spoilerCost;
    public CostManager.ItemClassCost[] suspentionCost;
    public CostManager.ItemClassCost[] plateCost;

    private CostManager.ItemCost[] FindItemCostList(CostManager.ItemClassCost[] itemClassCost, string className)
    {
        // Returns null when no entry has the class name; if several entries share the name, the
        // first one wins.
        return itemClassCost.Where<CostManager.ItemClassCost>(item => item.className.Equals(className)).Select<CostManager.ItemClassCost, CostManager.ItemCost[]>(item => item.itemsCost).FirstOrDefault<CostManager.ItemCost[]>();
    }

    private CostManager.Cost FindItemCost(CostManager.ItemCost[] itemsCost, string itemName)
    {
        // Names are compared with ordinal, case-sensitive Equals. A missing name makes
        // FirstOrDefault return null, and the GetCost call then throws NullReferenceException. A
        // null list from FindItemCostList makes Where throw ArgumentNullException.
        return itemsCost.Where<CostManager.ItemCost>(item => item.name.Equals(itemName)).FirstOrDefault<CostManager.ItemCost>().GetCost();
    }

    public CostManager.Cost GetCarCost(string carName)
    {
        return this.FindItemCost(this.carCost, carName);
    }

    public CostManager.Cost GetRimCost(string carClass, string rimName)
    {
        return this.FindItemCost(this.FindItemCostList(this.rimCost, carClass), rimName);
    }

    public CostManager.Cost GetDecalCost(string carClass, string decalName)
    {
        return this.FindItemCost(this.FindItemCostList(this.decalCost, carClass), decalName);
    }

    public CostManager.Cost GetIntriorColorCost(string carClass)
    {
        // Interior, suspension and plate lists are searched by a fixed item name, so each class
        // list needs an item named exactly this.
        return this.FindItemCost(this.FindItemCostList(this.IntriorCost, carClass), "IntriorColorCost");
    }

    public CostManager.Cost GetSpoilerCost(string carClass, string spoilerName)
    {
        return this.FindItemCost(this.FindItemCostList(this.spoilerCost, carClass), spoilerName);
    }

    public CostManager.Cost GetSuspentionCost(string carClass)
    {
        return this.FindItemCost(this.FindItemCostList(this.suspentionCost, carClass), "SuspentionCost");
    }

    public CostManager.Cost GetPlateCost(string carClass)
    {
        return this.FindItemCost(this.FindItemCostList(this.plateCost, carClass), "PlateCost");
    }

    public enum CostType
    {
        silver,
        gold,
        silver_gold,
    }

    public class Cost
    {
        /// <summary>
        /// Only CalculateCostType sets this, and only the constructor calls it, so changing
        /// silverCost or goldCost later leaves costType unchanged.
        /// </summary>
        public CostManager.CostType costType;
        public int silverCost;
        public int goldCost;

        public Cost(CostManager.ItemCost itemCost)
        {
            this.silverCost = (int)itemCost.silverCost;
            this.goldCost = (int)itemCost.goldCost;
            this.CalculateCostType();
        }

        private void CalculateCostType()
        {
            // For example, silver 500 with gold 0 gives silver, and silver 0 with gold 20 gives
            // gold; both positive, or both zero or less, gives silver_gold.
            if (this.silverCost > 0 && this.goldCost <= 0)
                this.costType = CostManager.CostType.silver;
            else if (this.goldCost > 0 && this.silverCost <= 0)
                this.costType = CostManager.CostType.gold;
            else
                this.costType = CostManager.CostType.silver_gold;
        }
    }

    [Serializable]
    public class ItemCost
    {
        public string name;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt silverCost;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt goldCost;

        public CostManager.Cost GetCost()
        {
            // Each call builds a new Cost, so changing a returned Cost does not alter this
            // ItemCost.
            return new CostManager.Cost(this);
        }
    }

    [Serializable]
    public class ItemClassCost
    {
        public string className;
        public CostManager.ItemCost[] itemsCost;
    }
}
