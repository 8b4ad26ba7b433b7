// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat (CodeStage.AntiCheat.ObscuredTypes).
// This is a stand-in: the value is kept plainly, nothing is encrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat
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

        public override string ToString()
        {
            return hiddenValue.ToString();
        }

        public string ToString(string format)
        {
            return hiddenValue.ToString(format);
        }
    }
}
