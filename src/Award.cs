using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One award entry. State is derived from GetPrize and the PlayerPrefs counter named by
/// ConditionNameGetPrize: locked, claimable, or claimed.
/// </summary>
public class Award : MonoBehaviour {

    public Award BaseAward; // Для использования в других окнах призов

    [Space(6)]
    public Text NameAwardField; //Поле с именем награды
    public Text CostAwardField; //Поле с размером приза награды

    public string NameAwardEN;
    public string NameAwardRU;

    public string DescriptionAwardEN;
    public string DescriptionAwardRU;

    public RawImage AwardIcon;
    public RawImage CrystalIcon;
    public RawImage GoldIcon;
    public RawImage DoneIcon;

    public string ConditionNameGetPrize = string.Empty; // Для проверки условия получения приза
    public int ConditionValueGetPrize = 0;

    public Currency PrizeCurrency; // Тип валюты приза
    public int Prize; // Приз. 
    public bool GetPrize = false;  // Получен ли приз

    public GameObject GetPrizePrefab; // Префаб объекта, вызывающегося при взятии приза

    void Start()
    {
                    
    }

    /// <summary>
    /// Заполним параметры из префаба - т.е. из сцены AwardsPanel, иначе до этого скрипт не работает
    /// </summary>
    public void FillParams()
    {
        //Взяли ссылку, для создания нового объекта со всеми нужными данными
        AwardIcon.texture = BaseAward.AwardIcon.texture;

        // Copies every field InitAward and CheckAwardPrize read, so those calls must stay after
        // the copy. BaseAward and both icon textures must be assigned or this throws.
        ConditionNameGetPrize = BaseAward.ConditionNameGetPrize;
        ConditionValueGetPrize = BaseAward.ConditionValueGetPrize; 
        PrizeCurrency = BaseAward.PrizeCurrency; 
        Prize = BaseAward.Prize; 
        GetPrize = BaseAward.GetPrize;
        NameAwardEN = BaseAward.NameAwardEN;
        NameAwardRU = BaseAward.NameAwardRU;
        DescriptionAwardEN = BaseAward.DescriptionAwardEN;
        DescriptionAwardRU = BaseAward.DescriptionAwardRU;

        InitAward();
    }

    void InitAward() {
        // Any currency other than Bucks is shown with the crystal icon, matching the
        // AddIronCrystal branch when claiming.
        if (PrizeCurrency == Currency.Bucks)
        {
            GoldIcon.gameObject.SetActive(true);
            CrystalIcon.gameObject.SetActive(false);
        }
        else
        {
            GoldIcon.gameObject.SetActive(false);
            CrystalIcon.gameObject.SetActive(true);
        }

        CostAwardField.text = "+" + Prize;

        CheckAwardPrize();
    }

    void FillTextAlreadyGetAward() {
        if (Lang.Selected == Language.RU)
        {
            NameAwardField.text = NameAwardRU;
        }
        else
        {
            NameAwardField.text = NameAwardEN;
        }        
    }
    void FillTextNoGetAward()
    {
        if (Lang.Selected == Language.RU)
        {
            NameAwardField.text = NameAwardRU + " - " + DescriptionAwardRU; 
        }
        else
        {
            NameAwardField.text = NameAwardEN + " - " + DescriptionAwardEN; 
        }
    }

    void FillTextGetAward() {
        if (Lang.Selected == Language.RU)
        {
            NameAwardField.text = NameAwardRU + " - ЗАБРАТЬ!"; 
        }
        else
        {
            NameAwardField.text = NameAwardEN + " - TAKE!"; 
        }

        // DoneIcon needs an Animator with a bool parameter named "Animate".
        DoneIcon.GetComponent<Animator>().SetBool("Animate", true);
    }

    public int CheckAward() {
        // Returns 1 when claimable, 2 when claimed and the condition is still met, 0 otherwise.
        // PlayerPrefs.GetInt returns 0 for a missing key, so a ConditionValueGetPrize of 0 or less
        // counts as met even before the counter exists.
        if (!GetPrize && PlayerPrefs.GetInt(ConditionNameGetPrize) >= ConditionValueGetPrize)
        {
            return 1;
        }
        else if (GetPrize && PlayerPrefs.GetInt(ConditionNameGetPrize) >= ConditionValueGetPrize)
        {
            return 2;
        }
        else
            return 0;
    }

    void CheckAwardPrize()
    {
        // Shown by default; only the locked branch hides it again, so the claimable and claimed
        // states both keep it visible.
        DoneIcon.gameObject.SetActive(true);

        if (!GetPrize) {
            if (PlayerPrefs.GetInt(ConditionNameGetPrize) >= ConditionValueGetPrize)
            {
                //Если наш параметр доволон выполнен и мы заходим - то мы можем взять награду
                GetComponent<Button>().interactable = true;
                FillTextGetAward();
            }
            else
            {
                //Если вы не выполнили задание - то нет возможность взять награду
                DoneIcon.gameObject.SetActive(false);
                GetComponent<Button>().interactable = false;
                FillTextNoGetAward();
            }
        }
        else {
            //Если мы уже забрали награду - то скрипетс елает ненажимаемым
            GoldIcon.gameObject.SetActive(false);
            CrystalIcon.gameObject.SetActive(false);

            CostAwardField.text = string.Empty;

            FillTextAlreadyGetAward();
            GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// GetPrize is set before CheckAwardPrize so the button turns non-interactable at once, before
    /// the reward is credited.
    /// </summary>
    public void GetPrizeItself() {
        //Награда получена
        GetPrize = true;

        //Обновим данные
        CheckAwardPrize();

        //Вывод анимации для набора очков
        if (GetPrizePrefab)
        {
            // The parent is set in Instantiate and again with SetParent(false), so the effect
            // keeps its local layout inside the window.
            GameObject o = Instantiate(GetPrizePrefab, AwardsPanel.Instance.AwardWindow.transform);
            //Установим родитель на наше окно, префабом ещё не вышло проставить.
            o.transform.SetParent(AwardsPanel.Instance.AwardWindow.transform, false);

            //Выведем на префаб данные награды
            o.transform.GetChild(0).GetComponent<Text>().text = "+" + Prize;

            if (PrizeCurrency == Currency.Bucks)
            {
                o.transform.GetChild(1).gameObject.SetActive(true);
                o.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                o.transform.GetChild(1).gameObject.SetActive(false);
                o.transform.GetChild(2).gameObject.SetActive(true);
            }

            // The effect is removed 0.6 seconds after it is spawned.
            Destroy(o, 0.6f);
        }

        //Сохраняем состояние получения награды для данного иконки
        AwardsPanel.Instance.SetAwardCollected(NameAwardEN);

        StartCoroutine(PFab.Instance.SetPlayerStats(0));

        //Обновим данные
        if (PrizeCurrency == Currency.Bucks)
        {
            PFab.Instance.AddBucs(Prize);
        }
        else
        {
            PFab.Instance.AddIronCrystal(Prize);
        }
    }
}
