/*
 * Pool of components cloned from a template: the template is deactivated and kept as the source,
 * new items duplicate its GameObject, and hideAll deactivates items from an index.
 */
using UnityEngine;

public class PoolGameObjects<T> : Pool<T> where T: Component {

    private T m_Template;

    public PoolGameObjects(T template) : base(null) {
        m_Template = template;
        m_Template.gameObject.SetActive(false);
        m_CreateCallback = createItem;
    }

    private T createItem() {
        return Utils.duplicate(m_Template.gameObject).GetComponent<T>();
    }

    public void hideAll(int startIndex = 0) {
        for(int i = startIndex; i < items.Count; i++) {
            if (items[i].gameObject.activeSelf)
                items[i].gameObject.SetActive(false);
        }
    }
}
