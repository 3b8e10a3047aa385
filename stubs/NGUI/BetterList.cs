// Stand-in for NGUI's BetterList<T>: a growable array with a public buffer and a stable Sort(CompareFunc).
using System.Collections.Generic;

public class BetterList<T>
{
    public delegate int CompareFunc(T left, T right);

    public T[] buffer = new T[8];
    public int size = 0;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    void Grow()
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
    }

    public void Add(T item)
    {
        Grow();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        Grow();
        System.Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        ++size;
    }

    public int IndexOf(T item)
    {
        for (int i = 0; i < size; ++i) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
        return -1;
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    /// <summary>
    /// This stub does not check the index, unlike NGUI's BetterList, whose RemoveAt does nothing
    /// when the index is outside 0 to size - 1.
    /// </summary>
    public void RemoveAt(int index)
    {
        --size;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void Clear()
    {
        System.Array.Clear(buffer, 0, size);
        size = 0;
    }

    public T[] ToArray()
    {
        T[] a = new T[size];
        System.Array.Copy(buffer, a, size);
        return a;
    }

    // Insertion sort: items the comparer calls equal keep their order.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; ++i)
        {
            T item = buffer[i];
            int j = i - 1;
            while (j >= 0 && comparer(buffer[j], item) > 0)
            {
                buffer[j + 1] = buffer[j];
                --j;
            }
            buffer[j + 1] = item;
        }
    }
}
