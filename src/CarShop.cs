/*
 * Runs the car shop from Lobby.Instance.Cars. InitPanel previews the last equipped car, or Cars[0]
 * if none is equipped. Preview keeps one showroom copy at CarPoint and replaces it only when the
 * car changes. It reapplies upgrades, puts on a previewed upgrade, and rebuilds the preview rows:
 * the car first, then one slot per upgrade type the car has. The dialogs refill DialogContent and
 * show Dialog; Preview hides it again. Every row is a copy of ItemPrefab tracked in a list so the
 * next rebuild clears it.
 */
using System.Collections.Generic;
using UnityEngine;

// The car shop: the preview shows a car with one slot per upgrade type (its equipped or previewed upgrade,
// else a "None" slot) and a copy of the car at CarPoint wearing them; the dialog lists the cars, or the
// upgrades of one type after a "None" slot.
public class CarShop : UIElement
{
    public ShopCarItem ItemPrefab;
    public GameObject PreviewContent;
    public GameObject Dialog;
    public GameObject DialogContent;
    public Transform CarPoint;

    private List<GameObject> previewItems = new List<GameObject>();
    private List<GameObject> dialogItems = new List<GameObject>();
    private NetworkCar previewCar;

    public static CarShop Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        base.InitPanel();
        // An empty Cars array throws here. If several cars report equipped, the last one wins.
        NetworkCar shown = Lobby.Instance.Cars[0];
        foreach (NetworkCar car in Lobby.Instance.Cars)
            if (car.CheckCarEqiped())
                shown = car;
        PreviewCar(shown);
    }

    public void SelectCarDialog()
    {
        Clear(dialogItems);
        foreach (NetworkCar car in Lobby.Instance.Cars)
            AddItem(dialogItems, DialogContent, car, null, CarAttachType.Weapoon, false);
        Dialog.SetActive(true);
    }

    public void SelectUpgradeDialog(NetworkCar car, CarAttachType type)
    {
        Clear(dialogItems);
        // The first row is the empty slot for this type, labelled with the type name (for example
        // "Engine"). The type's upgrades follow.
        AddItem(dialogItems, DialogContent, car, null, type, false).Name = type.ToString();
        foreach (attachCarItem upgrade in car.AllAwalAttachments)
            if (upgrade.type == type)
                AddItem(dialogItems, DialogContent, car, upgrade, type, false);
        Dialog.SetActive(true);
    }

    public void PreviewCar(NetworkCar car)
    {
        Preview(car, null);
    }

    public void PreviewUpgrade(NetworkCar car, attachCarItem upgrade)
    {
        Preview(car, upgrade);
    }

    void Preview(NetworkCar car, attachCarItem shown)
    {
        Dialog.SetActive(false);
        // The same car keeps its existing copy, so switching upgrades does not rebuild the model.
        if (previewCar == null || previewCar.prefabName != car.prefabName)
        {
            if (previewCar != null)
                Destroy(previewCar.gameObject);
            previewCar = Instantiate(car.gameObject, CarPoint).GetComponent<NetworkCar>();
            // A showroom copy: its driving and battle scripts stay off.
            foreach (MonoBehaviour b in previewCar.GetComponentsInChildren<MonoBehaviour>())
                b.enabled = false;
        }
        // Equipped upgrades are reapplied on every preview before the previewed one is put on by
        // its object name.
        previewCar.ApplyUpgrades(previewCar);
        if (shown != null)
            previewCar.GetComponent<attachCarMan>().setAttach(shown.name);
        Clear(previewItems);
        // The top row is the car itself, marked Selected.
        AddItem(previewItems, PreviewContent, car, null, CarAttachType.Weapoon, true);
        foreach (CarAttachType type in System.Enum.GetValues(typeof(CarAttachType)))
        {
            attachCarItem[] all = System.Array.FindAll(car.AllAwalAttachments, u => u.type == type);
            // Types for which the car has no upgrades get no slot at all.
            if (all.Length == 0)
                continue;
            // The previewed upgrade fills its own type's slot. Other types show their first
            // equipped upgrade, or null. For example, previewing an Engine upgrade shows it under
            // Engine while Life keeps the equipped one.
            attachCarItem slot = shown != null && shown.type == type ? shown : System.Array.Find(all, u => car.CheckCarUpgradeEqiped(car, u));
            ShopCarItem item = AddItem(previewItems, PreviewContent, car, slot, type, true);
            // An empty slot is labelled with its type name.
            if (slot == null)
                item.Name = type.ToString();
        }
        Debug.Log("Car shop shows " + car.displayName + (shown != null ? " with " + shown.displayName : string.Empty));
    }

    /// <summary>
    /// Every row goes into the given list so that Clear can destroy it on the next rebuild.
    /// </summary>
    ShopCarItem AddItem(List<GameObject> items, GameObject content, NetworkCar car, attachCarItem upgrade, CarAttachType type, bool selected)
    {
        GameObject o = Instantiate(ItemPrefab.gameObject, content.transform);
        items.Add(o);
        ShopCarItem item = o.GetComponent<ShopCarItem>();
        item.car = car;
        item.Upgrade = upgrade;
        item.EmptyUpgradeType = type;
        item.Selected = selected;
        return item;
    }
}
