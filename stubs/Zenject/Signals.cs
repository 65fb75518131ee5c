// Zenject replacement (our own small DI container): the old Signal API (a signal class whose Fire calls its listeners).
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class SignalBase
    {
    }

    public abstract class Signal<TDerived> : SignalBase where TDerived : Signal<TDerived>
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void Listen(Action listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(Action listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }

        public static TDerived operator +(Signal<TDerived> signal, Action listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived> signal, Action listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }

    public abstract class Signal<TDerived, TParam1> : SignalBase where TDerived : Signal<TDerived, TParam1>
    {
        private readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            _listeners.Remove(listener);
        }

        public void Fire(TParam1 param1)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(param1);
            }
        }

        public static TDerived operator +(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator -(Signal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }
    }
}
