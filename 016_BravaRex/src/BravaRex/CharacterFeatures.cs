/*
 * Keeps one boolean per CharacterFeaturesType, indexed by the enum's integer value in a 19-slot
 * array that starts all false.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using BravaRex;

namespace BravaRex
{
    public partial class CharacterFeatures
    {
        private bool [] states;

        public CharacterFeatures()
        {
            states = new bool[19];
        }

        public bool GetValue(CharacterFeaturesType type)
        {
            if ((int)type >= 0) 
            {
                bool[] _data0 = states;

                if ((int)type < _data0.Length) 
                    return _data0[(int)type];
            }

            // Values outside 0..18 read as false instead of failing, so a value of 19 or -1 simply
            // returns false.
            return false;
        }

        public void SetValue(CharacterFeaturesType type, bool value)
        {
            if ((int)type >= 0) 
            {
                bool[] _data0 = states;

                if ((int)type < _data0.Length) 
                {
                    _data0[(int)type] = value;
                    return;
                }
            }

            // Unlike GetValue, writing an out-of-range type throws ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException("type");
        }
    }
}
