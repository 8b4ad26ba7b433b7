// Stand-in for Edy's Vehicle Physics (EVP) CommonTools: the biased interpolation used to shape
// the drive force curve. This is a stand-in, written from the game's use (CarDriveTrain).
using System;

namespace EVP
{
    public static class CommonTools
    {
        // Keeps the curve factor derived from the last bias, so a bias that does not change is not
        // worked out again each physics step.
        public class BiasLerpContext
        {
            public float lastBias = -1.0f;
            public float lastFactor;
        }

        // A bias curve on [0,1] (Schlick's bias function): f(x) = x / ((1/bias - 2)(1 - x) + 1).
        // f(0) = 0, f(1) = 1, increasing in x; bias 0.5 is the straight line, a bias above 0.5 bends
        // the curve up (values near 1 early), below 0.5 bends it down. x and bias are clamped.
        public static float BiasedLerp(float x, float bias, BiasLerpContext context)
        {
            if (x <= 0.0f)
            {
                return 0.0f;
            }
            if (x >= 1.0f)
            {
                return 1.0f;
            }

            bias = Math.Clamp(bias, 0.0001f, 0.9999f);
            float factor;
            if (context != null && context.lastBias == bias)
            {
                factor = context.lastFactor;
            }
            else
            {
                factor = 1.0f / bias - 2.0f;
                if (context != null)
                {
                    context.lastBias = bias;
                    context.lastFactor = factor;
                }
            }

            return x / (factor * (1.0f - x) + 1.0f);
        }
    }
}
