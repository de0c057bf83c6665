// UI language and the Russian texts; the English ones are written where they are used.
public static class Lang
{
    /// <summary>
    /// EN by default. Callers compare this with Language.RU and otherwise use an English literal
    /// written where the text is shown.
    /// </summary>
    public static Language Selected = Language.EN;

    /// <summary>
    /// CasePanel shows this when no gun is left unowned.
    /// </summary>
    public const string AllWeaponsOwnedRU = "У вас уже есть всё оружие";
    public const string BadInternetCoccnectionRU = "Плохая связь. Попробуйте ещё раз";
    public const string BotsCountRU = "Боты: ";
    public const string CreateRU = "СОЗДАТЬ";
    public const string DisconnectRU = "Выйти";
    public const string EnterRU = "ВОЙТИ";
    /// <summary>
    /// SkinShop shows this for a skin that is owned but not equipped.
    /// </summary>
    public const string EquipBTNRU = "Надеть";
    /// <summary>
    /// SkinShop shows this for the equipped skin.
    /// </summary>
    public const string EquipedBTNRU = "Надето";
    public const string ErrorLoginPasswordRU = "Логин и пароль не могут содержать ПРОБЕЛ и символы: / \\ & $ # ~ `";
    public const string FraggedRU = "Убит";
    public const string HeadshotRU = "В голову";
    public const string KickRU = "Выгнать";
    /// <summary>
    /// The text has spaces on both sides.
    /// </summary>
    public const string KilledRU = " убил ";
    public const string MaxRU = "Максимум";
    public const string ModeRU = "Режим игры: ";
    public const string NoneRU = "Нет";
    public const string PasswRU = "Пароль:";
    public const string PauseRU = "Пауза";
    public const string PlayersCountRU = "Игроки: ";
    public const string PressRefreshRU = "Список устарел. Нажмите ОБНОВИТЬ";
    public const string PromotedRU = "Новое звание!";
    /// <summary>
    /// The text starts with a space.
    /// </summary>
    public const string PromotedToRU = " получил звание ";
    public const string RefreshRU = "ОБНОВИТЬ";
    public const string ResumeRU = "Продолжить";
    public const string RoomDisconnectedRU = "Связь с комнатой потеряна";
    public const string SoldierEnterRU = "Боец, назови своё имя";
    public const string SpawnRU = "Вызвать";
    public const string SuicideRU = "Самоуничтожение";
    public const string UsernameRU = "Имя:";
    public const string VersionOutdateRU = "Версия устарела. Скачайте новую из магазина.";
    public const string ZombieCountRU = "Зомби: ";
}
