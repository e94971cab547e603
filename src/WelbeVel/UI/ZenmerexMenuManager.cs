using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// The menu scene's manager; Instance is set while one is loaded.
    /// </summary>
    public class ZenmerexMenuManager : MonoBehaviour
    {
        public static ZenmerexMenuManager Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
