/*
 * Gives a MonoBehaviour type one shared instance. The Instance getter first uses a scene object of
 * type T. If none exists and AutoSingleton allows it, the getter creates one, then keeps it
 * through scene loads. Awake destroys any later object whose Instance is a different component.
 */
using System;
using UnityEngine;

namespace MelriTro
{
    /// <summary>
    /// Scene instance first; otherwise created as [AutoSingleton] says. Kept across scene loads.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // Runs only while the cache is empty; a destroyed instance compares equal to
                    // null, so lookup is tried again.
                    instance = FindObjectOfType<T>();
                    AutoSingletonAttribute auto = (AutoSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(AutoSingletonAttribute));
                    if (instance == null && auto != null && auto.autoCreate)
                    {
                        // 有资源路径就加载预制体，否则新建空物体
                        GameObject go = auto.resPath == "" ? new GameObject(typeof(T).Name) : (GameObject)Instantiate(Resources.Load(auto.resPath));
                        instance = go.GetComponent<T>();
                        if (instance == null)
                        {
                            instance = go.AddComponent<T>();
                        }
                    }
                    if (instance != null)
                    {
                        // Found or created, the instance survives scene loads.
                        DontDestroyOnLoad(instance.gameObject);
                    }
                }
                return instance;
            }
        }

        protected void Awake()
        {
            // 重新加载场景时多出来的实例销毁
            if (Instance != this)
            {
                // Destroys the whole GameObject, not only this component.
                Destroy(gameObject);
            }
        }
    }
}
