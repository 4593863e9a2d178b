// Stand-in for the UniRx library, written from its callers: AddTo disposes a subscription when its
// object is destroyed, through a small hidden behaviour added to the GameObject.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            var holder = gameObject.GetComponent<DisposeOnDestroy>();
            if (holder == null) holder = gameObject.AddComponent<DisposeOnDestroy>();
            DisposeOnDestroy.lists.GetOrCreateValue(holder).Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            return disposable.AddTo(gameObjectComponent.gameObject);
        }
    }

    // The list lives outside the behaviour, so a copy made by Instantiate never shares it.
    class DisposeOnDestroy : MonoBehaviour
    {
        internal static readonly ConditionalWeakTable<DisposeOnDestroy, List<IDisposable>> lists =
            new ConditionalWeakTable<DisposeOnDestroy, List<IDisposable>>();

        void OnDestroy()
        {
            if (!lists.TryGetValue(this, out var list)) return;
            lists.Remove(this);
            foreach (var d in list) d.Dispose();
        }
    }
}
