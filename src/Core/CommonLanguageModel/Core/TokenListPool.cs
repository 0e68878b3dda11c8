using System.Collections.Generic;

namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// Token lists to reuse: a released list is handed out again instead of a new one.
    /// </summary>
    public class TokenListPool
    {
        private readonly Stack<TokenList> free = new Stack<TokenList>();

        public TokenList Acquire()
        {
            lock (this.free)
            {
                return this.free.Count > 0 ? this.free.Pop() : new TokenList();
            }
        }

        public void Release(TokenList list)
        {
            lock (this.free)
            {
                this.free.Push(list);
            }
        }
    }
}
