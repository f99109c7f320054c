/*
 * Groups the four segments of one retention item: the related document, the payment data, the
 * retention figures and the exchange rate, created with orders 1 to 4 and a comma separator. It
 * matches Item_Percepcion except that DatosPago and DatosRetencion take the places of DatosCobro
 * and DatosPercepcion.
 */
using Common;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Enviar bloques de información
    /// </summary>
    public class Item_Retencion : Elements.FEPE_Standard_Base
    {
        public DatosComprobanteRelacionado DatosComprobanteRelacionado
        {
            get;
            set;
        }

        public DatosPago DatosPago
        {
            get;
            set;
        }

        public DatosRetencion DatosRetencion
        {
            get;
            set;
        }

        public TipoCambio TipoCambio
        {
            get;
            set;
        }

        public Item_Retencion()
            : base()
        {
            this.DatosComprobanteRelacionado = new Segments.DatosComprobanteRelacionado(1, ",");
            this.DatosPago = new Segments.DatosPago(2, ",");
            this.DatosRetencion = new Segments.DatosRetencion(3, ",");
            this.TipoCambio = new Segments.TipoCambio(4, ",");
        }

        /// <summary>
        /// Returns the base GetItemsString result, passing the CSCRLF constant from Common.
        /// </summary>
        public override string GetText()
        {
            return GetItemsString(Constantes.CSCRLF);
        }
    }
}
