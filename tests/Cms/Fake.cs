/*
 * Implements any interface T as a RealProxy whose transparent proxy turns each call into an
 * IMethodCallMessage, which is passed to the one handler. Handlers tell calls apart by MethodName,
 * where property access shows as "get_X" or "set_X", and read the arguments from Args; their
 * result goes back as the return value.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Program.Tests.Cms
{
    /// <summary>
    /// An implementation of interface T whose calls all go to one handler (null gives the type's default).
    /// </summary>
    internal sealed class Fake<T> : RealProxy where T : class
    {
        private readonly Func<IMethodCallMessage, object> _handler;

        private Fake(Func<IMethodCallMessage, object> handler) : base(typeof(T)) { _handler = handler; }

        public static T Create(Func<IMethodCallMessage, object> handler) => (T)new Fake<T>(handler).GetTransparentProxy();

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var result = _handler(call);
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            // A null result for a value type return becomes that type's default, so a bool member
            // answers false and an int member 0 instead of failing.
            if (result == null && returnType.IsValueType && returnType != typeof(void))
                result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
