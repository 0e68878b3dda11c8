/*
 * Learns an enum option by counting how often each value is seen, then adopts the single most
 * frequent one on request. Value is serialized by enum name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// Represents an enum value that can be learned and fixed from a stream of enum values. 
    /// </summary>
    public class LearnableEnumCodeStyleOption<T> : LearnableCodeStyleOption<T>
    {
        /// <summary>
        /// Counts accumulate across every Learn call; nothing in this class clears them.
        /// </summary>
        private Dictionary<T, int> optionToCount = new Dictionary<T, int>();
        
        public static implicit operator LearnableEnumCodeStyleOption<T>(T value)
        {
            return new LearnableEnumCodeStyleOption<T> { Value = value };
        }

        protected override string GetStringForValue(T value)
        {
            return value.ToString();
        }

        protected override T GetValueForString(string stringRep)
        {
            // Parsing ignores case, so "sameline" reads back as the member that ToString wrote as
            // "SameLine".
            return (T)Enum.Parse(typeof(T), stringRep, true);
        }

        public override void Learn(T value)
        {
            if (!optionToCount.ContainsKey(value))
            {
                optionToCount.Add(value, 0);
            }

            optionToCount[value] = optionToCount[value] + 1;
        }

        public override void SetToLearnedValue()
        {
            if (optionToCount.Count > 0)
            {
                int maxCount = optionToCount.Max(kvPair => kvPair.Value);
                var maxKeys = optionToCount
                    .Where(kvPair2 => kvPair2.Value == maxCount)
                    .Select(kvPair2 => kvPair2.Key);
                
                // A tie leaves Value unchanged. After learning A, A, B the counts are 2 and 1, so
                // Value becomes A. Learning A, B leaves two keys at count 1, so nothing is set.
                if (maxKeys.Count() == 1)
                {                    
                    Value = maxKeys.First();
                }
            }
        }
    }
}
