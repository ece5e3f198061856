/*
 * Marks a clickable scene object with a category and forwards its click and hover events to the
 * shared Game instance, which answers by category.
 */
using UnityEngine;

public class Interactive : MonoBehaviour {
    public enum Category { Upgrade, Door, Kid, Mom }
    public string id;
    public Category category;
    public RectTransform rectTransform { get; set; }

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    public void OnClicked() {
        Game.instance.OnInteractiveClicked(this);
    }

    public void OnHover(bool hover) {
        Game.instance.OnInteractiveHovered(this, hover);
    }
}
