using UnityEngine;
using UnityEngine.UI;

// A map entry: Lobby's maps for quick play, ServerPanel's map list.
public class mapItem : MonoBehaviour
{
    public Text Name;
    public RawImage MapImage;
    public string levelToLoad;
    public GameModes[] AllowGameModes = new GameModes[0];
    public bool selected;

    // The map button: choose this map for the room to create.
    public void Select()
    {
        ServerPanel.Instance.SelectMap(this);
    }
}
