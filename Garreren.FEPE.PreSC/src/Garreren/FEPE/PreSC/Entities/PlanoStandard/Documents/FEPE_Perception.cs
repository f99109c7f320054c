/*
 * Sets up a perception document as seven numbered parts, with its document type fixed to
 * Percepcion_40 at construction. GetText writes the note code P040 into the header and returns the
 * parts joined with CR LF, one part per line, instead of calling the inherited GetText.
 */
using Common;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents
{
    public class FEPE_Perception : FEPE_Document
    {
        public Encabezado Encabezado { get; set; }
        public InformacionEmisor InformacionEmisor { get; set; }
        public InformacionCliente InformacionCliente { get; set; }
        public DatosPercepcionComprobante DatosPercepcionComprobante { get; set; }
        public FEPE_Standard_BaseList<Item_Percepcion> Items { get; set; }
        public InformacionAdicionalPercepcion InformacionAdicional { get; set; }

        public FEPE_Perception()
        {
            Encabezado = new Encabezado(1, Constantes.CSComma);
            Encabezado.TipoDocumento.Value = Common.Entities.FEPE_Document_Enums.Tipo_Documento.Percepcion_40;

            InformacionEmisor = new InformacionEmisor(2, Constantes.CSComma);
            InformacionCliente = new InformacionCliente(3, Constantes.CSComma);
            DatosPercepcionComprobante = new DatosPercepcionComprobante(4, Constantes.CSComma);
            // InformacionAdicional takes position 5, so it is written before Notas and Items even
            // though it is declared last.
            InformacionAdicional = new InformacionAdicionalPercepcion(5, Constantes.CSComma);
            // The inherited Notas list sits at position 6, between the additional information and
            // the items.
            Notas = new FEPE_Standard_BaseList<Nota>(6, Constantes.CSComma);
            Items = new FEPE_Standard_BaseList<Item_Percepcion>(7, Constantes.CSComma);
        }
        public override string GetText()
        {
            //Se define el código de la Nota 
            Encabezado.CodigoNota.Value = "P040";

            return GetItemsString(Constantes.CSCRLF);
        }
    }
}
