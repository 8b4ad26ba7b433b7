// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool (CodeStage.AntiCheat.ObscuredTypes).
// This is a stand-in: the value is kept plainly, nothing is encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool hiddenValue;

        private ObscuredBool(bool value)
        {
            hiddenValue = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.hiddenValue;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool)
            {
                return Equals((ObscuredBool)obj);
            }
            return false;
        }

        public bool Equals(ObscuredBool obj)
        {
            return hiddenValue == obj.hiddenValue;
        }

        public override int GetHashCode()
        {
            return hiddenValue.GetHashCode();
        }

        public override string ToString()
        {
            return hiddenValue.ToString();
        }
    }
}
