using UnityEngine;
using UnityEngine.UI;

// The soldier skins: UpdateInfo writes each SkinItem's state into the Text under it and, as the shop lines do,
// shows its BuyButton while not owned and its EquipButton while owned but not equipped.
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
            bool owned = skin.CheckByed(), equipped = owned && skin.CheckEqiped();
            Show(skin, "BuyButton", !owned);
            Show(skin, "EquipButton", owned && !equipped);
            string state;
            if (!owned)
                state = skin.cost + (skin.cur == Currency.Crystals ? " CR" : " $");
            else if (equipped)
                state = ru ? Lang.EquipedBTNRU : "Equiped";
            else
                state = ru ? Lang.EquipBTNRU : "Equip";
            skin.GetComponentInChildren<Text>().text = skin.Name + " - " + state;
        }
    }

    static void Show(SkinItem skin, string button, bool shown)
    {
        Transform b = skin.transform.Find(button);
        if (b)
            b.gameObject.SetActive(shown);
    }
}
