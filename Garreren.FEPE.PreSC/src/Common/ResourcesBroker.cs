/*
 * Reads the embedded resource "Common.Resources.UBL.xml" from this assembly and deserializes it
 * with ClassSerializer. Through the as-cast, the result is null if the object is not a
 * CamposSUNAT.
 */
using System.Reflection;
using Common.Entities.Esquema;
using System.IO;
using Common.Support;

namespace Common
{
    public class ResourcesBroker
    {
        public static CamposSUNAT UBLXML()
        {
            Assembly a = Assembly.GetExecutingAssembly();
            StreamReader r = new StreamReader(a.GetManifestResourceStream("Common.Resources.UBL.xml"));
            return ClassSerializer.UnSerialize(r.ReadToEnd(), typeof(CamposSUNAT)) as CamposSUNAT;
            }
    }
}
