/*
 * Groups the four segments of one perception item: the related document, the collection data, the
 * perception figures and the exchange rate. Each is built with an order from 1 to 4 and a comma
 * separator. GetText is overridden to return GetItemsString with the CSCRLF constant from Common.
 */
using Common;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Enviar bloques de información
    /// </summary>
    public class Item_Percepcion : Elements.FEPE_Standard_Base
    {
        public DatosComprobanteRelacionado DatosComprobanteRelacionado
        {
            get;
            set;
        }

        public DatosCobro DatosCobro
        {
            get;
            set;
        }

        public DatosPercepcion DatosPercepcion
        {
            get;
            set;
        }
        public TipoCambio TipoCambio
        {
            get;
            set;
        }

        /// <summary>
        /// Calls the parameterless base constructor, unlike its children, which each receive an
        /// order and the "," separator.
        /// </summary>
        public Item_Percepcion()
            : base()
        {
            this.DatosComprobanteRelacionado = new Segments.DatosComprobanteRelacionado(1, ",");
            this.DatosCobro = new Segments.DatosCobro(2, ",");
            this.DatosPercepcion = new Segments.DatosPercepcion(3, ",");
            this.TipoCambio = new Segments.TipoCambio(4, ",");
        }

        public override string GetText()
        {
            return GetItemsString(Constantes.CSCRLF);
        }
    }
}
