/*
 * Keeps a wheel's spin count and its pending winning index in ZPlayerPrefs, under keys made of the
 * concrete class name and a suffix, so each subclass such as PaidSpin has its own. Awake loads
 * only the index; the count is read and written through LoadSpin and SaveSpin. The index is rolled
 * the first time it is asked for and saved at once, and subclasses add what a claim does.
 */
using System;
using UnityEngine;
using XMLDATA.Serialize;

namespace WelbeVel.SpinTheWheel
{
    public enum WheelMode
    {
        Free,
        IAP
    }

    /// <summary>
    /// A wheel of items with a count of spins. The item the next spin lands on is picked ahead,
    /// weighted by each item's Chance, and kept until it is claimed. DailySpins spins are given
    /// again on each new UTC day.
    /// </summary>
    public abstract class SpinTheWheelBase : MonoBehaviour
    {
        public WheelItemBase[] WheelItems;
        public int DailySpins = 3;

        protected int _spinCount;
        /// <summary>
        /// -1 means not rolled yet; any index outside WheelItems is treated the same way and rolled
        /// again.
        /// </summary>
        protected int _generateItem = -1;

        public int SpinCount
        {
            get { return _spinCount; }
        }

        protected string SaveKey
        {
            get { return GetType().Name; }
        }

        protected virtual void Awake()
        {
            Load();
        }

        protected virtual void SpinChanged()
        {
        }

        protected abstract void ItemClaimed(int item);

        protected int GetGenerateItem()
        {
            if (_generateItem < 0 || _generateItem >= WheelItems.Length)
            {
                int total = 0;
                foreach (WheelItemBase item in WheelItems)
                {
                    total += item.Chance;
                }
                // Example: Chances 1, 3 and 2 give a total of 6; a roll of 4 passes item 0 (4 to
                // 3) and item 1 (3 to 0) and stops at item 2. An item with Chance 0 is never
                // picked, and at least one Chance must be positive.
                int roll = UnityEngine.Random.Range(0, total);
                _generateItem = 0;
                while (roll >= WheelItems[_generateItem].Chance)
                {
                    roll -= WheelItems[_generateItem].Chance;
                    _generateItem++;
                }
                // The base Save ignores its flag and writes only the index.
                Save(false);
            }
            return _generateItem;
        }

        protected virtual void Save(bool doSaveSpin = true)
        {
            ZPlayerPrefs.SetInt(SaveKey + "Item", _generateItem);
        }

        protected virtual void Load(bool doLoadSpin = true)
        {
            _generateItem = ZPlayerPrefs.GetInt(SaveKey + "Item", -1);
        }

        protected void SaveSpin()
        {
            ZPlayerPrefs.SetInt(SaveKey + "Count", _spinCount);
        }

        protected virtual void LoadSpin()
        {
            _spinCount = ZPlayerPrefs.GetInt(SaveKey + "Count");
            DateTime today = TimeTools.ProtectedTime.GetUTCTime().Date;
            string lastDay = ZPlayerPrefs.GetString(SaveKey + "Day");
            // Spins left from an earlier day are not kept: the count is set to DailySpins, not
            // added to.
            if (lastDay != today.Ticks.ToString())
            {
                ZPlayerPrefs.SetString(SaveKey + "Day", today.Ticks.ToString());
                _spinCount = DailySpins;
                SaveSpin();
            }
        }
    }
}
