// The "rate the game" request, opened by Lobby.updateRank.
public class LikeGame : UIElement
{
    public static LikeGame Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
