/*
 * Builds QR-code text for a document by calling a method in the Garreren.FEPE.PreSC assembly
 * through reflection, and prints the result as a one-line JSON object. The command-line flags
 * supply the input text and the document type. -c gives the text as Base64; otherwise the text is
 * read from the file named by -f. -t picks which of two generator methods is called. A result is
 * printed with Code 200. A failure that has an inner exception prints that inner message with Code
 * 400.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Runtime;
using System.Runtime.Remoting;

namespace Garreren_dll_dos
{
    public class Garreren_dll
    {
        static void Main(string[] args)
        {
             
             string file = "";
             string type = "";
             string content = "";
             // Flags may come in any order, and each flag's value is the argument right after it;
             // when a flag repeats, the later value wins.
             for (int i = 0; i < args.Length; i++)
             {

                 if (args[i] == null)
                 {
                     throw new ArgumentNullException("Parametros no encontrados");
                 }
                 if (args[i] == "-t") { 
                     if(args[i+1] == null)
                        {
                         throw new ArgumentNullException("Parametros no encontrados");

                     }
                        type = args[i+1];
                 }
                 if (args[i] == "-f")
                 {

                     file = args[i+1];
                 }
                 if (args[i] == "-c")
                 {

                     content = args[i+1];
                     // The -c value is Base64 holding UTF-8 text, so "aGk=" becomes "hi".
                     byte[] data = System.Convert.FromBase64String(content);
                     content = System.Text.Encoding.UTF8.GetString(data);
                 }
             }

            // The file is read only when no -c text was given, or when that text decodes to an
            // empty string.
            if (content == "")
            {
                content = File.ReadAllText(file);
            }

            string typeName = "Garreren.FEPE.PreSC.Core.GeneratorCdp";
            string methodName = null;

            // The -t value is compared case-sensitively, so "Invoice" matches neither branch.
            if (type == "invoice")
            {
                methodName = "GetStringQrCodeForInvoiceCdp";
            }
            if (type == "note")
            {
                methodName = "GetStringQrCodeForNoteCdp";
            }




            Type garrerenType = Assembly.Load(new AssemblyName("Garreren.FEPE.PreSC, Version=2.3.0.0, Culture=neutral, PublicKeyToken=null")).GetType(typeName);
            // The lookup matches the name regardless of case, and accepts only a public instance
            // method taking a single string.
            MethodInfo methodInfo = garrerenType.GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, Type.DefaultBinder, new Type[] { typeof(string) }, null);

            if (methodInfo == null)
            {
                throw new Exception("No such method exists.");
            }

            // A parameterless constructor on the generator type is needed here.
            object generatorObject = Activator.CreateInstance(garrerenType);
            try
            {
                object qrText = methodInfo.Invoke(generatorObject, new object[] { content });

                // The result and error text are escaped before being inserted into the JSON reply.
                Console.WriteLine("{\"Code\":\"200\",\"data\":\""+ JsonEscape("" + qrText) + "\"}");
                // Waits for one character of input before exiting, when run from a console; a
                // caller that redirects the input gets the reply without waiting.
                if (!Console.IsInputRedirected) Console.Read();

            }
            catch (Exception e)
            {
                // Invoke wraps exceptions thrown by the called method in
                // TargetInvocationException, so the inner exception carries the generator's own
                // error message.
                if (e.InnerException != null)
                {
                    String msg = e.InnerException.Message;

                    Console.WriteLine("{\"Code\":\"400\",\"data\":\"" + JsonEscape(msg) + "\"}");
                    if (!Console.IsInputRedirected) Console.Read();
                }
            }
        }

        private static string JsonEscape(string s)
        {
            if (s == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u" + ((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
