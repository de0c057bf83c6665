using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIElement : MonoBehaviour
{
    public string Name = string.Empty;
    public RawImage icon;
    // A panel's script sits on an active object (so Awake sets Instance); InitPanel/ClosePanel show/hide `panel` when set, else the script's own object.
    public GameObject panel;

    public virtual void InitPanel()
    {
        (panel != null ? panel : gameObject).SetActive(true);
    }

    public virtual void ClosePanel()
    {
        (panel != null ? panel : gameObject).SetActive(false);
    }

    public virtual void UpdateInfo()
    {
    }

    // Removes the list's items (the shops' dialog and preview lines).
    protected static void Clear(List<GameObject> items)
    {
        foreach (GameObject o in items)
            if (o)
                Destroy(o);
        items.Clear();
    }
}
