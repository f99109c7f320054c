/*
 * Builds the UBL 2.1 tax totals and additional monetary totals of a SUNAT document from ERP file
 * data, one schema section at a time. Each Fill method first calls FiltrarListas to pick the
 * section's mappings and fields into the shared members mapeosSeccion and camposSUNATSeccion. It
 * then calls GetCantidadRegistros to take the largest record count among those fields. Each
 * field's values are read through GetValoresCampoSUNAT and written into the UBL objects according
 * to the field name. A field with errors adds them to Errores and writes nothing. Because the
 * filtered lists live in members, GetValorCampoSUNAT and later reads use whichever section the
 * most recent Fill call selected.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Support;
using Common.Entities.Esquema;

namespace Common.Entities.UBL.ParsersUBL21
{
    using UBL = global::UBL21;
    using CampoSUNAT = Common.Entities.Esquema.CampoSUNAT;
    using Mapeo = Common.Entities.Mapeo.Mapeo;
    using Parser = Common.Entities.Parser.ERPFile;

    public partial class CDPSUNAT
    {
        /// <summary>
        /// Returns a list holding exactly one TaxTotal, even when the section has no records, with
        /// one TaxSubtotal slot per record. The total's TaxAmount is shared by every record, so for
        /// MONTO_TRIBUTO_LINEA each record overwrites it and the last record's value is kept.
        /// Fields are applied in the order of camposSUNATSeccion, and several cases replace whole
        /// sub-objects, so that order decides what survives.
        /// </summary>
        protected IEnumerable<UBL.TaxTotalType> FillRegistroImpuestos(Constantes.SECCIONES_SUNAT seccion)
        {
            // Built locally and returned. Nothing here is cached between calls.
            List<UBL.TaxTotalType> TaxTotal = new List<UBL.TaxTotalType>();
            // Overwrites the shared mapeosSeccion and camposSUNATSeccion members, which
            // GetValorCampoSUNAT also reads afterwards.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // This is the largest record count reported by any field of the section. Every
            // subtotal array below is sized to it.
            int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);
            
            // posicionArrayGeneral is always 0 in this method, so this single entry receives every
            // write.
            TaxTotal.Add(new UBL.TaxTotalType());
            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                // Literal field values come back repeated cantRegistros times. Mapped values come
                // from the ERP records and may be fewer.
                List<string> valores = GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                int posicionArrayGeneral = 0;

                // A field that yields no values is skipped before its errors are looked at, so
                // those errors are not added to Errores.
                if (valores.Count == 0) continue;

                if (erroresCampo.Count != 0)
                {
                    // The field's values are dropped entirely when it has any error, so no partial
                    // record is written.
                    Errores.AddRange(erroresCampo);
                }
                else
                {
                    // MONTO_IMP is set once per field from the first value only, outside the
                    // per-record loop. It never creates a subtotal.
                    if (campoSUNAT.Campo == "MONTO_IMP")
                    {
                        if (TaxTotal[posicionArrayGeneral].TaxAmount == null)
                            TaxTotal[posicionArrayGeneral].TaxAmount = new UBL.TaxAmountType();
                        // ToDecimal is the project's string extension, so its parsing rules and
                        // its handling of bad input come from there.
                        TaxTotal[posicionArrayGeneral].TaxAmount.Value = valores[0].ToDecimal();
                        TaxTotal[posicionArrayGeneral].TaxAmount.currencyID = 0;
                        TaxTotal[posicionArrayGeneral].TaxAmount.currencyID = TipoMoneda;
                    }

                    // Walks the records by index. The same index selects both the value and the
                    // subtotal slot.
                    for (int cantidadTaxSubTotal = 0; cantidadTaxSubTotal < cantRegistros; cantidadTaxSubTotal++)
                    {
                        int cr = cantidadTaxSubTotal;
                        // When a field has fewer values than records, every record uses the first
                        // value. For example, with cantRegistros 3 and two values, cr is 0 on all
                        // three passes, so the second value is never used.
                        if (valores.Count < cantRegistros) cr = 0;
                        UBL.TaxSubtotalType taxSubtotal = null;
                        // The array is allocated only on the first pass, when it is null or empty.
                        // Its length is cantRegistros, and only the slot for the current index
                        // gets an object.
                        if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null ||
                            TaxTotal[posicionArrayGeneral].TaxSubtotal.Length == 0)
                        {
                            TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                            TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                        }
                        // Cached for the SUBTOTAL and SUBTOTAL_MONEDA cases, which write through
                        // this reference instead of indexing again.
                        taxSubtotal = TaxTotal[0].TaxSubtotal[cantidadTaxSubTotal];
                        
                        switch (campoSUNAT.Campo) 
                        {
                        // Writes the line tax into both the total and the subtotal. The subtotal
                        // slot is replaced with a new object, so anything other fields stored
                        // there earlier is lost, and this field has to come before them.
                        case "MONTO_TRIBUTO_LINEA":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxAmount == null)
                                    TaxTotal[posicionArrayGeneral].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[posicionArrayGeneral].TaxAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[posicionArrayGeneral].TaxAmount.currencyID = 0;
                                TaxTotal[posicionArrayGeneral].TaxAmount.currencyID = TipoMoneda;
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxAmount.currencyID = 0;
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxAmount.currencyID = TipoMoneda;
                                break;
                            }
                            // Creates the slot only if it is missing and replaces only
                            // TaxableAmount. This keeps any category or tax amount already stored
                            // in the subtotal.
                            case "TOTAL_VALORVENTA_IMP":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                    }
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                                    }
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount = new UBL.TaxableAmountType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount.Value = valores[cr].ToDecimal();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount.currencyID = TipoMoneda;
                                    break;
                                }
                            // Stores the bag quantity as the subtotal's BaseUnitMeasure, with its
                            // unit code set as a fixed enum value.
                            case "CANTIDAD_BOLSAS_PLASTICAS":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                    }
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                                    }
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure = new UBL.BaseUnitMeasureType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure.Value = valores[cr].ToDecimal(2);
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure.unitCode = (UBL.UnitCodeContentType)885;
                                    break;
                                }
                            // The category is replaced outright, so a TaxScheme set by an earlier
                            // field in this slot is dropped. The per-unit amount always uses the
                            // PEN currency code rather than TipoMoneda.
                            case "MONTO_UNITARIO":
                                {
                                    GetOrCreateTaxSubtotal(TaxTotal[posicionArrayGeneral], cantidadTaxSubTotal, cantRegistros);

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxCategory = new UBL.TaxCategoryType();

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxCategory
                                        .PerUnitAmount = new UBL.PerUnitAmountType();

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxCategory
                                        .PerUnitAmount
                                        .Value = valores[cr].ToDecimal(2);

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxCategory
                                        .PerUnitAmount
                                        .currencyID = UBL.CurrencyCodeContentType.PEN;

                                    break;
                                }
                            // Does no null checks. It expects an earlier field to have created the
                            // subtotal at this index already.
                            case "IMPORTE_TRIBUTO_IMP":
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxAmount = new UBL.TaxAmountType();

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxAmount
                                        .Value = valores[cr].ToDecimal();

                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                        .TaxAmount
                                        .currencyID = TipoMoneda;

                                    break;
                                }
                            // Replaces the whole category, which drops a PerUnitAmount set by
                            // MONTO_UNITARIO. It then sets the scheme ID together with fixed
                            // scheme name, agency and catalogue URI attributes.
                            case "CATEGORIA_TRIBUTO_IMP":
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID = new UBL.IDType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.Value = valores[cr];
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";
                                    break;
                                }
                            // Keeps an existing category but always replaces its TaxScheme. Any
                            // Name or TaxTypeCode stored there earlier is lost. Unlike
                            // CATEGORIA_TRIBUTO_IMP, it sets no scheme attributes.
                            case "IDENTIFICACION_CATEGORIA_TRIBUTO":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                    }
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID = new UBL.IDType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.Value = valores[cr];
                                    break;
                                }
                            // A TaxScheme is created only together with a new category. If the
                            // category already exists, its scheme is expected to exist too.
                            case "NOMBRE_TRIBUTO_BPI":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                    }
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name = new UBL.NameType1();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name.Value = valores[cr];
                                    break;
                                }
                            case "NOMBRE_TRIBUTO_IMP":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                    {
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                        TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                    }
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name = new UBL.NameType1();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name.Value = valores[cr];
                                    break;
                                }
                            // Both field names write the same TaxTypeCode. They expect an earlier
                            // field to have built the category and its scheme.
                            case "CODIGO_TRIBUTO_IMP":
                            case "CODIGO_TIPO_TRIBUTO":
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.TaxTypeCode = new UBL.TaxTypeCodeType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.TaxTypeCode.Value = valores[cr];
                                    break;
                                }
                            // Sets only the currency on the total's amount. It creates an empty
                            // amount when no amount field has run yet.
                            case "MONEDA":
                                {
                                    if (TaxTotal[posicionArrayGeneral].TaxAmount == null)
                                        TaxTotal[posicionArrayGeneral].TaxAmount = new UBL.TaxAmountType();
                                    TaxTotal[posicionArrayGeneral].TaxAmount.currencyID = TipoMoneda;
                                    break;
                                }
                            // Writes through the slot cached before the switch. The amount keeps
                            // any currency already set on it.
                            case "SUBTOTAL":
                                {
                                    if (taxSubtotal.TaxAmount == null)
                                        taxSubtotal.TaxAmount = new UBL.TaxAmountType();
                                    taxSubtotal.TaxAmount.Value = valores[cr].ToDecimal(2);
                                    break;
                                }
                            // Sets only the currency, so the order of SUBTOTAL and SUBTOTAL_MONEDA
                            // does not matter between themselves.
                            case "SUBTOTAL_MONEDA":
                                {
                                    if (taxSubtotal.TaxAmount == null)
                                        taxSubtotal.TaxAmount = new UBL.TaxAmountType();
                                    taxSubtotal.TaxAmount.currencyID = TipoMoneda;
                                    break;
                                }
                        }
                    }
                }
            }

            return TaxTotal;
        }
        /// <summary>
        /// Allocates one TaxTotal per record. Because the record index is fixed at 0, every field
        /// writes only into the first entry. The cleanup at the end drops entries without
        /// subtotals, so at most that first entry is returned. The list is empty when the section
        /// has no records, or when no field created a subtotal.
        /// </summary>
        protected IEnumerable<UBL.TaxTotalType> FillRegistroImpuestosPorRegistro(Constantes.SECCIONES_SUNAT seccion)
        {
            List<UBL.TaxTotalType> TaxTotal = new List<UBL.TaxTotalType>();
            FiltrarListas(seccion.ToString(),out mapeosSeccion,out camposSUNATSeccion);
            int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // Returns early, so a section with no records produces an empty list, not one blank
            // entry as in FillRegistroImpuestos.
            if (cantRegistros == 0) return TaxTotal;

            for (int cont = 0; cont < cantRegistros; cont++)
                TaxTotal.Add(new UBL.TaxTotalType());

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                // Reset for each field. It can only change through the check below.
                int posicionArrayGeneral = 0;
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valores = GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                if (valores.Count == 0) continue;

                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                }
                else
                {
                    // The index stays 0 for every field, so cr is always 0 and only the first
                    // value of each field is used.
                    int cantidadTaxSubTotal = 0;
                    int cr = cantidadTaxSubTotal;
                    if (valores.Count < cantRegistros) cr = 0;

                    UBL.TaxSubtotalType taxSubtotal = null;

                    // This requires a non-zero index. With the index fixed at 0,
                    // posicionArrayGeneral remains 0 and every write targets TaxTotal[0].
                    if (TaxTotal[cantidadTaxSubTotal].TaxAmount != null)
                        if (TaxTotal[cantidadTaxSubTotal].TaxAmount.Value != 0 &&
                            cantidadTaxSubTotal != 0)
                            posicionArrayGeneral = cantidadTaxSubTotal;
                    
                    switch (campoSUNAT.Campo)
                    {
                        // Sets the total amount on the entry selected by the index, then replaces
                        // the first subtotal slot with a new one holding the same amount.
                        case "MONTO_TRIBUTO_LINEA":
                            {
                                if (TaxTotal[cantidadTaxSubTotal].TaxAmount == null)
                                    TaxTotal[cantidadTaxSubTotal].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.currencyID = 0;
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.currencyID = TipoMoneda;
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                }
                                // The replacement discards anything that earlier fields stored in
                                // this subtotal.
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0] = new UBL.TaxSubtotalType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0].TaxAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0].TaxAmount.currencyID = 0;
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0].TaxAmount.currencyID = TipoMoneda;
                                break;
                            }
                        // Here MONTO_IMP runs inside the switch and uses the ToDecimal(2)
                        // overload, unlike the version in FillRegistroImpuestos.
                        case "MONTO_IMP":
                            {
                                if (TaxTotal[cantidadTaxSubTotal].TaxAmount == null)
                                    TaxTotal[cantidadTaxSubTotal].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.currencyID = 0;
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.currencyID = TipoMoneda;

                                break;
                            }
                        // Adds the taxable amount to the slot, creating the array and slot when
                        // they are missing.
                        case "TOTAL_VALORVENTA_IMP":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                }
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount = new UBL.TaxableAmountType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount.Value = valores[cr].ToDecimal(2);
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxableAmount.currencyID = TipoMoneda;
                                break;
                            }
                        case "CANTIDAD_BOLSAS_PLASTICAS":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
                                }
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal] = new UBL.TaxSubtotalType();
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure = new UBL.BaseUnitMeasureType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure.Value = valores[cr].ToDecimal(2);
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].BaseUnitMeasure.unitCode = (UBL.UnitCodeContentType)885;
                                break;
                            }
                        case "MONTO_UNITARIO":
                            {
                                // Makes sure slot 0 exists before the category is replaced. The
                                // replacement discards any scheme already stored in this slot.
                                GetOrCreateTaxSubtotal(TaxTotal[posicionArrayGeneral], 0, cantRegistros);

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0]
                                    .TaxCategory = new UBL.TaxCategoryType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0]
                                    .TaxCategory
                                    .PerUnitAmount = new UBL.PerUnitAmountType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0]
                                    .TaxCategory
                                    .PerUnitAmount
                                    .Value = valores[cr].ToDecimal(2);

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[0]
                                    .TaxCategory
                                    .PerUnitAmount
                                    .currencyID = UBL.CurrencyCodeContentType.PEN;

                                break;
                            }
                        // Like the version in FillRegistroImpuestos, this expects the subtotal
                        // slot to exist already.
                        case "IMPORTE_TRIBUTO_IMP":
                            {
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                    .TaxAmount = new UBL.TaxAmountType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                    .TaxAmount
                                    .Value = valores[cr].ToDecimal(2);

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                    .TaxAmount
                                    .currencyID = TipoMoneda;

                                break;
                            }
                        // Replaces the category and rebuilds the scheme ID with the fixed
                        // catalogue attributes.
                        case "CATEGORIA_TRIBUTO_IMP":
                            {
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal]
                                    .TaxCategory = new UBL.TaxCategoryType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme = new UBL.TaxSchemeType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme.ID = new UBL.IDType();

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme.ID.Value = valores[cr];

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme.ID.schemeName = "Codigo de tributos";

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme.ID.schemeAgencyName = "PE:SUNAT";

                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory
                                    .TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";
                                break;
                            }
                        // Keeps an existing category but rebuilds its scheme, so an earlier scheme
                        // Name or TaxTypeCode is lost.
                        case "IDENTIFICACION_CATEGORIA_TRIBUTO":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID = new UBL.IDType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.ID.Value = valores[cr];
                                break;
                            }
                        // When the category is missing, only the category is created here. Its
                        // TaxScheme has to exist before Name is set.
                        case "NOMBRE_TRIBUTO_BPI":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name = new UBL.NameType1();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name.Value = valores[cr];
                                break;
                            }
                        case "NOMBRE_TRIBUTO_IMP":
                            {
                                if (TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory == null)
                                {
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory = new UBL.TaxCategoryType();
                                    TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme = new UBL.TaxSchemeType();
                                }
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name = new UBL.NameType1();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.Name.Value = valores[cr];
                                break;
                            }
                        // Expects the category and scheme to have been built by an earlier field.
                        case "CODIGO_TRIBUTO_IMP":
                        case "CODIGO_TIPO_TRIBUTO":
                            {
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.TaxTypeCode = new UBL.TaxTypeCodeType();
                                TaxTotal[posicionArrayGeneral].TaxSubtotal[cantidadTaxSubTotal].TaxCategory.TaxScheme.TaxTypeCode.Value = valores[cr];
                                break;
                            }
                        // Touches only the entry at the record index, which is always 0 here.
                        case "MONEDA":
                            {
                                if (TaxTotal[cantidadTaxSubTotal].TaxAmount == null)
                                    TaxTotal[cantidadTaxSubTotal].TaxAmount = new UBL.TaxAmountType();
                                TaxTotal[cantidadTaxSubTotal].TaxAmount.currencyID = TipoMoneda;
                                break;
                            }
                        // Unlike FillRegistroImpuestos, the slot is fetched or created on demand,
                        // so this does not depend on which fields ran before.
                        case "SUBTOTAL":
                            {
                                taxSubtotal = GetOrCreateTaxSubtotal(TaxTotal[posicionArrayGeneral], cantidadTaxSubTotal, cantRegistros);
                                if (taxSubtotal.TaxAmount == null)
                                    taxSubtotal.TaxAmount = new UBL.TaxAmountType();
                                taxSubtotal.TaxAmount.Value = valores[cr].ToDecimal(2);
                                break;
                            }
                        case "SUBTOTAL_MONEDA":
                            {
                                taxSubtotal = GetOrCreateTaxSubtotal(TaxTotal[posicionArrayGeneral], cantidadTaxSubTotal, cantRegistros);
                                if (taxSubtotal.TaxAmount == null)
                                    taxSubtotal.TaxAmount = new UBL.TaxAmountType();
                                taxSubtotal.TaxAmount.currencyID = TipoMoneda;
                                break;
                            }
                    }
                }
            }

            // Removes entries that never received a subtotal. The index is stepped back after a
            // removal so the element that moved into the gap is checked too. For example, removing
            // index 1 from three entries shifts the old index 2 to 1, and after a-- and a++ that
            // index is checked again.
            for(int a =0; a < TaxTotal.Count; a++)
            {
                if (TaxTotal[a].TaxSubtotal == null)
                {
                    TaxTotal.RemoveAt(a);
                    a--;
                }
            }

            return TaxTotal;
        }

        /// <summary>
        /// Lazily creates the subtotal array and the slot at indice, then returns the slot. A new
        /// array gets length cantRegistros, so indice must be below that. An existing array is kept
        /// at whatever length it already has.
        /// </summary>
        private UBL.TaxSubtotalType GetOrCreateTaxSubtotal(UBL.TaxTotalType taxTotal, int indice, int cantRegistros)
        {
            if (taxTotal.TaxSubtotal == null)
                taxTotal.TaxSubtotal = new UBL.TaxSubtotalType[cantRegistros];
            if (taxTotal.TaxSubtotal[indice] == null)
                taxTotal.TaxSubtotal[indice] = new UBL.TaxSubtotalType();
            return taxTotal.TaxSubtotal[indice];
        }

        /// <summary>
        /// Where is deferred, so the filters run each time the results are enumerated. They read
        /// the Mapeos and Campos collections as they are at that moment. Fields whose Valor is "?"
        /// are excluded, and mappings match when their output prefix equals the section name.
        /// </summary>
        protected void FiltrarListas(string seccionEsquema, out IEnumerable<Mapeo> mapeosSeccion, out IEnumerable<CampoSUNAT> camposSUNATSeccion)
        {
            try
            {
                mapeosSeccion = Mapeos.Where(h => h.OutField.Prefijo == seccionEsquema);
                camposSUNATSeccion = Campos.Where(h => h.Seccion == seccionEsquema && h.Valor != "?");
            }
            catch (System.Exception)
            {
                // Rethrows the same exception with its stack trace intact, so the try block adds
                // no handling of its own.
                throw;
            }
        }

        /// <summary>
        /// A Valor of "*" or "#", or one starting with "=(T:", marks a field read from the ERP
        /// records. Those values are validated and any errors are added to erroresCampo. Any other
        /// Valor is a literal repeated once per record. For example, a literal with cantRegistros 3
        /// returns three copies, and with cantRegistros 0 it returns an empty list that callers
        /// skip.
        /// </summary>
        protected List<string> GetValoresCampoSUNAT(int cantRegistros, IEnumerable<Mapeo> mapeosSeccion, CampoSUNAT campoSUNAT, Common.Entities.Parser.ERPRecords ERPrecords, ref CampoSUNATErrores erroresCampo, bool tieneDosoMasRepeticiones = false)
        {
            List<string> Valores = new List<string>();

            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                Valores = campoSUNAT.GetValorMultipleERP(mapeosSeccion, ERPrecords, FileData);
                // The validation result is added to erroresCampo. Callers check erroresCampo.Count
                // afterwards to decide whether to write the values.
                erroresCampo.Add(campoSUNAT.AreValids(Valores, tieneDosoMasRepeticiones));
            }
            else
            {
                Valores = new List<string>();
                for (int cont = 0; cont < cantRegistros; cont++)
                    Valores.Add(campoSUNAT.Valor);
            }

            return Valores;
        }

        /// <summary>
        /// Counts against the records of the loaded file data.
        /// </summary>
        protected int GetCantidadRegistros(IEnumerable<Mapeo> mapeosSeccion, IEnumerable<CampoSUNAT> camposSUNATSeccion)
        {
            return GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, FileData.Registros);
        }

        /// <summary>
        /// Takes the maximum of every field's record count, not their sum. Counts of 1, 3 and 2
        /// give 3, and an empty field list gives 0.
        /// </summary>
        protected int GetCantidadRegistros(IEnumerable<Mapeo> mapeosSeccion, IEnumerable<CampoSUNAT> camposSUNATSeccion, Common.Entities.Parser.ERPRecords registros)
        {
            int cantRegistros = 0;

            foreach (var campo in camposSUNATSeccion)
            {
                int cr = campo.GetCantidadRegistrosERP(mapeosSeccion, registros);
                if (cr > cantRegistros) cantRegistros = cr;
            }

            return cantRegistros;
        }

        /// <summary>
        /// Returns one value instead of a list. A mapped value is trimmed and validated, while a
        /// literal is returned exactly as configured. It reads the mapeosSeccion member, so it sees
        /// the section from the last FiltrarListas call.
        /// </summary>
        protected string GetValorCampoSUNAT(CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo)
        {
            string Valor = string.Empty;

            if (campoSUNAT.Valor == "*" || campoSUNAT.Valor == "#" || campoSUNAT.Valor.StartsWith("=(T:"))
            {
                Valor = campoSUNAT.GetValorERP(mapeosSeccion, FileData).Trim();
                erroresCampo.Add(campoSUNAT.IsValid(Valor));
            }
            else
            {
                Valor = campoSUNAT.Valor;
            }

            return Valor;
        }

        /// <summary>
        /// Convenience overload that reads from FileData.Registros.
        /// </summary>
        protected List<string> GetValoresCampoSUNAT(int cantRegistros, IEnumerable<Mapeo> mapeosSeccion, CampoSUNAT campoSUNAT, ref CampoSUNATErrores erroresCampo, bool tieneDosoMasRepeticiones = false)
        {
            return GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, FileData.Registros, ref erroresCampo, tieneDosoMasRepeticiones);
        }

        /// <summary>
        /// Builds one AdditionalMonetaryTotal per record and mirrors some payable amounts into
        /// CDPTotales as it goes. Entries that end with no payable, total or reference amount are
        /// dropped.
        /// </summary>
        protected List<UBL.AdditionalMonetaryTotalType> FillRegistroAdditionalMonetaryTotal(Constantes.SECCIONES_SUNAT seccion, bool isInvoice = false)
        {
            List<UBL.AdditionalMonetaryTotalType> Detalle = new List<UBL.AdditionalMonetaryTotalType>();
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

            int cantRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

            // A section with no records returns an empty list before any field is read.
            if (cantRegistros == 0) return Detalle;
            
            for (int cont = 0; cont < cantRegistros; cont++)
                Detalle.Add(new UBL.AdditionalMonetaryTotalType());

            foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valores = GetValoresCampoSUNAT(cantRegistros, mapeosSeccion, campoSUNAT, ref erroresCampo);

                // The reassignment of cantRegistros lasts for every later field in the loop, not
                // only this one. The list is cut back to one fresh entry, which discards anything
                // earlier fields wrote.
                if (campoSUNAT.Campo == "ID_TOTAL_DESCUENTOS" || campoSUNAT.Campo == "VALOR_TOTAL_DESCUENTOS")
                {
                    //se deja en 1 para que tome solo el primer valor
                    cantRegistros = 1;
                    if (Detalle.Count != 1)
                    {
                        Detalle.Clear();
                        Detalle.Add(new UBL.AdditionalMonetaryTotalType());
                    }
                }

                //Si no viene FISE, entonces se limpia la lista
                if (campoSUNAT.Campo == "ID_TOTAL_DESCUENTOS" || campoSUNAT.Campo == "VALOR_TOTAL_DESCUENTOS" || campoSUNAT.Campo == "CODIGO_FISE" || campoSUNAT.Campo == "VALOR_FISE")
                {
                    // An empty first value for any of these fields clears the list and breaks out
                    // of the field loop. No later field is processed, and the method returns an
                    // empty list. This check runs before the empty-values and error checks below.
                    if (valores.Count > 0 && string.IsNullOrEmpty(valores.First())){
                        Detalle.Clear();
                        break;
                    }
                }

                // A field with no values is skipped. Any errors it collected are not added to
                // Errores.
                if (valores.Count == 0) continue;

                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                }
                else
                {
                    // One pass per record, writing into the entry with the same index.
                    for (int cantidadTaxTotal = 0; cantidadTaxTotal < cantRegistros; cantidadTaxTotal++)
                    {
                        int cr = cantidadTaxTotal;
                        // A field with fewer values than records uses its first value for every
                        // entry.
                        if (valores.Count < cantRegistros) cr = 0;

                        switch (campoSUNAT.Campo)
                        {
                            // All four field names fill the same ID. A later field in the list
                            // overwrites an earlier one.
                            case "CODIGO":
                            case "ID_TOTAL_DESCUENTOS":
                            case "VALOR_REFERENCIAL_CODIGO":
                            case "CODIGO_FISE":
                                {
                                    Detalle[cantidadTaxTotal].ID = new UBL.IDType();
                                    Detalle[cantidadTaxTotal].ID.Value = valores[cr];
                                    break;
                                }
                            // The ID switch below only works if an ID field came earlier in the
                            // field order. Otherwise ID is still null and CDPTotales is not
                            // updated.
                            case "IMPORTE":
                            case "VALOR_TOTAL_DESCUENTOS":
                            case "VALOR_FISE":
                                {
                                    if (Detalle[cantidadTaxTotal].PayableAmount == null) Detalle[cantidadTaxTotal].PayableAmount = new UBL.PayableAmountType();
                                    Detalle[cantidadTaxTotal].PayableAmount.Value = valores[cr].ToDecimal();
                                    if (Detalle[cantidadTaxTotal].ID != null)
                                    {
                                        // Copies the amount into the matching CDPTotales total.
                                        // Other IDs leave CDPTotales unchanged.
                                        switch (Detalle[cantidadTaxTotal].ID.Value)
                                        {
                                            case "1001":
                                                this.CDPTotales.TotalGravado = Detalle[cantidadTaxTotal].PayableAmount.Value;
                                                break;
                                            case "1002":
                                                this.CDPTotales.TotalInafecto = Detalle[cantidadTaxTotal].PayableAmount.Value;
                                                break;
                                            case "1003":
                                                this.CDPTotales.TotalExonerado = Detalle[cantidadTaxTotal].PayableAmount.Value;
                                                break;
                                            case "1004":
                                                this.CDPTotales.TotalGratuitas = Detalle[cantidadTaxTotal].PayableAmount.Value;
                                                break;
                                        }
                                    }
                                    // Applies only to invoices in the other-tax-concepts section.
                                    // Any ID except "2003" is flagged when the amount's decimal
                                    // text is longer than 15 characters. For example,
                                    // 1234567890123.45 has 16 characters and adds an error, but
                                    // the amount is still kept.
                                    if (isInvoice && seccion == Constantes.SECCIONES_SUNAT.OTROS_CONCEPTOS_TRIBUTARIOS)
                                    {
                                        if (Detalle[cantidadTaxTotal].ID != null && Detalle[cantidadTaxTotal].ID.Value != "2003" && Detalle[cantidadTaxTotal].PayableAmount.Value.ToString().Length > 15)
                                        {
                                            Errores.Add(campoSUNAT,
                                                string.Format(
                                                    InvalidConceptsErrorMessage,
                                                    Detalle[cantidadTaxTotal].PayableAmount.Value,
                                                    Detalle[cantidadTaxTotal].ID.Value));
                                        }
                                    }
                                    break;
                                }
                            // Sets the currency only when a payable amount already exists for this
                            // entry.
                            case "MONEDA":
                                {
                                    if (Detalle[cantidadTaxTotal].PayableAmount != null)
                                    {
                                        Detalle[cantidadTaxTotal].PayableAmount.currencyID = TipoMoneda;
                                        if (Detalle[cantidadTaxTotal].ID != null && Detalle[cantidadTaxTotal].ID.Value.Equals("2001"))
                                        {
                                            Detalle[cantidadTaxTotal].PayableAmount.currencyID = TipoMoneda;
                                        }
                                    }
                                    break;
                                }
                            // Stores MONTO only when it parses as a decimal greater than zero.
                            // Zero, negative or unparsable values leave TotalAmount null, which
                            // can lead to the entry being removed at the end.
                            case "MONTO":
                                {
                                    decimal numeroProbar;
                                    if (decimal.TryParse(valores[cr], out numeroProbar) && numeroProbar > 0)
                                    {
                                        if (Detalle[cantidadTaxTotal].TotalAmount == null) Detalle[cantidadTaxTotal].TotalAmount = new UBL.AmountType1();
                                        Detalle[cantidadTaxTotal].TotalAmount.Value = valores[cr].ToDecimal();
                                    }
                                    break;
                                }
                            // The currency applies only when MONTO already stored an amount for
                            // this entry.
                            case "MONTO_MONEDA":
                                {
                                    if (Detalle[cantidadTaxTotal].TotalAmount != null) Detalle[cantidadTaxTotal].TotalAmount.currencyID = TipoMoneda;
                                    break;
                                }
                            // Creates the reference amount on first use and overwrites its value
                            // on later fields.
                            case "VALOR_REFERENCIAL_MONTO":
                                {
                                    if (Detalle[cantidadTaxTotal].ReferenceAmount == null) Detalle[cantidadTaxTotal].ReferenceAmount = new UBL.AmountType1();
                                    Detalle[cantidadTaxTotal].ReferenceAmount.Value = valores[cr].ToDecimal();
                                    break;
                                }
                            // As with MONTO_MONEDA, the currency is set only when a reference
                            // amount exists.
                            case "VALOR_REFERENCIAL_MONEDA":
                                {
                                    if (Detalle[cantidadTaxTotal].ReferenceAmount != null) Detalle[cantidadTaxTotal].ReferenceAmount.currencyID = TipoMoneda;
                                    break;
                                }
                            // The percentage by itself does not keep an entry. Without an amount,
                            // the cleanup below still removes it.
                            case "PORCENTAJE_DETRACCION":
                                {
                                    if (Detalle[cantidadTaxTotal].Percent == null) Detalle[cantidadTaxTotal].Percent = new UBL.PercentType();
                                    Detalle[cantidadTaxTotal].Percent.Value = valores[cr].ToDecimal();
                                    break;
                                }
                        }
                    }
                }
            }

            // Walks backwards so removals do not shift the indices still to be checked. Entries
            // carrying only an ID or a percentage are removed.
            for (int cont = Detalle.Count - 1; cont >= 0; cont--)
                if (Detalle[cont].TotalAmount == null &&
                    Detalle[cont].ReferenceAmount == null &&
                    Detalle[cont].PayableAmount == null)
                    Detalle.Remove(Detalle[cont]);

            return Detalle;
        }
    }
}
