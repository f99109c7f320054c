/*
 * Returns an item of a read-only collection by position; an out-of-range index throws.
 */
using System.Collections;

namespace Common.Entities.Base
{
    public class Collection : ReadOnlyCollectionBase
    {
        public object GetObjectByIndex(int index)
        {
            return InnerList[index];
        }
    }
}
