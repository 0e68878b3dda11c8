/*
 * Holds a two-item comparison delegate and a descending flag. LambdaSortComparer calls the
 * delegate and negates its result when Descending is set, so one delegate serves both directions.
 */
using System;

namespace Telerik.JustCode.ComponentModel.Collections
{
    public class LambdaSortDescription<T>
    {
        private readonly Func<T, T, int> compareFunc;
        private readonly bool descending;

        /// <summary>
        /// Descending stays false here.
        /// </summary>
        public LambdaSortDescription(Func<T, T, int> compareFunc)
        {
            this.compareFunc = compareFunc;
        }

        public LambdaSortDescription(Func<T, T, int> compareFunc, bool descending)
        {
            this.compareFunc = compareFunc;
            this.descending = descending;
        }

        public Func<T, T, int> CompareFunc
        {
            get { return compareFunc; }
        }

        public bool Descending
        {
            get { return descending; }
        }
    }
}
