// Stand-in for PlayMaker (HutongGames.PlayMaker.Actions): ActionHelpers and the 2D trigger kinds.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum Trigger2DType
    {
        OnTriggerEnter2D,
        OnTriggerStay2D,
        OnTriggerExit2D
    }
}

namespace HutongGames.PlayMaker.Actions
{
    public static class ActionHelpers
    {
        // Empty when the owner can receive 2D trigger messages, otherwise the problem.
        public static string CheckOwnerPhysics2dSetup(GameObject gameObject)
        {
            if (gameObject == null) return string.Empty;
            if (gameObject.GetComponent<Collider2D>() == null && gameObject.GetComponent<Rigidbody2D>() == null)
            {
                return "Owner needs a Collider2D or a Rigidbody2D to get 2D trigger events.";
            }
            return string.Empty;
        }
    }
}
