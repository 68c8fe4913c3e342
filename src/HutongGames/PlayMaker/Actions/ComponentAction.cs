using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Base for actions that work on one component of a target GameObject. The component is looked
    /// up once per target and kept, and the typed accessors give the views the game's actions use.
    /// </summary>
    public abstract class ComponentAction<T> : FsmStateAction where T : Component
    {
        protected GameObject cachedGameObject;
        protected T cachedComponent;

        protected Rigidbody2D rigidbody2d
        {
            get { return cachedComponent as Rigidbody2D; }
        }

        protected Collider2D collider2D
        {
            get { return cachedComponent as Collider2D; }
        }

        protected Avatar avatar
        {
            get { return cachedComponent as Avatar; }
        }

        protected Role role
        {
            get { return cachedComponent as Role; }
        }

        protected BattleObject battleObject
        {
            get { return cachedComponent as BattleObject; }
        }

        protected GameScene gameScene
        {
            get { return cachedComponent as GameScene; }
        }

        protected Spine.Unity.SkeletonAnimation skeletonAnimation
        {
            get { return cachedComponent as Spine.Unity.SkeletonAnimation; }
        }

        /// <summary>
        /// Caches go and its T. A new target, or a cached component that was destroyed, is looked up
        /// again. Returns false when go is null or has no T.
        /// </summary>
        protected bool UpdateCache(GameObject go)
        {
            if (go == null)
            {
                return false;
            }

            if (cachedComponent == null || cachedGameObject != go)
            {
                cachedGameObject = go;
                cachedComponent = go.GetComponent<T>();
                if (cachedComponent == null)
                {
                    Debug.LogWarning("Missing component: " + typeof(T).FullName + " on: " + go.name);
                }
            }

            return cachedComponent != null;
        }
    }
}
