// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes).
// This is a stand-in: the value is kept plainly, nothing is encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
    {
        private float hiddenValue;

        private ObscuredFloat(float value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.hiddenValue;
        }

        // The mission classes return an ObscuredInt where an ObscuredFloat is declared.
        public static implicit operator ObscuredFloat(ObscuredInt value)
        {
            return new ObscuredFloat((int)value);
        }

        public static ObscuredFloat operator ++(ObscuredFloat input)
        {
            return new ObscuredFloat(input.hiddenValue + 1f);
        }

        public static ObscuredFloat operator --(ObscuredFloat input)
        {
            return new ObscuredFloat(input.hiddenValue - 1f);
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat)
            {
                return Equals((ObscuredFloat)obj);
            }
            return false;
        }

        public bool Equals(ObscuredFloat obj)
        {
            return hiddenValue.Equals(obj.hiddenValue);
        }

        public override int GetHashCode()
        {
            return hiddenValue.GetHashCode();
        }

        public override string ToString()
        {
            return hiddenValue.ToString();
        }

        public string ToString(string format)
        {
            return hiddenValue.ToString(format);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return hiddenValue.ToString(format, provider);
        }
    }
}
