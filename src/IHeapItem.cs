/*
 * Heap elements compare through IComparable and store their own position in heapIndex.
 */
using System;
public interface IHeapItem<T> : IComparable<T>
{
    int heapIndex
    {
        get;
        set;
    }
}
