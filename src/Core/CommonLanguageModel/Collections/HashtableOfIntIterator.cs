namespace Telerik.JustCode.CommonLanguageModel.Collections
{
    /// <summary>
    /// Walks the keys a HashtableOfInt had when Init was called: NextKey moves to the next key and
    /// NextValue answers the current value of that key, so values may be replaced during the walk.
    /// </summary>
    public class HashtableOfIntIterator<T>
    {
        private readonly HashtableOfInt<T> table;
        private int[] keys = new int[0];
        private int position;
        private int currentKey;

        internal HashtableOfIntIterator(HashtableOfInt<T> table)
        {
            this.table = table;
        }

        public void Init()
        {
            this.keys = this.table.GetKeys();
            this.position = 0;
        }

        public bool HasMoreElements()
        {
            return this.position < this.keys.Length;
        }

        public int NextKey()
        {
            this.currentKey = this.keys[this.position++];
            return this.currentKey;
        }

        public T NextValue()
        {
            return this.table.Get(this.currentKey);
        }
    }
}
