/*
 * Declares a handle-provider interface, two plain data structs for native rectangles and per-item
 * drawing data, and a generic list that guards a private List<T> with a lock. Every member,
 * generic or non-generic, locks the same SyncRoot object before touching the one shared list, so
 * calls from different threads are serialized one at a time. Non-generic IList members check the
 * argument's type before taking the lock. Enumerators are built under the lock and are handed
 * SyncRoot as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

#region Interfaces

/// <summary>
/// Implementers expose one native handle as an IntPtr.
/// </summary>
internal interface IHandleProvider
{
    IntPtr GetHandle();
}

#endregion

#region Structures

/// <summary>
/// Holds a rectangle as four edge coordinates, unlike Rectangle, which stores position and size.
/// </summary>
internal struct NativeRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}

/// <summary>
/// Groups the data for drawing one item: a kind code, the window, the item and clip bounds, the
/// item's id and an opaque context pointer.
/// </summary>
internal struct ItemDrawInfo
{
    public uint Kind;
    public WindowHandle Window;
    public Rectangle ItemBounds;
    public Rectangle ClipRect;
    public uint ItemId;
    public IntPtr Context;
}

#endregion

#region Collections

/// <summary>
/// List whose every operation is guarded by a lock on <see cref="SyncRoot"/>.
/// </summary>
internal sealed class SynchronizedList<T> : IList<T>, ICollection<T>, IEnumerable<T>, ICollection, IEnumerable, IList
{
    /// <summary>
    /// The only storage; no member reads or writes it without holding SyncRoot.
    /// </summary>
    private List<T> _items;
    /// <summary>
    /// A private object rather than this, so outside code can lock the list only through SyncRoot.
    /// </summary>
    private object _syncRoot;

    public SynchronizedList()
    {
        _items = new List<T>();
        SetSyncRoot(new object());
    }

    /// <summary>
    /// Each call releases the lock when it returns, so a caller that needs Count followed by GetAt
    /// to agree must lock SyncRoot around both.
    /// </summary>
    public object SyncRoot
    {
        get { return _syncRoot; }
    }

    private void SetSyncRoot(object syncRoot)
    {
        _syncRoot = syncRoot;
    }

    /// <summary>
    /// These named public methods reach the same list under the same lock as the explicit
    /// IList&lt;T&gt; and ICollection&lt;T&gt; members further down.
    /// </summary>
    public int IndexOfItem(T item)
    {
        lock (SyncRoot)
        {
            return _items.IndexOf(item);
        }
    }

    public void InsertItem(int index, T item)
    {
        lock (SyncRoot)
        {
            _items.Insert(index, item);
        }
    }

    public void RemoveAt(int index)
    {
        lock (SyncRoot)
        {
            _items.RemoveAt(index);
        }
    }

    public T GetAt(int index)
    {
        lock (SyncRoot)
        {
            return _items[index];
        }
    }

    public void SetAt(int index, T item)
    {
        lock (SyncRoot)
        {
            _items[index] = item;
        }
    }

    public void AddItem(T item)
    {
        lock (SyncRoot)
        {
            _items.Add(item);
        }
    }

    public void Clear()
    {
        lock (SyncRoot)
        {
            _items.Clear();
        }
    }

    public bool ContainsItem(T item)
    {
        lock (SyncRoot)
        {
            return _items.Contains(item);
        }
    }

    public void CopyItemsTo(T[] array, int arrayIndex)
    {
        lock (SyncRoot)
        {
            _items.CopyTo(array, arrayIndex);
        }
    }

    public int Count
    {
        get
        {
            lock (SyncRoot)
            {
                return _items.Count;
            }
        }
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    public bool RemoveItem(T item)
    {
        lock (SyncRoot)
        {
            return _items.Remove(item);
        }
    }

    /// <summary>
    /// Holding the lock here means the List&lt;T&gt; enumerator is created without a concurrent
    /// change; List&lt;T&gt; enumerators throw if the list is later changed by Add, Insert, Remove
    /// or Clear.
    /// </summary>
    public IEnumerator<T> GetSynchronizedEnumerator()
    {
        lock (SyncRoot)
        {
            return new SynchronizedEnumerator<T>(SyncRoot, _items.GetEnumerator());
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        lock (SyncRoot)
        {
            return new SynchronizedEnumerator<T>(SyncRoot, _items.GetEnumerator());
        }
    }

    public bool IsSynchronized
    {
        get { return true; }
    }

    int IList<T>.IndexOf(T item)
    {
        lock (SyncRoot)
        {
            return _items.IndexOf(item);
        }
    }

    void IList<T>.Insert(int index, T item)
    {
        lock (SyncRoot)
        {
            _items.Insert(index, item);
        }
    }

    void IList<T>.RemoveAt(int index)
    {
        lock (SyncRoot)
        {
            _items.RemoveAt(index);
        }
    }

    T IList<T>.this[int index]
    {
        get
        {
            lock (SyncRoot)
            {
                return _items[index];
            }
        }
        set
        {
            lock (SyncRoot)
            {
                _items[index] = value;
            }
        }
    }

    void ICollection<T>.Add(T item)
    {
        lock (SyncRoot)
        {
            _items.Add(item);
        }
    }

    void ICollection<T>.Clear()
    {
        lock (SyncRoot)
        {
            _items.Clear();
        }
    }

    bool ICollection<T>.Contains(T item)
    {
        lock (SyncRoot)
        {
            return _items.Contains(item);
        }
    }

    void ICollection<T>.CopyTo(T[] array, int arrayIndex)
    {
        lock (SyncRoot)
        {
            _items.CopyTo(array, arrayIndex);
        }
    }

    int ICollection<T>.Count
    {
        get
        {
            lock (SyncRoot)
            {
                return _items.Count;
            }
        }
    }

    bool ICollection<T>.IsReadOnly
    {
        get { return false; }
    }

    bool ICollection<T>.Remove(T item)
    {
        lock (SyncRoot)
        {
            return _items.Remove(item);
        }
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        lock (SyncRoot)
        {
            return new SynchronizedEnumerator<T>(SyncRoot, _items.GetEnumerator());
        }
    }

    /// <summary>
    /// When T is a reference type, null fails the is-T test and throws here, while
    /// ICollection&lt;T&gt;.Add accepts null.
    /// </summary>
    public int Add(object value)
    {
        // The type check runs before the lock, so a wrong type throws an ArgumentException and
        // leaves the list unchanged.
        if (!(value is T))
            throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

        lock (SyncRoot)
        {
            _items.Add((T)value);
            // Read under the same lock as the Add, so this is the new item's index: adding to a
            // list of 3 returns 3.
            return _items.Count - 1;
        }
    }

    public bool Contains(object value)
    {
        if (!(value is T))
            throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

        lock (SyncRoot)
        {
            return _items.Contains((T)value);
        }
    }

    public int IndexOf(object value)
    {
        if (!(value is T))
            throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

        lock (SyncRoot)
        {
            return _items.IndexOf((T)value);
        }
    }

    public void Insert(int index, object value)
    {
        if (!(value is T))
            throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

        lock (SyncRoot)
        {
            _items.Insert(index, (T)value);
        }
    }

    public bool IsFixedSize
    {
        get { return false; }
    }

    /// <summary>
    /// Unlike RemoveItem, this reports nothing when the value is absent.
    /// </summary>
    public void Remove(object value)
    {
        if (!(value is T))
            throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

        lock (SyncRoot)
        {
            _items.Remove((T)value);
        }
    }

    object IList.this[int index]
    {
        get
        {
            lock (SyncRoot)
            {
                return _items[index];
            }
        }
        set
        {
            if (!(value is T))
                throw new ArgumentException(string.Format(ResourceText.bx(-2086580642), typeof(T).Name));

            lock (SyncRoot)
            {
                _items[index] = (T)value;
            }
        }
    }

    /// <summary>
    /// The array must cast to T[]; if it doesn't, the cast throws InvalidCastException before any
    /// element is copied.
    /// </summary>
    public void CopyTo(Array array, int index)
    {
        lock (SyncRoot)
        {
            _items.CopyTo((T[])array, index);
        }
    }
}

#endregion
