// Stand-in for Unity's UnityEvent family: listeners are kept and really invoked, persistent calls first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitation of Unity's UnityEvent with zero to three arguments, where each Invoke copies both
    /// listener lists first and then calls the persistent calls, followed by the runtime delegates.
    /// Persistent calls are plain data (target, method name, optional fixed argument) added through
    /// AddPersistent, and they are resolved by reflection each time the event fires.
    /// </summary>
    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    // A call bound in the scene or prefab: a target object and a method name, with an optional
    // fixed argument. It is data, so a cloned object's event points at the clone's target.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
        public bool hasArgument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        private List<PersistentCall> Persistent
        {
            get
            {
                if (m_PersistentCalls == null)
                {
                    m_PersistentCalls = new List<PersistentCall>();
                }
                return m_PersistentCalls;
            }
        }

        private List<Delegate> Runtime
        {
            get
            {
                if (m_RuntimeCalls == null)
                {
                    m_RuntimeCalls = new List<Delegate>();
                }
                return m_RuntimeCalls;
            }
        }

        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
            {
                Runtime.Add(call);
            }
        }

        protected void RemoveCall(Delegate call)
        {
            int index = Runtime.IndexOf(call);
            if (index >= 0)
            {
                Runtime.RemoveAt(index);
            }
        }

        internal void AddPersistent(Object target, string methodName, bool hasArgument, object argument)
        {
            PersistentCall call = new PersistentCall();
            call.target = target;
            call.methodName = methodName;
            call.hasArgument = hasArgument;
            call.argument = argument;
            Persistent.Add(call);
        }

        protected abstract Type[] ArgumentTypes { get; }

        // Listeners as they are when a call begins: persistent calls first, then runtime ones.
        protected PersistentCall[] PersistentSnapshot()
        {
            return Persistent.ToArray();
        }

        protected Delegate[] RuntimeSnapshot()
        {
            return Runtime.ToArray();
        }

        protected void InvokePersistent(PersistentCall[] calls, object[] args)
        {
            foreach (PersistentCall call in calls)
            {
                if (call.callState == UnityEventCallState.Off || call.target == null)
                {
                    continue;
                }
                InvokePersistent(call, args);
            }
        }

        /// <summary>
        /// The stub infers the call's form from hasArgument and the target's public instance
        /// methods. Unity instead stores the listener mode chosen in the inspector. When there is a
        /// fixed argument, the first one-parameter method that accepts it wins. Otherwise a method
        /// taking the event's argument types wins, and a parameterless method is the fallback.
        /// </summary>
        private void InvokePersistent(PersistentCall call, object[] args)
        {
            MethodInfo best = null;
            object[] callArgs = null;
            Type[] types = ArgumentTypes;
            foreach (MethodInfo method in call.target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != call.methodName)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                if (call.hasArgument)
                {
                    if (parameters.Length == 1 && (call.argument == null
                        ? !parameters[0].ParameterType.IsValueType
                        : parameters[0].ParameterType.IsInstanceOfType(call.argument)))
                    {
                        best = method;
                        callArgs = new object[] { call.argument };
                        break;
                    }
                    continue;
                }
                if (parameters.Length == types.Length && types.Length > 0 && Matches(parameters, types))
                {
                    best = method;
                    callArgs = args;
                    break;
                }
                if (parameters.Length == 0 && best == null)
                {
                    best = method;
                    callArgs = new object[0];
                }
            }
            if (best == null)
            {
                Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.GetType().Name);
                return;
            }
            try
            {
                best.Invoke(call.target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
            }
        }

        private static bool Matches(ParameterInfo[] parameters, Type[] types)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].ParameterType.IsAssignableFrom(types[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly Type[] s_Types = new Type[0];

        protected override Type[] ArgumentTypes
        {
            get { return s_Types; }
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            PersistentCall[] persistent = PersistentSnapshot();
            Delegate[] runtime = RuntimeSnapshot();
            InvokePersistent(persistent, new object[0]);
            foreach (Delegate call in runtime)
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] s_Types = new Type[] { typeof(T0) };

        protected override Type[] ArgumentTypes
        {
            get { return s_Types; }
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            PersistentCall[] persistent = PersistentSnapshot();
            Delegate[] runtime = RuntimeSnapshot();
            InvokePersistent(persistent, new object[] { arg0 });
            foreach (Delegate call in runtime)
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private static readonly Type[] s_Types = new Type[] { typeof(T0), typeof(T1) };

        protected override Type[] ArgumentTypes
        {
            get { return s_Types; }
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            PersistentCall[] persistent = PersistentSnapshot();
            Delegate[] runtime = RuntimeSnapshot();
            InvokePersistent(persistent, new object[] { arg0, arg1 });
            foreach (Delegate call in runtime)
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        private static readonly Type[] s_Types = new Type[] { typeof(T0), typeof(T1), typeof(T2) };

        protected override Type[] ArgumentTypes
        {
            get { return s_Types; }
        }

        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            PersistentCall[] persistent = PersistentSnapshot();
            Delegate[] runtime = RuntimeSnapshot();
            InvokePersistent(persistent, new object[] { arg0, arg1, arg2 });
            foreach (Delegate call in runtime)
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }
}
