/*
 * Mutable record of one upgrade's level, value and price. The level changes only by one step at a
 * time, through IncrementLevel, while value and price are replaced whole.
 */
using System;

namespace Profile.Economics
{
    [Serializable]
    public class UpgradeData
    {
        public UpgradeData(int level, float value, float price)
        {
            _level = level;
            _value = value;
            _price = price;
        }

        public void IncrementLevel()
        {
            _level++;
        }

        public int Level
        {
            get { return _level; }
        }

        public void UpdateValue(float newValue)
        {
            _value = newValue;
        }

        public float Value
        {
            get { return _value; }
        }

        public void UpdatePrice(float newPrice)
        {
            _price = newPrice;
        }

        public float Price
        {
            get { return _price; }
        }

        private int _level;
        private float _value;
        private float _price;
    }
}
