/*
 * Groups one note line as an ITE segment followed by IIM, BPI and TRA lists at 2 to 4, which is
 * fewer parts than ITE_Factura. Output works the same way: validate first, then reset ITE to Order
 * 1, then build the text with GetItemsString, and each Add method numbers entries as count plus
 * one.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class ITE_Nota : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// ITE
        /// </summary>
        public ITE ITE { get; set; }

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

        public ITE_Nota():base()
        {
            this.ITE = new ITE();
            this.ITE.Order = 1;

            // IIM again takes the extra true argument; here it starts at 2 rather than 3, because
            // this class has no IDE list.
            this.IIM = new Elements.FEPE_Standard_BaseList<IIM>(2, "|", true);
            this.BPI = new Elements.FEPE_Standard_BaseList<BPI>(3, "|");
            this.TRA = new Elements.FEPE_Standard_BaseList<TRA>(4, "|");
        }

        public override string GetText()
        {
            this.Validate();

            // This pins ITE back to Order 1 in case a caller replaced it through the setter with
            // one carrying another Order.
            this.ITE.Order = 1;

            return base.GetItemsString(Common.Constantes.CSCRLF);
        }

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
            // With no TRA added yet, Count is 0, so the first TRA gets Order 1 and each later one
            // gets the next number.
            tra.Order = this.TRA.Count + 1;
            this.TRA.AddElement(tra);
        }
        #endregion TRA
    }
}
