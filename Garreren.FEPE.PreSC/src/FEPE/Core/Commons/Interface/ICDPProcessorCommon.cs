/*
 * Contract that builds a signature element for an unsigned XML document from UBL extensions, a
 * certificate file and its password.
 */
using System.Collections.Generic;
using System.Xml;

namespace FEPE.Core.Commons.Interface
{
    public interface ICDPProcessorCommon
    {
        XmlElement GenerateSigning(List<UBL20.UBLExtensionType> extensiones, XmlDocument xmlUnsigned, string certificatePath, string certificatePwd);
    }
}
