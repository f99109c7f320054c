// Stand-in for Microsoft.JScript (Eval.JScriptEvaluate) and Microsoft.JScript.Vsa (VsaEngine.CreateEngine),
// part of .NET Framework but absent from Mono, with only the members Common.Support.EvalJS calls. The
// script is handed on to the Jint JavaScript interpreter: the value of the last expression comes back
// (a string as string, undefined and null as null), and a script error is thrown as an exception.
namespace Microsoft.JScript.Vsa
{
    public class VsaEngine
    {
        // Globals declared by one script stay for the next script run on the same engine.
        internal readonly Jint.Engine Engine = new Jint.Engine();

        public static VsaEngine CreateEngine()
        {
            return new VsaEngine();
        }
    }
}

namespace Microsoft.JScript
{
    public class Eval
    {
        public static object JScriptEvaluate(string source, Vsa.VsaEngine engine)
        {
            return engine.Engine.Evaluate(source).ToObject();
        }
    }
}
