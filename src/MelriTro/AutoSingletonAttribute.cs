/*
 * Defines an attribute, at most one per class, that carries an auto-create flag and a resource
 * path whose default is the empty string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MelriTro
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class AutoSingletonAttribute : Attribute
    {
        public bool autoCreate;
        //资源路径，用于动态加载
        public string resPath;
        public AutoSingletonAttribute(bool _autoCreate, string _resPath = "")
        {
            this.autoCreate = _autoCreate;
            this.resPath = _resPath;
        }
    }
}
