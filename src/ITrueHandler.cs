/*
 * Contract for registering an object callback, handling a value, and clearing registrations.
 */
using System;

public interface ITrueHandler
{
    void Register(Action<object> trueDeleg);
    void Clear();
    void Handle(object val);
}
