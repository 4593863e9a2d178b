/*
 * Copies settings from one component to another of the same type by reflection, properties first
 * and then fields.
 */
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
    /// (その型で宣言されたものだけ)
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        // DeclaredOnly limits the copy to members declared on T itself, so members inherited from
        // its base classes are not touched.
        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        foreach (PropertyInfo prop in typeof(T).GetProperties(flags))
        {
            // Properties without a public setter are skipped; every public field is copied.
            if (prop.GetSetMethod() != null)
            {
                prop.SetValue(comp, prop.GetValue(other));
            }
        }
        foreach (FieldInfo field in typeof(T).GetFields(flags))
        {
            field.SetValue(comp, field.GetValue(other));
        }
        return comp as T;
    }
}
