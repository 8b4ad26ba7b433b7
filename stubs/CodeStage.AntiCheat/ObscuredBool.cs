// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool (CodeStage.AntiCheat.ObscuredTypes).
// This is a stand-in: the value is kept plainly, nothing is encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool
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

        public override string ToString()
        {
            return hiddenValue.ToString();
        }
    }
}
