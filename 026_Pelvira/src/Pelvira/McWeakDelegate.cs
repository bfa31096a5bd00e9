/*
 * Stores a delegate's invocation list as methods with weak references to their targets, so
 * handlers held here do not keep their objects alive. An implicit conversion splits a strong
 * Delegate into entries, and the reverse conversion rebuilds one. The + and - operators copy the
 * left operand and then add or remove the right operand's entries. Static methods have no target
 * and are always kept. An entry whose target was collected is skipped by Invoke and the reverse
 * conversion, dropped when copying, and overwritten by AddInvocations.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelvira
{
    public sealed class McWeakDelegate
    {
        /// <summary>
        /// Runtime type of the source Delegate. Delegate.CreateDelegate uses it when rebuilding,
        /// and AddInvocations and RemoveInvocations use it to refuse an operand of a different
        /// type.
        /// </summary>
        private System.Type _type;
        public System.Type Type
        {
            get { return _type; }
        }

        /// <summary>
        /// One invocation: the method plus, for instance methods, a WeakReference to the target. A
        /// null reference marks a static method.
        /// </summary>
        struct InvocationInfo
        {
            public bool HasTarget
            {
                get { return _target != null; }
            }

            public MethodInfo Method
            {
                get { return _methodInfo; }
            }

            public object Target
            {
                get
                {
                    if (!TargetIsAlive)
                        return null;

                    return _target.Target;
                }
            }

            public bool TargetIsAlive
            {
                get { return _target != null && _target.IsAlive; }
            }

            private MethodInfo _methodInfo;
            private WeakReference _target;

            /// <summary>
            /// The copy gets a fresh WeakReference to whatever the source still references. If that
            /// target is already gone, the copy holds a dead reference and still counts as having a
            /// target.
            /// </summary>
            public InvocationInfo(InvocationInfo invocationInfo)
            {
                _methodInfo = invocationInfo.Method;
                _target = invocationInfo._target != null ? new WeakReference(invocationInfo._target.Target) : null;
            }

            public InvocationInfo(Delegate strongDelegate)
            {
                _methodInfo = strongDelegate.Method;
                _target = strongDelegate.Target != null ? new WeakReference(strongDelegate.Target) : null;
            }

            /// <summary>
            /// Two static entries match on the method alone. Two instance entries match only while
            /// both targets are alive and equal. A dead entry equals nothing, so Contains and
            /// RemoveInvocations cannot find it.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is InvocationInfo)
                {
                    InvocationInfo otherInfo = (InvocationInfo)obj;
                    bool targetEquality = false;
                    if (!HasTarget && !otherInfo.HasTarget)
                    {
                        targetEquality = true;
                    }
                    else if (TargetIsAlive && otherInfo.TargetIsAlive)
                    {
                        targetEquality = _target.Target.Equals(otherInfo._target.Target);
                    }

                    if (targetEquality)
                        return _methodInfo.Equals(otherInfo._methodInfo);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        private List<InvocationInfo> _invocationInfoList = new List<InvocationInfo>();

        public McWeakDelegate(Type delegateType)
        {
            this._type = delegateType;
        }

        /// <summary>
        /// Copies only live or static entries, so the copy starts without dead slots.
        /// </summary>
        public McWeakDelegate(McWeakDelegate weakDelegate)
        {
            this._type = weakDelegate.Type;
            foreach (InvocationInfo info in weakDelegate._invocationInfoList)
            {
                if (!info.HasTarget || info.TargetIsAlive)
                {
                    this._invocationInfoList.Add(new InvocationInfo(info));
                }
            }
        }

        /// <summary>
        /// Order does not matter here: the counts must match, and each of the other's entries must
        /// be found here through InvocationInfo.Equals. Type is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj is McWeakDelegate)
            {
                McWeakDelegate otherDelegate = (McWeakDelegate)obj;
                if (this._invocationInfoList.Count != otherDelegate._invocationInfoList.Count)
                    return false;

                foreach (InvocationInfo info in otherDelegate._invocationInfoList)
                {
                    if (!this._invocationInfoList.Contains(info))
                    {
                        return false;
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Adds the other delegate's live or static entries, filling dead slots here before growing
        /// the list. The scan index only moves forward, so each dead slot is taken at most once.
        /// Returns false and changes nothing for null or a different Type.
        /// </summary>
        public bool AddInvocations(McWeakDelegate weakDelegate)
        {
            if (weakDelegate == null)
                return false;

            if (!weakDelegate.Type.Equals(this.Type))
                return false;

            int indexOfInvocationInfoToLookForUnusedSlot = 0;
            foreach (InvocationInfo info in weakDelegate._invocationInfoList)
            {
                if (!info.HasTarget || info.TargetIsAlive)
                {
                    bool slotReused = false;
                    if (indexOfInvocationInfoToLookForUnusedSlot < _invocationInfoList.Count)
                    {
                        for (; indexOfInvocationInfoToLookForUnusedSlot < _invocationInfoList.Count; indexOfInvocationInfoToLookForUnusedSlot++)
                        {
                            InvocationInfo existingInfo = _invocationInfoList[indexOfInvocationInfoToLookForUnusedSlot];
                            if (existingInfo.HasTarget && !existingInfo.TargetIsAlive)
                            {
                                // The post-increment moves the index past the reused slot, because
                                // the break skips the for loop's own increment. Example: with
                                // [dead, live] and one entry x added, slot 0 becomes x and the
                                // next search starts at 1.
                                _invocationInfoList[indexOfInvocationInfoToLookForUnusedSlot++] = new InvocationInfo(info);
                                slotReused = true;
                                break;
                            }
                        }
                    }

                    if (!slotReused)
                    {
                        // Once the scan has reached the end, the index is bumped along with the
                        // count, so later entries are appended without scanning.
                        _invocationInfoList.Add(info);
                        indexOfInvocationInfoToLookForUnusedSlot++;
                    }
                }
            }

            return true;
        }

        public bool RemoveInvocations(McWeakDelegate weakDelegate)
        {
            if (weakDelegate == null)
                return false;

            if (!weakDelegate.Type.Equals(this.Type))
                return false;

            // List.Remove drops only the first equal entry, so a handler added twice needs two
            // removals.
            foreach (InvocationInfo info in weakDelegate._invocationInfoList)
            {
                this._invocationInfoList.Remove(info);
            }

            return true;
        }

        /// <summary>
        /// Calls each live or static entry in list order through reflection, passing the same
        /// argument array to every call. Returns null when nothing ran, the single result for one
        /// call, or an object[] of all results otherwise; void methods add null. A handler's
        /// exception reaches the caller wrapped in TargetInvocationException, and the remaining
        /// handlers do not run.
        /// </summary>
        public object Invoke(object[] parameters)
        {
            List<object> returnValues = new List<object>(_invocationInfoList.Count);
            foreach (InvocationInfo info in _invocationInfoList)
            {
                if (info.HasTarget)
                {
                    if (info.TargetIsAlive)
                    {
                        returnValues.Add(info.Method.Invoke(info.Target, parameters));
                    }
                }
                else
                {
                    returnValues.Add(info.Method.Invoke(null, parameters));
                }
            }

            if (returnValues.Count == 1)
            {
                return returnValues[0];
            }
            else if (returnValues.Count > 1)
            {
                return returnValues.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Splits a multicast delegate into its invocation list, and the delegate's runtime type
        /// becomes Type. A null delegate gives null.
        /// </summary>
        public static implicit operator McWeakDelegate(Delegate strongDelegate)
        {
            if (strongDelegate != null)
            {
                McWeakDelegate weakDelegate = new McWeakDelegate(strongDelegate.GetType());
                foreach (Delegate invocation in strongDelegate.GetInvocationList())
                {
                    weakDelegate._invocationInfoList.Add(new InvocationInfo(invocation));
                }

                return weakDelegate;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Rebinds each live or static entry with Delegate.CreateDelegate and chains the results
        /// with Delegate.Combine in list order. The result holds strong references again, and it is
        /// null when no entry remains.
        /// </summary>
        public static implicit operator Delegate(McWeakDelegate weakDelegate)
        {
            if (weakDelegate == null)
                return null;

            Delegate strongDelegate = null;
            foreach (InvocationInfo info in weakDelegate._invocationInfoList)
            {
                if (!info.HasTarget || info.TargetIsAlive)
                {
                    Delegate currentDelegate = Delegate.CreateDelegate(weakDelegate.Type, info.Target, info.Method);
                    if (strongDelegate == null)
                    {
                        strongDelegate = currentDelegate;
                    }
                    else
                    {
                        strongDelegate = Delegate.Combine(strongDelegate, currentDelegate);
                    }
                }
            }

            return strongDelegate;
        }

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise Equals decides. The object casts keep
        /// these null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(McWeakDelegate a, McWeakDelegate b)
        {
            if ((object)a != null)
            {
                return a.Equals(b);
            }
            else
            {
                if ((object)b == null)
                    return true;
                else
                    return false;
            }
        }

        public static bool operator !=(McWeakDelegate a, McWeakDelegate b)
        {
            if ((object)a != null)
            {
                return !a.Equals(b);
            }
            else
            {
                if ((object)b == null)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// When a is null the result is a copy of b. AddInvocations returns false for a mismatched
        /// Type, and that result is ignored, leaving a plain copy of a.
        /// </summary>
        public static McWeakDelegate operator +(McWeakDelegate a, McWeakDelegate b)
        {
            McWeakDelegate weakToReturn = null;
            if (a != null)
            {
                weakToReturn = new McWeakDelegate(a);
                weakToReturn.AddInvocations(b);
            }
            else
            {
                weakToReturn = new McWeakDelegate(b);
            }
            return weakToReturn;
        }

        /// <summary>
        /// A null left operand gives null. Otherwise b's matching entries are removed from a copy,
        /// so a itself is unchanged.
        /// </summary>
        public static McWeakDelegate operator -(McWeakDelegate a, McWeakDelegate b)
        {
            McWeakDelegate weakToReturn = null;
            if (a != null)
            {
                weakToReturn = new McWeakDelegate(a);
                weakToReturn.RemoveInvocations(b);
            }
            return weakToReturn;
        }
    }
}
