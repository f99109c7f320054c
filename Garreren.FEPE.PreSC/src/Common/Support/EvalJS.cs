using System;
using System.Collections.Generic;




namespace Common.Support
{
    /// <summary>
    /// Tiene como uso la evaluación en tiempo de ejecución de código en DOTNET.
    /// https://stackoverflow.com/questions/7606944/how-to-execute-a-dynamically-created-javascript-method-in-c-sharp/27630503
    /// </summary>
    public class EvalJS
    {
        /// <summary>
        /// Motor JScript usado para llamar a JScript Eval.
        /// </summary>
        private Microsoft.JScript.Vsa.VsaEngine engine = null;

        public EvalJS()
        {
            this.engine = Microsoft.JScript.Vsa.VsaEngine.CreateEngine();
        }

        /// <summary>
        /// Evalua la expresión JScript dada como parámetro y devuelve el resultado de la misma
        /// </summary>
        /// <param name="JScript"></param>
        /// <returns></returns>
        public object EvalJScript(string JScript)
        {

            object retVal = null;
            try
            {
                // Every call runs on the engine created in the constructor.
                retVal = Microsoft.JScript.Eval.JScriptEvaluate(JScript, this.engine);
            }
            catch (Exception e)
            {
                // A failing expression yields this text instead of an exception, so callers must
                // check a result for this prefix before using it as a value.
                retVal = "*** ERROR en la compilación del script:\r\n" + e.Message;
            }
            return retVal;
        }


    }

    internal class ScriptableBlock : Microsoft.Vsa.IVsaSite
    {

        bool Microsoft.Vsa.IVsaSite.OnCompilerError(Microsoft.Vsa.IVsaError e)
        {
            // Every compiler error is accepted here without being recorded.
            return true;
        }

        void Microsoft.Vsa.IVsaSite.GetCompiledState(out byte[] pe, out byte[] debugInfo)
        {
            pe = null;
            debugInfo = null;
        }

        object Microsoft.Vsa.IVsaSite.GetEventSourceInstance(string itemName, string eventSourceName)
        {
            return null;
        }

        object Microsoft.Vsa.IVsaSite.GetGlobalInstance(string name)
        {
            return null;
        }

        void Microsoft.Vsa.IVsaSite.Notify(string notify, object info)
        {
        }

    }


    public class FieldFormatException : Exception
    {
        List<string> errores = new List<string>();
        public FieldFormatException()
        {
        }
        public FieldFormatException(string s) : base(s)
        {
        }
        public FieldFormatException(string s, Exception ex) : base(s, ex)
        {
        }
        public FieldFormatException(List<string> errores)
        {
            // Keeps the caller's list itself, not a copy.
            this.errores = errores;
        }
    }

    // Clase para Manejo de Colas
    /// <summary>
    /// Clase para el manto de una tipo Queue (Cola)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Queue<T> : List<T>
    {

        List<T> lista;
        public Queue()
        {
            lista = this;
        }

        public void Enqueue(T elemento)
        {
            // New items go to the end, so index 0 always holds the oldest, giving
            // first-in-first-out order.
            lista.Add(elemento);
        }

        public T Peek()
        {
            // Throws ArgumentOutOfRangeException on an empty queue.
            return lista[0];
        }

        public T Dequeue()
        {
            // Throws ArgumentOutOfRangeException on an empty queue; removing index 0 shifts every
            // remaining item down.
            T elemento = lista[0];
            lista.RemoveAt(0);
            return elemento;
        }
    }


}
