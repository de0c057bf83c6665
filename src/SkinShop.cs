using UnityEngine;
using UnityEngine.UI;

// The soldier skins: UpdateInfo writes each SkinItem's state into the Text under it.
public class SkinShop : UIElement
{
    public SkinItem[] Skins = new SkinItem[0];

    public static SkinShop Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public override void InitPanel()
    {
        base.InitPanel();
        UpdateInfo();
    }

    public override void UpdateInfo()
    {
        bool ru = Lang.Selected == Language.RU;
        foreach (SkinItem skin in Skins)
        {
            string state;
            if (!skin.CheckByed())
                state = skin.cost + (skin.cur == Currency.Crystals ? " CR" : " $");
            else if (skin.CheckEqiped())
                state = ru ? Lang.EquipedBTNRU : "Equiped";
            else
                state = ru ? Lang.EquipBTNRU : "Equip";
            skin.GetComponentInChildren<Text>().text = skin.Name + " - " + state;
        }
    }
}
