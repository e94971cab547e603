/*
 * A serializable pair of whole numbers, Min and Max.
 */
using System;

namespace WelbeVel.Tools
{
    [Serializable]
    public struct MinMaxInt
    {
        public int Min;
        public int Max;
    }
}
