/*
 * Index-addressed pool: getItem returns the stored item at an index or, past the end, creates one
 * through the callback and appends it, so callers request indexes upward from zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool<T> {

    public delegate T CreateCallback();

    private List<T> m_Items;
    private T m_Template;
    protected CreateCallback m_CreateCallback;

    public Pool(CreateCallback createCallback) {
        m_Items = new List<T>();
        m_CreateCallback = createCallback;
    }

    public List<T> items { get { return m_Items; } }

    public T getItem(int index) {
        T item;
        if (items.Count > index) {
            item = items[index];
        } else {
            item = m_CreateCallback();
            items.Add(item);
        }

        return item;
    }
    
}
