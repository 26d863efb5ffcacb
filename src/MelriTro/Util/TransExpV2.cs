/*
 * Deep-copies an object graph by reflection. Null, strings and value types come back as they are,
 * and arrays are cloned with each element deep-copied. Any other object is shallow-cloned, then
 * every instance field of its type and base types is replaced by a deep copy.
 */
using System;
using System.Reflection;

namespace MelriTro.Util
{
    public class TransExpV2
    {
        /// <summary>
        /// MemberwiseClone is protected on object, so it is reached through reflection to clone
        /// objects of any type.
        /// </summary>
        private static MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// 深拷贝：逐个字段（含私有和父类的）递归复制，字符串和值类型直接沿用
        /// </summary>
        public static object DeepCopy(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsValueType)
            {
                return obj;
            }
            if (obj is Array array)
            {
                // Clone keeps the element type and length; the loop then replaces each slot with a
                // deep copy of that element.
                Array copyArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    copyArray.SetValue(DeepCopy(array.GetValue(i)), i);
                }
                return copyArray;
            }
            object copy = memberwiseClone.Invoke(obj, null);
            // Walking BaseType with DeclaredOnly reaches private fields of base classes, which
            // GetFields on the derived type alone would miss.
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Each field value is copied separately, so one object referenced by two
                    // fields becomes two distinct copies.
                    field.SetValue(copy, DeepCopy(field.GetValue(obj)));
                }
            }
            return copy;
        }
    }
}
