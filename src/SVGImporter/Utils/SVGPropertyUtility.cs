/*
 * Assigns a new value to a referenced field only when it differs and returns whether a change
 * happened, so callers can run follow-up work only on real changes. SVGDeleagate checks whether a
 * given Action is already in a delegate's invocation list. Its IsRegistered overloads differ only
 * in the Action arity they accept.
 */
using System;
using UnityEngine;

namespace SVGImporter.Utils
{
    public static class SVGPropertyUtility
    {
        public static bool SetColor(ref Color currentValue, Color newValue)
        {
            // Components are compared as exact floats, so even a minimal difference counts as a
            // change and returns true.
            if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
        {
            // Uses the struct's Equals, so what counts as equal depends on T's own override, or on
            // field-by-field comparison when T has none.
            if (currentValue.Equals(newValue))
                return false;

            currentValue = newValue;
            return true;
        }

        public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
        {
            // Two nulls count as unchanged. A null current value with a non-null new value is
            // always assigned, and otherwise the current object's Equals decides.
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
                return false;

            currentValue = newValue;
            return true;
        }
    }

    public static class SVGDeleagate
    {
        public static bool IsRegistered(Delegate source, Action compare)
        {
            if (source == null || compare == null)
                return false;

            // GetInvocationList yields one entry per subscription of a multicast delegate, so a
            // handler added twice appears twice.
            var activeCallDelegates = source.GetInvocationList();
            if (activeCallDelegates == null || activeCallDelegates.Length == 0)
                return false;

            for (int i = 0; i < activeCallDelegates.Length; ++i)
            {
                // Delegate equality compares the target object and the method, so a separately
                // created Action wrapping the same method on the same instance still matches.
                if (activeCallDelegates[i].Equals(compare))
                    return true;
            }
            return false;
        }

        public static bool IsRegistered<T>(Delegate source, Action<T> compare)
        {
            if (source == null || compare == null)
                return false;

            var activeCallDelegates = source.GetInvocationList();
            if (activeCallDelegates == null || activeCallDelegates.Length == 0)
                return false;

            for (int i = 0; i < activeCallDelegates.Length; ++i)
            {
                if (activeCallDelegates[i].Equals(compare))
                    return true;
            }
            return false;
        }

        public static bool IsRegistered<T1, T2>(Delegate source, Action<T1, T2> compare)
        {
            if (source == null || compare == null)
                return false;

            var activeCallDelegates = source.GetInvocationList();
            if (activeCallDelegates == null || activeCallDelegates.Length == 0)
                return false;

            for (int i = 0; i < activeCallDelegates.Length; ++i)
            {
                if (activeCallDelegates[i].Equals(compare))
                    return true;
            }
            return false;
        }

        public static bool IsRegistered<T1, T2, T3>(Delegate source, Action<T1, T2, T3> compare)
        {
            if (source == null || compare == null)
                return false;

            var activeCallDelegates = source.GetInvocationList();
            if (activeCallDelegates == null || activeCallDelegates.Length == 0)
                return false;

            for (int i = 0; i < activeCallDelegates.Length; ++i)
            {
                if (activeCallDelegates[i].Equals(compare))
                    return true;
            }
            return false;
        }

        public static bool IsRegistered<T1, T2, T3, T4>(Delegate source, Action<T1, T2, T3, T4> compare)
        {
            if (source == null || compare == null)
                return false;

            var activeCallDelegates = source.GetInvocationList();
            if (activeCallDelegates == null || activeCallDelegates.Length == 0)
                return false;

            for (int i = 0; i < activeCallDelegates.Length; ++i)
            {
                if (activeCallDelegates[i].Equals(compare))
                    return true;
            }
            return false;
        }
    }
}
