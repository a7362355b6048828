// Stand-in for the native bridge (Extentons.*) behind local pushes: EditorBridge records and prints each native
// call (method and arguments), so scheduled pushes can be seen by the host and tests.
using System.Collections.Generic;
using System.Linq;
using Extentons.NativeBridge;

namespace Extentons.NativeBridge
{
    public interface INativeBridge
    {
        void Invoke(string method, params object[] args);
    }
}

namespace Extentons.Bridge
{
    public class EditorBridge : INativeBridge
    {
        /// Stand-in only: every native call made so far, oldest first.
        public static readonly List<NativeCall> Calls = new List<NativeCall>();

        public void Invoke(string method, params object[] args)
        {
            var call = new NativeCall(method, args);
            Calls.Add(call);
            UnityEngine.Debug.Log("[Native] " + call);
        }
    }

    /// Stand-in only: one recorded native call.
    public class NativeCall
    {
        public NativeCall(string method, object[] args)
        {
            Method = method;
            Args = args;
        }

        public string Method { get; }

        public object[] Args { get; }

        public override string ToString()
        {
            return Method + "(" + string.Join(", ", Args.Select(a => a is string ? "\"" + a + "\"" : a)) + ")";
        }
    }
}
