/*
 * Groups one invoice line as a single ITE segment followed by seven lists of related segments:
 * IDE, IIM, BPI, TRA, OTR, TTR and DTV. The constructor places ITE at Order 1 and gives the lists
 * first arguments 2 through 8. Each Add method numbers the entries in its list from 1 upward.
 * GetText validates first, then pins ITE back to Order 1, then builds the text through
 * GetItemsString with the CSCRLF constant.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class ITE_Factura : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// ITE
        /// </summary>
        public ITE ITE { get; set; }

        /// <summary>
        /// si es adquiriente actua como prestador del servicio
        /// </summary>
        public Elements.FEPE_Standard_BaseList<IDE> IDE { get; }

        /// <summary>
        /// Impuestos.
        /// [0..*]
        /// </summary>
        public Elements.FEPE_Standard_BaseList<IIM> IIM { get; }

        /// <summary>
        /// Cargos Cargos/Descuentos para todo el documento
        /// [0..*]
        /// </summary>
        public Elements.FEPE_Standard_BaseList<BPI> BPI { get; }

        /// <summary>
        /// [0..*]
        /// </summary>
        public Elements.FEPE_Standard_BaseList<TRA> TRA { get; }

        /// <summary>
        /// otros documentos relacionados
        /// [0..*]
        /// </summary>
        public Elements.FEPE_Standard_BaseList<OTR> OTR { get; }

        /// <summary>
        /// TRIBUTOS CON CARGO A TERCEROS
        /// </summary>
        public Elements.FEPE_Standard_BaseList<TTR> TTR { get; }

        /// <summary>
        /// Terceros del vehiculo
        /// </summary>
        public Elements.FEPE_Standard_BaseList<DTV> DTV { get; }

        /// <summary>
        /// The lists are get-only, so these instances stay for the life of the line; only ITE can
        /// be swapped, through its setter.
        /// </summary>
        public ITE_Factura() : base()
        {
            this.ITE = new ITE();
            this.ITE.Order = 1;

            this.IDE = new Elements.FEPE_Standard_BaseList<IDE>(2, "|");

            // Only the IIM list gets the extra true argument; the other six lists use the
            // two-argument constructor.
            this.IIM = new Elements.FEPE_Standard_BaseList<IIM>(3, "|", true);
            this.BPI = new Elements.FEPE_Standard_BaseList<BPI>(4, "|");
            this.TRA = new Elements.FEPE_Standard_BaseList<TRA>(5, "|");
            this.OTR = new Elements.FEPE_Standard_BaseList<OTR>(6, "|");
            this.TTR = new Elements.FEPE_Standard_BaseList<TTR>(7, "|");
            this.DTV = new Elements.FEPE_Standard_BaseList<DTV>(8, "|");
        }

        public override string GetText()
        {
            this.Validate();

            // Because ITE has a public setter, a replacement ITE would otherwise keep whatever
            // Order it came with; this reset puts it back at 1.
            this.ITE.Order = 1;

            return base.GetItemsString(Common.Constantes.CSCRLF);
        }

        #region IDE
        public void AddIDE(IDE ide)
        {
            // Unlike the other Add methods, this one also overwrites the segment's Identifier with
            // "IDE" before adding it.
            ide.Identifier = "IDE";
            // Order is read before AddElement grows the list, so the first IDE gets 1, and with
            // two already present the next one gets 3.
            ide.Order = this.IDE.Count + 1;
            this.IDE.AddElement(ide);
        }
        #endregion IDE

        #region IIM

        /// <summary>
        /// Agrega un segmento IIM a la lista de impuestos. Asigna orden automáticamente
        /// </summary>
        public void AddIIM(IIM iim)
        {
            iim.Order = this.IIM.Count + 1;
            this.IIM.AddElement(iim);
        }
        #endregion IIM

        #region BPI
        public void AddBPI(BPI bpi)
        {
            bpi.Order = this.BPI.Count + 1;
            this.BPI.AddElement(bpi);
        }
        #endregion BPI

        #region TRA
        public void AddTRA(TRA tra)
        {
            tra.Order = this.TRA.Count + 1;
            this.TRA.AddElement(tra);
        }
        #endregion TRA

        #region OTR
        public void AddOTR(OTR otr)
        {
            otr.Order = this.OTR.Count + 1;
            this.OTR.AddElement(otr);
        }
        #endregion OTR

        #region TTR
        public void AddTTR(TTR ttr)
        {
            ttr.Order = this.TTR.Count + 1;
            this.TTR.AddElement(ttr);
        }
        #endregion TTR

        #region DTV
        /// <summary>
        /// DTV entries follow the same rule, the list count plus one, so their Order values follow
        /// the order of the calls.
        /// </summary>
        public void AddDTV(DTV dtv)
        {
            dtv.Order = this.DTV.Count + 1;
            this.DTV.AddElement(dtv);
        }
        #endregion DTV

    }
}
