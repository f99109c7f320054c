// Stand-in for the interfaces of Microsoft.Vsa (part of .NET Framework, absent from Mono and from the
// net48 reference pack): IVsaSite as ScriptableBlock in Common/Support/EvalJS.cs implements it,
// and IVsaError, which it only names as a parameter type.
namespace Microsoft.Vsa
{
    public interface IVsaError
    {
    }

    public interface IVsaSite
    {
        bool OnCompilerError(IVsaError error);
        void GetCompiledState(out byte[] pe, out byte[] debugInfo);
        object GetEventSourceInstance(string itemName, string eventSourceName);
        object GetGlobalInstance(string name);
        void Notify(string notify, object info);
    }
}
