// Stand-in for the UniRx library, written from its callers: AddTo disposes a subscription when its
// object is destroyed, through a small hidden behaviour added to the GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            var holder = gameObject.GetComponent<DisposeOnDestroy>();
            if (holder == null) holder = gameObject.AddComponent<DisposeOnDestroy>();
            holder.list.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            return disposable.AddTo(gameObjectComponent.gameObject);
        }
    }

    // A private field: Instantiate copies only a script's public and [SerializeField] fields, so a copy
    // never shares the list.
    class DisposeOnDestroy : MonoBehaviour
    {
        internal readonly List<IDisposable> list = new List<IDisposable>();

        void OnDestroy()
        {
            foreach (var d in list) d.Dispose();
            list.Clear();
        }
    }
}
