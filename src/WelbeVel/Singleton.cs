using UnityEngine;

namespace WelbeVel
{
    /// <summary>
    /// The first instance is kept across scene loads and answers Instance; later copies destroy
    /// their object.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
            Ini();
        }

        /// <summary>
        /// Sets up the instance that is kept.
        /// </summary>
        protected virtual void Ini()
        {
        }
    }
}
