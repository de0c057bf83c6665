/*
 * Spawns chunks around the origin at start. When a multiplayer client connects with position
 * tracking enabled, it starts a coroutine that waits one frame at a time until Engine.BlokyNetwork
 * is set.
 */
using UnityEngine;
using System.Collections;

public class ChunkLoader : MonoBehaviour
{
    Index LastPos;
    Index currentPos;
    float MyTime;

    // Use this for initialization
    void Start()
    {
        ChunkManager.SpawnChunks(0, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnConnectedToServer()
    {
        if (Engine.EnableMultiplayer && Engine.MultiplayerTrackPosition)
        {
            // The coroutine is started by name, so the string must match the method name.
            StartCoroutine("InitialPositionAndRangeUpdate");
        }
    }

    IEnumerator InitialPositionAndRangeUpdate()
    {
        while (Engine.BlokyNetwork == null)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
