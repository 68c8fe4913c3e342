// Stand-in for the platform's analytics gateway (an outside service): it only logs the event.
using UnityEngine;

public class PlatformGateway
{
    public void SendEvent(string evt, params object[] args)
    {
        Debug.Log("[platform] " + evt + " " + string.Join(",", args));
    }
}
