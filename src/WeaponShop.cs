/*
 * Builds the weapon shop's rows of ShopItem copies from Lobby's guns. InitPanel previews the gun
 * whose CheckEqiped is true (the last one when several are), else the first. The dialog methods
 * fill DialogContent with every gun, or with one weapon's add-ons of a single type. Each rebuild
 * destroys the rows held in previewItems or dialogItems before new ones are made, and every
 * preview also closes the dialog. A type's add-ons come from the weapon's GameObject arrays, and
 * skins come from the weapon's and Lobby's skin lists.
 */
using System.Collections.Generic;
using UnityEngine;

// The weapon shop: the preview shows a weapon with one slot per add-on type (its equipped or previewed
// add-on, else a "None" slot); the dialog lists the weapons, or the add-ons of one type after a "None" slot.
public class WeaponShop : UIElement
{
    public ShopItem ItemPrefab;
    public GameObject PreviewContent;
    public GameObject Dialog;
    public GameObject DialogContent;

    /// <summary>
    /// These hold the rows AddItem made, so that Clear can destroy them before the next rebuild and
    /// rows never pile up under the content objects.
    /// </summary>
    private List<GameObject> previewItems = new List<GameObject>();
    private List<GameObject> dialogItems = new List<GameObject>();

    public static WeaponShop Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        base.InitPanel();
        // guns needs at least one weapon, since guns[0] is the fallback when none is equipped.
        wepItem shown = Lobby.Instance.guns[0];
        foreach (wepItem gun in Lobby.Instance.guns)
            if (gun.CheckEqiped())
                shown = gun;
        PreviewWep(shown);
    }

    public void SelectWepDialog()
    {
        Clear(dialogItems);
        // Gun rows have a null Upgrade, and AttachType.sight only fills EmptyUpgradeType.
        foreach (wepItem gun in Lobby.Instance.guns)
            AddItem(dialogItems, DialogContent, gun, null, AttachType.sight, false);
        Dialog.SetActive(true);
    }

    public void SelectUpgradeDialog(wepItem wep, AttachType type)
    {
        Clear(dialogItems);
        // The first row is the "None" slot: a null upgrade, with its Name set to the type's enum
        // name, e.g. "barrel".
        AddItem(dialogItems, DialogContent, wep, null, type, false).Name = type.ToString();
        foreach (attachItem upgrade in Attachments(wep, type))
            AddItem(dialogItems, DialogContent, wep, upgrade, type, false);
        Dialog.SetActive(true);
    }

    public void PreviewWep(wepItem wep)
    {
        Preview(wep, null);
    }

    public void PreviewUpgrade(attachItem upgrade, wepItem wep)
    {
        Preview(wep, upgrade);
    }

    public void PreviewSkin(attachItem skin, wepItem wep)
    {
        Preview(wep, skin);
    }

    void Preview(wepItem wep, attachItem shown)
    {
        Dialog.SetActive(false);
        Clear(previewItems);
        // The weapon heads the preview, and every preview row is marked Selected.
        AddItem(previewItems, PreviewContent, wep, null, AttachType.sight, true);
        foreach (AttachType type in System.Enum.GetValues(typeof(AttachType)))
        {
            List<attachItem> all = Attachments(wep, type);
            // A type the weapon offers nothing for gets no slot at all.
            if (all.Count == 0)
                continue;
            // The previewed add-on fills its own type's slot, and every other slot shows the first
            // add-on CheckEqiped reports for this weapon, or null; e.g. previewing a barrel keeps
            // the equipped sight in the sight slot.
            attachItem slot = shown && shown.type == type ? shown : all.Find(a => a.CheckEqiped(wep));
            ShopItem item = AddItem(previewItems, PreviewContent, wep, slot, type, true);
            // A null slot becomes the "None" row, named after its type.
            if (!slot)
                item.Name = type.ToString();
        }
        Debug.Log("Weapon shop shows " + wep.displayName + (shown ? " with " + shown.displayName : string.Empty));
    }

    List<attachItem> Attachments(wepItem wep, AttachType type)
    {
        List<attachItem> list = new List<attachItem>();
        // Skins are merged as attachItem lists: the weapon's own skins first, then Lobby's skins
        // for all weapons.
        if (type == AttachType.skin)
        {
            list.AddRange(wep.customSkins);
            list.AddRange(Lobby.Instance.customSkinsAllWep);
            return list;
        }
        // Any type other than sight, barrel or gear (skin has already returned) reads
        // magazineAttachments.
        GameObject[] objects = type == AttachType.sight ? wep.sightAttachments : type == AttachType.barrel ? wep.barrelAttachments
            : type == AttachType.gear ? wep.gearAttachments : wep.magazineAttachments;
        // Objects without an attachItem component are skipped.
        foreach (GameObject o in objects)
            if (o.GetComponent<attachItem>())
                list.Add(o.GetComponent<attachItem>());
        return list;
    }

    ShopItem AddItem(List<GameObject> items, GameObject content, wepItem wep, attachItem upgrade, AttachType type, bool selected)
    {
        // The copy is parented under content, and each row is recorded in items so the next Clear
        // removes it.
        GameObject o = Instantiate(ItemPrefab.gameObject, content.transform);
        items.Add(o);
        ShopItem item = o.GetComponent<ShopItem>();
        item.Wep = wep;
        item.Upgrade = upgrade;
        item.EmptyUpgradeType = type;
        item.Selected = selected;
        return item;
    }
}
