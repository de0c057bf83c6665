// The add-currency offer, opened by InitPanel when a price is above the balance.
public class AddMoneyPanel : UIElement
{
    public float ShowTimer;
    public int ShowX5Timer;

    public static AddMoneyPanel Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
