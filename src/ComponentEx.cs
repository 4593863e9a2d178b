using System.Reflection;
using UnityEngine;

//====================================================
//[共通]Component拡張(ComponentEx)
//概要:同じ種類のコンポーネントの設定を写す
//====================================================

public static class ComponentEx
{
    /// <summary>
    /// otherの書き込めるpublicなフィールドとプロパティをこちらに写す
    /// (Componentより下で宣言されたものだけ。書き込めないものは飛ばす)
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        for (System.Type type = typeof(T); type != null && type != typeof(Component)
            && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (PropertyInfo prop in type.GetProperties(flags))
            {
                if (prop.GetSetMethod() == null || prop.GetGetMethod() == null || prop.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                try
                {
                    prop.SetValue(comp, prop.GetValue(other));
                }
                catch (TargetInvocationException) { }
            }
            foreach (FieldInfo field in type.GetFields(flags))
            {
                if (field.IsInitOnly || field.IsLiteral)
                {
                    continue;
                }
                field.SetValue(comp, field.GetValue(other));
            }
        }
        return comp as T;
    }
}
