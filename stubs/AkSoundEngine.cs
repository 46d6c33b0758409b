// Stand-in for the Wwise sound engine's AkSoundEngine, which the game ships: it plays nothing, and keeps
// each event it is sent with the GameObject it was sent for.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<KeyValuePair<uint, GameObject>> postedEvents = new List<KeyValuePair<uint, GameObject>>();

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        postedEvents.Add(new KeyValuePair<uint, GameObject>(in_eventID, in_gameObjectID));
        return (uint)postedEvents.Count;
    }
}
