/*
 * Fills parts of a UBL 2.1 document for SUNAT from ERP data mapped per section: a header for an
 * additional-information extension, and per-item allowance/charge, discount/charge and tax totals,
 * including the BPI section. Every method first calls FiltrarListas, which loads the section's
 * mappings and fields into the shared mapeosSeccion and camposSUNATSeccion fields. It then asks
 * GetCantidadRegistros for the record count and walks each field, fetching one value per record
 * with GetValoresCampoSUNAT. A field with errors has them added to Errores and is skipped, and a
 * field with fewer values than records reuses its first value for every record. Fields are applied
 * in list order, so several cases rely on an earlier field having built the object they write
 * into.
 */
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Entities.Parser;
using Common.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UBL21;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        #region Seccion Procedencia
        /// <summary>
        /// Builds a fresh Header on the given object and copies each mapped field into one of its
        /// properties. The record loop runs in full for every field, so with several records the
        /// last record's value is the one kept, and a single value is written cantidad times.
        /// Fields with no matching case are ignored.
        /// </summary>
        protected void FillAddInfoForGarrerenUblExtensionRES274(AdditionalDocumentInformation additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
        {
            try
            {
                // Replaces the shared section lists; every method here does the same, so those
                // fields describe only the most recently filtered section.
                FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
                int cantidad = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

                // Any header set on this object by an earlier call is discarded, even when no
                // field yields a value.
                additionalDocumentInformation.Header = new AdditionalDocumentInformationHeader();
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                    List<string> valoresCampo = GetValoresCampoSUNAT(cantidad, mapeosSeccion, campoSUNAT, ref erroresCampo, false);

                    // A field that produced no values is skipped quietly. A field with errors is
                    // skipped after its errors are added to Errores, so later fields can still
                    // fill the header.
                    if (valoresCampo.Count == 0) continue;
                    if (erroresCampo.Count != 0)
                    {
                        Errores.AddRange(erroresCampo);
                        continue;
                    }

                    for (int i = 0; i < cantidad; i++)
                    {
                        // When the field produced fewer values than records, index 0 is read every
                        // time: with cantidad 3 and the single value "X", all three iterations
                        // read "X".
                        string valorCampo = valoresCampo[valoresCampo.Count < cantidad ? 0 : i];

                        switch (campoSUNAT.Campo)
                        {
                            case "TIPO_ACCION_COMPROBANTE":
                                additionalDocumentInformation.Header.isCancel = valorCampo;
                                break;
                            case "MOTIVO_BAJA":
                                additionalDocumentInformation.Header.CancelReason = valorCampo;
                                break;
                            case "NUMERO_RESOLUCION":
                                additionalDocumentInformation.Header.TaxAuthorityResolutionNumber = valorCampo;
                                break;
                            case "CODIGO_PLANTILLA":
                                additionalDocumentInformation.Header.PDFTemplate = valorCampo;
                                break;
                            case "CANTIDAD_COPIAS":
                                additionalDocumentInformation.Header.Copies = valorCampo;
                                break;
                            case "CODIGO_IMPRESORA":
                                additionalDocumentInformation.Header.Printer = valorCampo;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Wraps any failure, including ones from the helper calls, in a new Exception.
                // Because e is concatenated, its full ToString text, stack trace included, becomes
                // part of the message, and it is not attached as an inner exception.
                throw new Exception("Error en la asignacion en la seccion ENCABEZADO: " + e);
            }
        }
        #endregion Seccion Procedencia

        #region Seccion TR
        /// <summary>
        /// Builds one AllowanceChargeType per record for the item's sub-records. TIPO_CARGO_IDE
        /// creates each element and the other fields write into items[i], so TIPO_CARGO_IDE must
        /// come before them in camposSUNATSeccion. A record whose TIPO_CARGO_IDE value is empty
        /// leaves its slot null.
        /// </summary>
        protected List<AllowanceChargeType> CreateItemAllowanceChargeElements(Constantes.SECCIONES_SUNAT sunatSection, ERPRecords erpSubrecords, string currencyId)
        {
            AllowanceChargeType[] items;
            List<AllowanceChargeType> itemsCargos = new Common.Entities.Base.List<AllowanceChargeType>();
            FiltrarListas(sunatSection.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidad = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);

            // With no records, an empty list is returned before the array is allocated.
            if (cantidad == 0) return itemsCargos;
            items = new AllowanceChargeType[cantidad];

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampo = GetValoresCampoSUNAT(cantidad, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);

                if (valoresCampo.Count == 0) continue;
                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                    continue;
                }

                for (int i = 0; i < cantidad; i++)
                {
                    // ind picks the value to read, while i still picks the element: with cantidad
                    // 2 and one value, both elements receive valoresCampo[0].
                    int ind = i;
                    if (valoresCampo.Count < cantidad) ind = 0;

                    switch (campoSUNAT.Campo)
                    {
                        case "TIPO_CARGO_IDE":
                            if (!String.IsNullOrEmpty(valoresCampo[ind]))
                            {
                                // Boolean.Parse accepts only "true" or "false" (any case,
                                // surrounding white space allowed) and otherwise throws
                                // FormatException, which leaves this method uncaught. The reason
                                // code and reason objects are created empty, so the next two cases
                                // can set values on them without null checks.
                                AllowanceChargeType a = new AllowanceChargeType()
                                {
                                    ChargeIndicator = new ChargeIndicatorType() { Value = Boolean.Parse(valoresCampo[ind]) },
                                    AllowanceChargeReasonCode = new AllowanceChargeReasonCodeType1(),
                                    AllowanceChargeReason = new AllowanceChargeReasonType()
                                };
                                items[i] = a;
                            }
                            break;
                        case "MOTIVO_DESCUENTO_IDE":
                            if (!String.IsNullOrEmpty(valoresCampo[ind]))
                            {
                                items[i].AllowanceChargeReasonCode.Value = valoresCampo[ind];
                                items[i].AllowanceChargeReasonCode.listAgencyName = "PE:SUNAT";
                                items[i].AllowanceChargeReasonCode.listName = "Cargo/descuento";
                                // Both reason cases only write non-empty values, so an element
                                // whose value is empty keeps the empty objects created with it.
                                items[i].AllowanceChargeReasonCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo53";
                            }
                            break;
                        case "DESCRIPCION_MOTIVO_IDE":
                            if (!String.IsNullOrEmpty(valoresCampo[ind]))
                            {
                                items[i].AllowanceChargeReason.Value = valoresCampo[ind];
                            }
                            break;
                        case "IMPORTE_FINAL_IDE":
                            // These three numeric cases convert every value through ToDecimal with
                            // no empty check. Each creates its target object only when it is
                            // missing, so a repeated field reuses it.
                            if (items[i].Amount == null) items[i].Amount = new AmountType1();
                            items[i].Amount.Value = valoresCampo[ind].ToDecimal();
                            items[i].Amount.currencyID = TipoMoneda;
                            break;
                        case "MONTO_BASE_DESCUENTO_IDE":
                            if (items[i].BaseAmount == null) items[i].BaseAmount = new BaseAmountType();
                            items[i].BaseAmount.Value = valoresCampo[ind].ToDecimal();
                            items[i].BaseAmount.currencyID = TipoMoneda;
                            break;
                        case "FACTOR_CARGO_IDE":
                            if (items[i].MultiplierFactorNumeric == null) items[i].MultiplierFactorNumeric = new MultiplierFactorNumericType();
                            items[i].MultiplierFactorNumeric.Value = valoresCampo[ind].ToDecimal();
                            break;
                    }
                }
            }
            // The array is copied into the list as is, in record order, including any slots left
            // null.
            itemsCargos.AddRange(items);
            return itemsCargos;
        }
        #endregion Seccion TR

        #region Seccion DRI
        /// <summary>
        /// Returns a list holding one discount/charge entry when the section has records, or an
        /// empty list otherwise. Every record writes into that same entry, so for each field the
        /// last non-empty value wins. ID_LINEA_FACTURA is written to the passed item rather than to
        /// the entry.
        /// </summary>
        protected List<AdditionalDocumentInformationItemDiscountCharge> CreateItemDiscountChargeElementsInGarrerenUblExtension(bool isInvoice, AdditionalDocumentInformationItem item, Constantes.SECCIONES_SUNAT sunatSection, ERPRecords erpSubrecords)
        {
            List<AdditionalDocumentInformationItemDiscountCharge> itemsCargos = new List<AdditionalDocumentInformationItemDiscountCharge>();
            FiltrarListas(sunatSection.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidad = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (cantidad == 0) return itemsCargos;

            AdditionalDocumentInformationItemDiscountCharge discountCharge = new AdditionalDocumentInformationItemDiscountCharge();
            // The entry is added before it is filled; because the list holds the same object,
            // later assignments show up in the returned list.
            itemsCargos.Add(discountCharge);

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampo = GetValoresCampoSUNAT(cantidad, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);

                if (valoresCampo.Count == 0) continue;
                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                    continue;
                }

                for (int i = 0; i < cantidad; i++)
                {
                    // An empty value never clears a property: with the values "A" and "" for two
                    // records, the property keeps "A".
                    string valorCampo = valoresCampo[valoresCampo.Count < cantidad ? 0 : i];

                    switch (campoSUNAT.Campo)
                    {
                        case "CODIGO":
                            if (!String.IsNullOrEmpty(valorCampo)) discountCharge.DiscountChargeTypeCode = valorCampo;
                            break;
                        case "DESCRIPCION":
                            if (!String.IsNullOrEmpty(valorCampo)) discountCharge.Description = valorCampo;
                            break;
                        case "IMPORTE":
                            if (!String.IsNullOrEmpty(valorCampo)) discountCharge.Amount = valorCampo;
                            break;
                        case "PORCENTAJE":
                            if (!String.IsNullOrEmpty(valorCampo)) discountCharge.Percent = valorCampo;
                            break;
                        case "IMPORTE_ORIGINAL":
                            if (!String.IsNullOrEmpty(valorCampo)) discountCharge.OriginalAmount = valorCampo;
                            break;
                        case "ID_LINEA_FACTURA":
                            // ToInt is applied to each non-empty value, and the item is changed in
                            // place, so the last record's line ID stays.
                            if (!String.IsNullOrEmpty(valorCampo)) item.InvoiceLineID = valorCampo.ToInt();
                            break;
                    }
                }
            }

            return itemsCargos;
        }
        #endregion Seccion DRI

        #region Seccion TX
        /// <summary>
        /// Fills the caller's itemsImpuesto array in place. Slot 0 gets the TaxTotal, and each
        /// record i becomes TaxSubtotal[i] of the slot chosen by index. The fields need a working
        /// order: MONTO first, since it replaces slot 0, and BASE_IMPONIBLE before the other
        /// subtotal fields, since it creates TaxSubtotal[i].
        /// </summary>
        protected void CreateItemTaxElements(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords, TaxTotalType[] itemsImpuesto)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidad = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (cantidad == 0) return;

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                // index is reset for every field, so each field starts writing into slot 0 again.
                int index = 0;
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampo = GetValoresCampoSUNAT(cantidad, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);
                if (valoresCampo.Count == 0) continue;
                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                    continue;
                }

                // A fresh TaxTotal is made for each field but kept only for MONTO, or when slot 0
                // is still empty.
                TaxTotalType taxTotal = new TaxTotalType();
                if (campoSUNAT.Campo.Equals("MONTO"))
                {
                    if (taxTotal.TaxAmount == null) taxTotal.TaxAmount = new TaxAmountType();
                    // Only the first value is used, whatever the record count. Assigning to slot 0
                    // replaces any TaxTotal there, including subtotals built by fields processed
                    // before MONTO.
                    taxTotal.TaxAmount.Value = valoresCampo[0].ToDecimal();
                    taxTotal.TaxAmount.currencyID = TipoMoneda;
                    itemsImpuesto[0] = taxTotal;
                }
                else
                {
                    if (itemsImpuesto[0] == null)
                    {
                        itemsImpuesto[0] = taxTotal;
                    }

                    for (int i = 0; i < cantidad; i++)
                    {
                        int ind = i;
                        if (valoresCampo.Count < cantidad) ind = 0;

                        // Moves writing to slot i when the caller filled that slot with a nonzero
                        // TaxAmount. index isn't reset inside the loop, so later records follow
                        // it: cantidad 3 with slot 1 holding TaxAmount 5 gives index 0, 1, 1 for i
                        // = 0, 1, 2. Slot 0 is excluded by i != 0.
                        if (i < itemsImpuesto.Length && itemsImpuesto[i] != null &&
                            itemsImpuesto[i].TaxAmount != null &&
                            itemsImpuesto[i].TaxAmount.Value != 0 &&
                            i != 0)
                        {
                            index = i;
                        }

                        switch (campoSUNAT.Campo)
                        {
                            case "BASE_IMPONIBLE":
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    // The subtotal array has cantidad entries, so every record i
                                    // has a place in whichever slot it lands in. TaxSubtotal[i] is
                                    // replaced outright, so data written by earlier subtotal
                                    // fields for that record is lost.
                                    if (itemsImpuesto[index].TaxSubtotal == null) itemsImpuesto[index].TaxSubtotal = new TaxSubtotalType[cantidad];
                                    itemsImpuesto[index].TaxSubtotal[i] = new TaxSubtotalType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxableAmount = new TaxableAmountType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxableAmount.Value = valoresCampo[ind].ToDecimal();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxableAmount.currencyID = TipoMoneda;
                                }
                                break;
                            case "SUBTOTAL":
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    // Assumes TaxSubtotal[i] already exists; in this method only
                                    // BASE_IMPONIBLE creates it.
                                    itemsImpuesto[index].TaxSubtotal[i].TaxAmount = new TaxAmountType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxAmount.Value = valoresCampo[ind].ToDecimal();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxAmount.currencyID = TipoMoneda;
                                }
                                break;
                            case "TASA_IGV_IIM":
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    // A new TaxCategory replaces any existing one, so fields that
                                    // set category data must come after TASA_IGV_IIM.
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.Percent = new PercentType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.Percent.Value = valoresCampo[ind].ToDecimal();
                                }
                                break;
                            case "SUBTOTAL_TIPO_AFECTACION":
                                if (itemsImpuesto[index].TaxSubtotal == null) itemsImpuesto[index].TaxSubtotal = new TaxSubtotalType[cantidad];
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    // Unlike TASA_IGV_IIM, this case keeps an existing category,
                                    // so a rate set earlier survives.
                                    if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null) itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxExemptionReasonCode = new TaxExemptionReasonCodeType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxExemptionReasonCode.Value = valoresCampo[ind];
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxExemptionReasonCode.listAgencyName = "PE:SUNAT";
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxExemptionReasonCode.listName = "Afectacion del IGV";
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxExemptionReasonCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo07";
                                }
                                break;
                            case "SUBTOTAL_SISTEMA_CALCULO":
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TierRange = new TierRangeType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TierRange.Value = valoresCampo[ind];
                                }
                                break;
                            case "SUBTOTAL_ID_TRIBUTO":
                                // The exemption reason set by SUBTOTAL_TIPO_AFECTACION is required
                                // unless the tax ID equals the ISC or OTH constant.
                                // SUBTOTAL_TIPO_AFECTACION therefore has to be processed before
                                // this field, and the thrown exception ends the method.
                                if (!valoresCampo[ind].Equals(Constantes.IMPUESTOS_SUNAT_ID_ISC) && !valoresCampo[ind].Equals(Constantes.IMPUESTOS_SUNAT_ID_OTH) &&
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory?.TaxExemptionReasonCode?.Value == null) throw new Exception("El campo 5: SUBTOTAL_TIPO_AFECTACION del segemento TRA es obligatorio, cuando el campo 7: SUBTOTAL_ID_TRIBUTO es diferente de 2000 y 9999");
                                // The TaxScheme is replaced for every record, with fixed catalog
                                // attributes. A Name or TaxTypeCode set earlier is lost, so the
                                // description and code fields must follow this one.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme = new TaxSchemeType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID = new IDType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.Value = valoresCampo[ind];
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";
                                break;
                            case "SUBTOTAL_DESCRIPCION_TRIBUTO":
                                // There is no empty check, so an empty description is written as
                                // is; it needs the TaxScheme created by SUBTOTAL_ID_TRIBUTO.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name = new NameType1();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name.Value = valoresCampo[ind];
                                break;
                            case "SUBTOTAL_CODIGO_TRIBUTO":
                                if (!String.IsNullOrEmpty(valoresCampo[ind]))
                                {
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.TaxTypeCode.Value = valoresCampo[ind];
                                }
                                break;
                        }
                    }
                }
            }
            // Clears every slot without subtotals, including slot 0 when only MONTO was mapped, so
            // the caller receives null entries for those slots.
            for (int i = 0; i < itemsImpuesto.Length; i++)
            {
                if (itemsImpuesto[i] == null || itemsImpuesto[i].TaxSubtotal == null) itemsImpuesto[i] = null;
            }
        }
        #endregion Seccion TX

        #region Seccion BPI
        /// <summary>
        /// Uses the same slot and index scheme as CreateItemTaxElements: MONTO_TRIBUTO_LINEA
        /// replaces slot 0 with a TaxTotal holding the first value, and the other fields fill
        /// TaxSubtotal[i] of the chosen slot. Several cases here create the subtotal array and
        /// entry on demand, so fewer of them depend on field order.
        /// </summary>
        protected void CreateItemBolsaPlastica(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords, TaxTotalType[] itemsImpuesto)
        {
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int cantidad = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (cantidad == 0) return;

            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                int index = 0;
                CampoSUNATErrores erroresCampo = new CampoSUNATErrores();
                List<string> valoresCampo = GetValoresCampoSUNAT(cantidad, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);
                if (valoresCampo.Count == 0) continue;
                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                    continue;
                }

                TaxTotalType taxTotal = new TaxTotalType();
                if (campoSUNAT.Campo.Equals("MONTO_TRIBUTO_LINEA"))
                {
                    if (taxTotal.TaxAmount == null) taxTotal.TaxAmount = new TaxAmountType();
                    // Every amount in this method goes through ToDecimal(2) rather than the plain
                    // ToDecimal used in the tax section.
                    taxTotal.TaxAmount.Value = valoresCampo[0].ToDecimal(2);
                    taxTotal.TaxAmount.currencyID = TipoMoneda;
                    itemsImpuesto[0] = taxTotal;
                }
                else
                {
                    if (itemsImpuesto[0] == null)
                    {
                        itemsImpuesto[0] = taxTotal;
                    }

                    for (int i = 0; i < cantidad; i++)
                    {
                        int ind = i;
                        if (valoresCampo.Count < cantidad) ind = 0;

                        // MONTO_IMP writes TaxAmount on slot i, so when it runs before other
                        // fields, a nonzero amount at some i > 0 makes later fields write into
                        // that slot from record i onward.
                        if (i < itemsImpuesto.Length && itemsImpuesto[i] != null &&
                            itemsImpuesto[i].TaxAmount != null &&
                            itemsImpuesto[i].TaxAmount.Value != 0 &&
                            i != 0)
                        {
                            index = i;
                        }

                        switch (campoSUNAT.Campo)
                        {
                            case "MONTO_IMP":
                                // Uses i, not index, and needs itemsImpuesto[i] to exist: slot 0
                                // is set above, and other slots exist only if the caller filled
                                // them.
                                if (itemsImpuesto[i].TaxAmount == null) itemsImpuesto[i].TaxAmount = new TaxAmountType();
                                itemsImpuesto[i].TaxAmount.Value = valoresCampo[ind].ToDecimal(2);
                                itemsImpuesto[i].TaxAmount.currencyID = TipoMoneda;
                                break;
                            case "TOTAL_VALORVENTA_IMP":
                                // The array and entry are created only when missing, so
                                // TOTAL_VALORVENTA_IMP and CANTIDAD_BOLSAS_PLASTICAS can come in
                                // either order and keep each other's data.
                                if (itemsImpuesto[index].TaxSubtotal == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal = new TaxSubtotalType[cantidad];
                                }

                                if (itemsImpuesto[index].TaxSubtotal[i] == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal[i] = new TaxSubtotalType();
                                }
                                itemsImpuesto[index].TaxSubtotal[i].TaxableAmount = new TaxableAmountType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxableAmount.Value = valoresCampo[ind].ToDecimal(2);
                                itemsImpuesto[index].TaxSubtotal[i].TaxableAmount.currencyID = TipoMoneda;
                                break;
                            case "CANTIDAD_BOLSAS_PLASTICAS":
                                if (itemsImpuesto[index].TaxSubtotal == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal = new TaxSubtotalType[cantidad];
                                }

                                if (itemsImpuesto[index].TaxSubtotal[i] == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal[i] = new TaxSubtotalType();
                                }
                                itemsImpuesto[index].TaxSubtotal[i].BaseUnitMeasure = new BaseUnitMeasureType();
                                itemsImpuesto[index].TaxSubtotal[i].BaseUnitMeasure.Value = valoresCampo[ind].ToDecimal(2);
                                // The count is stored as a BaseUnitMeasure with unit code NIU
                                // instead of as an amount.
                                itemsImpuesto[index].TaxSubtotal[i].BaseUnitMeasure.unitCode = UnitCodeContentType.NIU;
                                break;
                            case "MONTO_UNITARIO":
                                // Only the array is created here; TaxSubtotal[i] itself must
                                // already exist from TOTAL_VALORVENTA_IMP or
                                // CANTIDAD_BOLSAS_PLASTICAS.
                                if (itemsImpuesto[index].TaxSubtotal == null) itemsImpuesto[index].TaxSubtotal = new TaxSubtotalType[cantidad];
                                // An existing TaxCategory for this row is kept, so scheme data set
                                // before MONTO_UNITARIO survives.
                                if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null) itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.PerUnitAmount = new PerUnitAmountType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.PerUnitAmount.Value = valoresCampo[ind].ToDecimal(2);
                                // This currency is always PEN, whereas every other amount in this
                                // method takes TipoMoneda.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.PerUnitAmount.currencyID = CurrencyCodeContentType.PEN;
                                break;
                            case "IMPORTE_TRIBUTO_IMP":
                                // Requires an existing subtotal entry and replaces only its
                                // TaxAmount.
                                itemsImpuesto[index].TaxSubtotal[i].TaxAmount = new TaxAmountType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxAmount.Value = valoresCampo[ind].ToDecimal(2);
                                itemsImpuesto[index].TaxSubtotal[i].TaxAmount.currencyID = TipoMoneda;
                                break;
                            case "CATEGORIA_TRIBUTO_IMP":
                                // An existing TaxCategory is kept, so a PerUnitAmount set by
                                // MONTO_UNITARIO survives whatever the field order.
                                if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null) itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                // The scheme itself is replaced, so a Name or TaxTypeCode set
                                // before this field is lost.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme = new TaxSchemeType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID = new IDType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.Value = valoresCampo[ind];
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";
                                break;
                            case "IDENTIFICACION_CATEGORIA_TRIBUTO":
                                if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                }
                                // Sets only the scheme ID, without the catalog attributes that
                                // CATEGORIA_TRIBUTO_IMP adds, and again replaces the whole
                                // TaxScheme.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme = new TaxSchemeType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID = new IDType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.ID.Value = valoresCampo[ind];
                                break;
                            case "NOMBRE_TRIBUTO_BPI":
                                if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                }
                                // Needs a TaxScheme from an earlier field; a category created just
                                // above has none.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name = new NameType1();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name.Value = valoresCampo[ind];
                                break;
                            case "NOMBRE_TRIBUTO_IMP":
                                if (itemsImpuesto[index].TaxSubtotal[i].TaxCategory == null)
                                {
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory = new TaxCategoryType();
                                    // The scheme is created only together with a new category; an
                                    // existing category that lacks a scheme is not given one.
                                    itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme = new TaxSchemeType();
                                }
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name = new NameType1();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.Name.Value = valoresCampo[ind];
                                break;
                            case "CODIGO_TRIBUTO_IMP":
                            case "CODIGO_TIPO_TRIBUTO":
                                // Both field names write the same TaxTypeCode and need the
                                // category and scheme to exist already.
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
                                itemsImpuesto[index].TaxSubtotal[i].TaxCategory.TaxScheme.TaxTypeCode.Value = valoresCampo[ind];
                                break;
                            case "MONEDA":
                                // Like MONTO_IMP, this case works on slot i and sets only the
                                // currency, leaving any amount as it is.
                                if (itemsImpuesto[i].TaxAmount == null) itemsImpuesto[i].TaxAmount = new TaxAmountType();
                                itemsImpuesto[i].TaxAmount.currencyID = TipoMoneda;
                                break;
                        }
                    }
                }
            }
            // As in the tax section, slots without subtotals end up null, including a slot 0 that
            // received only MONTO_TRIBUTO_LINEA or MONTO_IMP.
            for (int i = 0; i < itemsImpuesto.Length; i++)
            {
                if (itemsImpuesto[i] == null || itemsImpuesto[i].TaxSubtotal == null) itemsImpuesto[i] = null;
            }
        }
        #endregion Seccion BPI
    }
}
