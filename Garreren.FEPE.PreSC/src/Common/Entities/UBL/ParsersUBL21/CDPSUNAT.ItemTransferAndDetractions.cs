/*
 * Builds UBL item-level structures from ERP sub-records for one SUNAT section: per-line tax totals
 * and subtotals, item properties for goods transfer with payment means, and delivery entries with
 * shared terms and party identities. Each method first narrows the shared mapeosSeccion and
 * camposSUNATSeccion fields to the section and counts its records. It then walks the section's
 * fields in order, fetching one value per record, or a single value reused for every record, and
 * writes it into the object at that record's index. Fields with errors add them to Errores and are
 * not applied. Several fields only extend objects made by an earlier field, so the order of
 * camposSUNATSeccion matters. Results also reach the shared paymentMeans, _partyIdentification and
 * AsignarSeccionTRA members.
 */
using Common.Entities.Esquema;
using Common.Entities.Parser;
using Common.Entities.Mapeo;
using Common.Entities.UBL;
using Common.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using UBL21;

namespace Common.Entities.UBL.ParsersUBL21
{
    public partial class CDPSUNAT
    {
        /// <summary>
        /// Fills the caller's itemsImpuesto array in place instead of returning a result. Slot 0 is
        /// reused or created, each mapped field writes into an entry's TaxAmount or TaxSubtotal,
        /// and at the end every entry without subtotals is set to null. When the section has no
        /// records nothing changes, not even that pruning.
        /// </summary>
        protected void CreateItemImpuestos(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords, TaxTotalType[] itemsImpuesto)
        {
            // Rebinds the shared mapeosSeccion and camposSUNATSeccion fields to this section; the
            // two calls below read them, so this has to come first.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            // The record count sizes every TaxSubtotal array created below and bounds the
            // per-record loop.
            int count = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (count == 0) return;
            foreach (var campoSUNAT in camposSUNATSeccion)
            {
                // i picks which itemsImpuesto entry receives subtotal data. It is reset to 0 for
                // every field, so each field works it out again from the entries' TaxAmount
                // values.
                int i = 0;
                var erroresCampo = new CampoSUNATErrores();
                // One value per record is expected; a shorter list is treated as one value shared
                // by all records (see z below).
                List<string> list = GetValoresCampoSUNAT(count, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);
                // A field with no values is skipped before its errors are looked at, so those
                // errors are not reported.
                if (list.Count == 0)
                    continue;
                // Any error on the field keeps all of its values out of the tax objects; the
                // errors are added to Errores instead.
                if (erroresCampo.Count != 0)
                {
                    Errores.AddRange(erroresCampo);
                }
                else 
                {
                    UBL21.TaxTotalType taxTotal;
                    // The first entry carries the line total; it is reused when present and
                    // created when the slot is empty.
                    if (itemsImpuesto.Length != 0 && itemsImpuesto[0] != null)
                    {
                        taxTotal = itemsImpuesto[0];
                    }
                    else 
                    {
                        taxTotal = new TaxTotalType();
                        itemsImpuesto[0] = taxTotal;
                    }
                    // The line total takes only the first value, whatever the record count, and is
                    // written once rather than per record.
                    if (campoSUNAT.Campo.Equals("MONTO_TRIBUTO_LINEA"))
                    {
                        if (taxTotal.TaxAmount == null) taxTotal.TaxAmount = new TaxAmountType();
                        // The total goes into the TaxAmount of entry 0 and is tagged with
                        // TipoMoneda.
                        taxTotal.TaxAmount.Value = UtilsStrings.ToDecimal(list[0], 2);
                        taxTotal.TaxAmount.currencyID = TipoMoneda;
                    }
                    else
                        for (int n = 0; n < count; ++n)
                        {
                            // z is the value index. With count 3 and a list of one value, z stays
                            // 0 and all three records get that value; with three values, record n
                            // gets value n.
                            int z = n;
                            if (list.Count < count) z = 0;
                            // i moves to the latest entry n above 0 whose TaxAmount is set and
                            // non-zero. Example: count 3, entry 1 amount 5, entry 2 amount 0: n 0
                            // leaves i at 0, n 1 sets i to 1, n 2 keeps i at 1, so subtotals 1 and
                            // 2 both go to entry 1's TaxSubtotal array.
                            if (n < itemsImpuesto.Length)
                            {
                                if (itemsImpuesto[n] != null)
                                    if (itemsImpuesto[n].TaxAmount != null && itemsImpuesto[n].TaxAmount.Value != decimal.Zero)
                                        if (n != 0) i = n;
                            }
                            switch (campoSUNAT.Campo)
                            {
                                // MONTO_IMP and MONEDA write to entry n itself, not to entry i,
                                // and expect that entry to exist already.
                                case "MONTO_IMP":
                                    if (itemsImpuesto[n].TaxAmount == null) itemsImpuesto[n].TaxAmount = new TaxAmountType();
                                    itemsImpuesto[n].TaxAmount.Value = UtilsStrings.ToDecimal(list[z], 2);
                                    itemsImpuesto[n].TaxAmount.currencyID = TipoMoneda;
                                    break;
                                // Subtotal-creating field: the array on entry i is sized to count
                                // on first use and slot n is created when empty, so later fields
                                // for the same n can find TaxSubtotal[n].
                                case "TOTAL_VALORVENTA_IMP":
                                    if (itemsImpuesto[i].TaxSubtotal == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal = new TaxSubtotalType[count];
                                    }
                                    if (itemsImpuesto[i].TaxSubtotal[n] == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal[n] = new TaxSubtotalType();
                                    }
                                    // TaxableAmount is replaced, not merged, each time this field
                                    // runs.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxableAmount = new TaxableAmountType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxableAmount.Value = UtilsStrings.ToDecimal(list[z], 2);
                                    itemsImpuesto[i].TaxSubtotal[n].TaxableAmount.currencyID = TipoMoneda;
                                    break;
                                // Same creation rule as the taxable amount; the value is stored as
                                // a base unit measure rather than an amount.
                                case "CANTIDAD_BOLSAS_PLASTICAS":
                                    if (itemsImpuesto[i].TaxSubtotal == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal = new TaxSubtotalType[count];
                                    }
                                    if (itemsImpuesto[i].TaxSubtotal[n] == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal[n] = new TaxSubtotalType();
                                    }

                                    itemsImpuesto[i].TaxSubtotal[n].BaseUnitMeasure = new BaseUnitMeasureType();
                                    itemsImpuesto[i].TaxSubtotal[n].BaseUnitMeasure.Value = UtilsStrings.ToDecimal(list[z], 2);
                                    // The quantity is always tagged with unit code NIU, whatever
                                    // the source value.
                                    itemsImpuesto[i].TaxSubtotal[n].BaseUnitMeasure.unitCode = UnitCodeContentType.NIU;
                                    break;
                                case "MONTO_UNITARIO":
                                    // Unlike the two fields above, this creates only the array and
                                    // not slot n, so TaxSubtotal[n] has to exist already from an
                                    // earlier subtotal field.
                                    if (itemsImpuesto[i].TaxSubtotal == null)
                                        itemsImpuesto[i].TaxSubtotal = new TaxSubtotalType[count];
                                    // A new TaxCategory replaces any earlier one, dropping
                                    // whatever earlier category fields set on it for this
                                    // subtotal.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory = new TaxCategoryType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.PerUnitAmount = new PerUnitAmountType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.PerUnitAmount.Value
                                        = UtilsStrings.ToDecimal(list[z], 2);
                                    // The per-unit amount is always tagged PEN, while the other
                                    // amounts here use TipoMoneda.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.PerUnitAmount.currencyID = CurrencyCodeContentType.PEN;
                                    break;
                                case "IMPORTE_TRIBUTO_IMP":
                                    // Relies on TaxSubtotal[n] of entry i having been created by a
                                    // subtotal field that comes earlier in camposSUNATSeccion.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxAmount = new TaxAmountType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxAmount.Value = UtilsStrings.ToDecimal(list[z], 2);
                                    itemsImpuesto[i].TaxSubtotal[n].TaxAmount.currencyID = TipoMoneda;
                                    break;
                                case "CATEGORIA_TRIBUTO_IMP":
                                    // Replaces the whole TaxCategory, so a PerUnitAmount set
                                    // earlier by MONTO_UNITARIO for the same subtotal is
                                    // discarded; the scheme ID gets the catalogue 05 attributes.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory = new TaxCategoryType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme = new TaxSchemeType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID = new IDType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID.Value = list[z];
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID.schemeName = "Codigo de tributos";
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID.schemeAgencyName = "PE:SUNAT";
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo05";
                                    break;
                                case "IDENTIFICACION_CATEGORIA_TRIBUTO":
                                    // Keeps an existing TaxCategory but always replaces its
                                    // TaxScheme, so a scheme name or type code set before this
                                    // field is dropped; no catalogue attributes are added here.
                                    if (itemsImpuesto[i].TaxSubtotal[n].TaxCategory == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal[n].TaxCategory = new TaxCategoryType();
                                    }
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme = new TaxSchemeType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID = new IDType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.ID.Value = list[z];
                                    break;
                                case "NOMBRE_TRIBUTO_BPI":
                                    if (itemsImpuesto[i].TaxSubtotal[n].TaxCategory == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal[n].TaxCategory = new TaxCategoryType();
                                        itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme = new TaxSchemeType();
                                    }
                                    // When the category already exists, this relies on TaxScheme
                                    // having been created by an earlier category field.
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.Name = new NameType1();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.Name.Value = list[z];
                                    break;
                                case "NOMBRE_TRIBUTO_IMP":
                                    // Writes the same TaxScheme.Name as NOMBRE_TRIBUTO_BPI, so
                                    // when both are mapped the later one in field order wins.
                                    if (itemsImpuesto[i].TaxSubtotal[n].TaxCategory == null)
                                    {
                                        itemsImpuesto[i].TaxSubtotal[n].TaxCategory = new TaxCategoryType();
                                        itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme = new TaxSchemeType();
                                    }
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.Name = new NameType1();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.Name.Value = list[z];
                                    break;
                                // Both codes land on the same TaxTypeCode, so the later field
                                // wins; the category and its scheme must have been created by an
                                // earlier field.
                                case "CODIGO_TRIBUTO_IMP":
                                case "CODIGO_TIPO_TRIBUTO":
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.TaxTypeCode = new TaxTypeCodeType();
                                    itemsImpuesto[i].TaxSubtotal[n].TaxCategory.TaxScheme.TaxTypeCode.Value = list[z];
                                    break;
                                case "MONEDA":
                                    // Only sets the currency on entry n's TaxAmount, creating that
                                    // amount with no value when it is missing.
                                    if (itemsImpuesto[n].TaxAmount == null) itemsImpuesto[n].TaxAmount = new TaxAmountType();
                                    itemsImpuesto[n].TaxAmount.currencyID = TipoMoneda;
                                    break;
                            }
                        }
                }
            }
            // Pruning pass: entries that never got a subtotal become null, including slot 0 when
            // it holds only the line total from MONTO_TRIBUTO_LINEA.
            for (int j = 0; j < itemsImpuesto.Length; ++j)
            {
                if (itemsImpuesto[j] == null || itemsImpuesto[j].TaxSubtotal == null)
                    itemsImpuesto[j] = null;
            }

        }

        /// <summary>
        /// Returns one ItemPropertyType per record, filled from the section's fields. As side
        /// effects it appends payment means to the shared paymentMeans list and sets
        /// AsignarSeccionTRA when most property values are written. With no records an empty list
        /// comes back and nothing else changes.
        /// </summary>
        protected List<ItemPropertyType> CreateItemsTrasladoBienes(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords, bool documentType)
        {
            // Holds the last payment means built; each FORMA_PAGO_TRA value replaces it with a
            // fresh object before adding it.
            PaymentMeansType paymentMeansType = new PaymentMeansType();
            List<ItemPropertyType> list = new Common.Entities.Base.List<ItemPropertyType>();
            // Rebinds the shared section fields as in the tax method; the count below depends on
            // them.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int count = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (count == 0) return list;
            else
            {
                // Creating one entry per record up front lets every field below index list[k]
                // directly, in any field order.
                for (int j = 0; j < count; ++j)
                {
                    list.Add(new ItemPropertyType());
                }
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var erroresCampo = new CampoSUNATErrores();
                    List<string> list1 = GetValoresCampoSUNAT(count, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);
                    if (list1.Count == 0)
                        continue;
                    // A field with errors contributes nothing to any record; its errors go to
                    // Errores.
                    if (erroresCampo.Count != 0)
                    {
                        Errores.AddRange(erroresCampo);
                    }
                    else
                    {
                        for (int k = 0; k < count; ++k)
                        {
                            int z = k;
                            // As elsewhere, a list shorter than count reuses its first value for
                            // every record.
                            if (list1.Count < count) z = 0;
                            switch (campoSUNAT.Campo)
                            {
                                case "NOMBRE_CONCEPTO_TRA":
                                    // Empty values are skipped per record, so a record can hold
                                    // properties from other fields while lacking this one.
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].Name == null)
                                            list[k].Name = new NameType1();
                                        list[k].Name.Value = list1[z];
                                        // This method only ever sets the flag to true; a value
                                        // from VALOR_CONCEPTO_TRA alone does not set it.
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "CODIGO_CONCEPTO_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].NameCode == null)
                                            list[k].NameCode = new NameCodeType();
                                        list[k].NameCode.Value = list1[z];
                                        list[k].NameCode.listName = "Propiedad del item";
                                        list[k].NameCode.listAgencyName = "PE:SUNAT";
                                        // The name code carries the catalogue 55 list attributes.
                                        list[k].NameCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo55";
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "VALOR_CONCEPTO_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].Value == null)
                                        {
                                            list[k].Value = new UBL21.ValueType();
                                        }
                                        list[k].Value.Value = list1[z];
                                    }
                                    break;
                                case "HORA_INICIO_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Creates a new UsabilityPeriod each time, so a start
                                        // date, duration or end date set by an earlier field for
                                        // this record is lost; the other period fields reuse an
                                        // existing period.
                                        list[k].UsabilityPeriod = new PeriodType();
                                        list[k].UsabilityPeriod.StartTime = new StartTimeType();
                                        list[k].UsabilityPeriod.StartTime.Value = list1[z];
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "FECHA_DESCARGA_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].UsabilityPeriod == null)
                                            list[k].UsabilityPeriod = new PeriodType();
                                        list[k].UsabilityPeriod.StartDate = new StartDateType();
                                        // DateTime.Parse uses the current culture and throws
                                        // FormatException on text it cannot read, which ends the
                                        // whole method.
                                        list[k].UsabilityPeriod.StartDate.Value = DateTime.Parse(list1[z]);
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "CANTIDAD_ESPECIE_VENDIDA_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        list[k].ValueQuantity = new ValueQuantityType();
                                        list[k].ValueQuantity.Value = UtilsStrings.ToDecimal(list1[z]);
                                        // The quantity is always tagged TNE, and unitCodeSpecified
                                        // is set so the unit code goes out with the value.
                                        list[k].ValueQuantity.unitCode = UnitCodeContentType.TNE;
                                        list[k].ValueQuantity.unitCodeSpecified = true;
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "NUMERO_DIAS_PERMANENCIA_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].UsabilityPeriod == null)
                                            list[k].UsabilityPeriod = new PeriodType();
                                        list[k].UsabilityPeriod.DurationMeasure = new DurationMeasureType();
                                        list[k].UsabilityPeriod.DurationMeasure.Value = UtilsStrings.ToDecimal(list1[z]);
                                        // The duration is always tagged with the DAY unit code.
                                        list[k].UsabilityPeriod.DurationMeasure.unitCode = UnitCodeContentType.DAY;
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                                case "FORMA_PAGO_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Each non-empty value adds its own PaymentMeansType to
                                        // the shared paymentMeans list, so with count 2 and one
                                        // shared value two identical entries are added.
                                        paymentMeansType = new PaymentMeansType();
                                        paymentMeansType.PaymentMeansCode = new UBL21.PaymentMeansCodeType1();
                                        paymentMeansType.PaymentMeansCode.Value = list1[z];
                                        paymentMeansType.PaymentMeansCode.listName = "Medio de pago";
                                        paymentMeansType.PaymentMeansCode.listAgencyName = "PE:SUNAT";
                                        paymentMeansType.PaymentMeansCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo59";
                                        paymentMeans.Add(paymentMeansType);
                                    }
                                    break;
                                case "CODIGO_TRANSACCION_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Indexes paymentMeans by record, so it relies on
                                        // paymentMeans holding an entry at index k, such as one
                                        // added by FORMA_PAGO_TRA earlier in field order. The
                                        // PaymentID array is sized to count and only slot k is
                                        // filled.
                                        if (paymentMeans[k].PaymentID == null)
                                            paymentMeans[k].PaymentID = new PaymentIDType[count];
                                        paymentMeans[k].PaymentID[k] = new PaymentIDType();
                                        paymentMeans[k].PaymentID[k].Value = list1[z];
                                    }
                                    break;                 
                                case "PERIODO_PAGO_TRA":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        if (list[k].UsabilityPeriod == null)
                                            list[k].UsabilityPeriod = new PeriodType();

                                        // The value is parsed with DateTime.Parse and stored as
                                        // the end date of the same period that holds the start
                                        // date and duration.
                                        list[k].UsabilityPeriod.EndDate = new EndDateType();
                                        list[k].UsabilityPeriod.EndDate.Value = DateTime.Parse(list1[z]);
                                        AsignarSeccionTRA = true;
                                    }
                                    break;
                            }
                        }
                    }
                }


                return list;
            }
        }

        /// <summary>
        /// Builds one DeliveryType per record with despatch and delivery addresses and
        /// instructions, plus a pool of delivery terms that every record ends up sharing, and
        /// appends non-null party identities to the _partyIdentification field. With no records an
        /// empty list comes back and nothing else changes.
        /// </summary>
        protected List<DeliveryType> FillRegistrosItemsDetracciones(Constantes.SECCIONES_SUNAT seccion, ERPRecords erpSubrecords)
        {
            // i and j are cursors into deliveryTermsList for amounts and IDs. They run across all
            // records and all fields and are never reset, so terms are filled in the order values
            // arrive rather than by record.
            int i = 0;
            int j = 0;
            // Party identities by record index; entries are null for records with no BVME_OTR
            // value.
            List<PartyIdentificationType> list = new List<PartyIdentificationType>();
            // Ends up as a copy of the pooled terms.
            List<DeliveryTermsType> list2 = new List<DeliveryTermsType>();
            List<DeliveryTermsType> deliveryTermsList = new List<DeliveryTermsType>();
            var listDeliver = new List<DeliveryType>();
            // Rebinds the shared section fields as in the other two methods.
            FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
            int count = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion, erpSubrecords);
            if (count == 0) return listDeliver;
            else
            {
                deliveryTermsList = new List<DeliveryTermsType>();
                for (int k = 0; k < count; ++k)
                {
                    // The three-slot DeliveryTerms array is a placeholder that is replaced at the
                    // end. Three terms per record make a pool of 3 × count, e.g. 6 for two
                    // records.
                    listDeliver.Add(new DeliveryType { DeliveryTerms = new DeliveryTermsType[3] });
                    for (int t = 0; t < 3; t++) deliveryTermsList.Add(new DeliveryTermsType());
                }
                foreach (var campoSUNAT in camposSUNATSeccion)
                {
                    var erroresCampo = new CampoSUNATErrores();
                    List<string> list1 = GetValoresCampoSUNAT(count, mapeosSeccion, campoSUNAT, erpSubrecords, ref erroresCampo, false);
                    if (list1.Count == 0)
                        continue;
                    if (erroresCampo.Count != 0)
                    {
                        Errores.AddRange(erroresCampo);
                    }
                    else
                    {
                        for (int l = 0; l < count; ++l)
                        {
                            int z = l;
                            // A list shorter than count reuses its first value for every record.
                            if (list1.Count < count) z = 0;
                            switch (campoSUNAT.Campo)
                            {
                                case "DIRECCION_ORIGEN_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Builds the despatch address ID for record l, creating
                                        // Despatch and DespatchAddress as needed, with the INEI
                                        // Ubigeos scheme attributes.
                                        if (listDeliver[l] == null)
                                            listDeliver[l] = new DeliveryType();
                                        if (listDeliver[l].Despatch == null)
                                            listDeliver[l].Despatch = new DespatchType();
                                        if (listDeliver[l].Despatch.DespatchAddress == null)
                                            listDeliver[l].Despatch.DespatchAddress = new AddressType();
                                        listDeliver[l].Despatch.DespatchAddress.ID = new IDType();
                                        listDeliver[l].Despatch.DespatchAddress.ID.Value = list1[z];
                                        listDeliver[l].Despatch.DespatchAddress.ID.schemeAgencyName = "PE:INEI";
                                        listDeliver[l].Despatch.DespatchAddress.ID.schemeName = "Ubigeos";
                                    }
                                    break;
                                case "DESCRIPCION_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Relies on Despatch and DespatchAddress for this record,
                                        // which DIRECCION_ORIGEN_OTR creates when it runs first
                                        // with a non-empty value. The line array is sized to count
                                        // and only slot l is filled, so record 1 of 2 has a null
                                        // slot 0.
                                        if (listDeliver[l].Despatch.DespatchAddress.AddressLine == null)
                                            listDeliver[l].Despatch.DespatchAddress.AddressLine = new AddressLineType[count];
                                        listDeliver[l].Despatch.DespatchAddress.AddressLine[l] = new AddressLineType();
                                        if (listDeliver[l].Despatch.DespatchAddress.AddressLine[l].Line == null)
                                            listDeliver[l].Despatch.DespatchAddress.AddressLine[l].Line = new LineType();
                                        listDeliver[l].Despatch.DespatchAddress.AddressLine[l].Line.Value = list1[z];
                                    }
                                    break;
                                case "PUNTO_DESTINO_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Mirrors the origin address: the delivery location and
                                        // its address are created on demand and the ID gets the
                                        // Ubigeos attributes.
                                        if (listDeliver[l].DeliveryLocation == null)
                                            listDeliver[l].DeliveryLocation = new LocationType1();
                                        if (listDeliver[l].DeliveryLocation.Address == null)
                                            listDeliver[l].DeliveryLocation.Address = new AddressType();
                                        listDeliver[l].DeliveryLocation.Address.ID = new IDType();
                                        listDeliver[l].DeliveryLocation.Address.ID.Value = list1[z];
                                        listDeliver[l].DeliveryLocation.Address.ID.schemeAgencyName = "PE:INEI";
                                        listDeliver[l].DeliveryLocation.Address.ID.schemeName = "Ubigeos";
                                    }
                                    break;
                                case "DIRECCION_DESTINO_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Relies on DeliveryLocation.Address from
                                        // PUNTO_DESTINO_OTR and allocates a fresh line array for
                                        // each value, so only slot l holds a line.
                                        listDeliver[l].DeliveryLocation.Address.AddressLine = new AddressLineType[count];
                                        listDeliver[l].DeliveryLocation.Address.AddressLine[l] = new AddressLineType();
                                        listDeliver[l].DeliveryLocation.Address.AddressLine[l].Line = new LineType();
                                        listDeliver[l].DeliveryLocation.Address.AddressLine[l].Line.Value = list1[z];
                                    }
                                    break;
                                case "DETALLE_INSTRUCCIONES_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Instructions are indexed by record: the array is sized
                                        // to count and only slot l is set.
                                        if (listDeliver[l].Despatch == null)
                                            listDeliver[l].Despatch = new DespatchType();
                                        if (listDeliver[l].Despatch.Instructions == null)
                                            listDeliver[l].Despatch.Instructions = new InstructionsType[count];
                                        listDeliver[l].Despatch.Instructions[l] = new InstructionsType();
                                        listDeliver[l].Despatch.Instructions[l].Value = list1[z];
                                    }
                                    break;
                                case "VALOR_REFERENCIA_SERVICIO_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // ID-type values (this field,
                                        // VALOR_REFERENCIAL_CARGA_EFECTIVA_OTR and
                                        // CANTIDAD_UTIL_NOMINAL_OTR) share cursor j. With one
                                        // record and all three mapped, they fill terms 0, 1 and 2
                                        // in field order, and the amount fields fill the same
                                        // three terms through i, so each ID pairs with the amount
                                        // at the same position.
                                        deliveryTermsList[j].ID = new IDType();
                                        deliveryTermsList[j].ID.Value = list1[z];
                                        j++;
                                    }
                                    break;
                                case "VALOR_REFERENCIAL_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // Amount values from three fields share cursor i and are
                                        // always tagged PEN.
                                        deliveryTermsList[i].Amount = new AmountType1();
                                        deliveryTermsList[i].Amount.Value = UtilsStrings.ToDecimal(list1[z]);
                                        deliveryTermsList[i].Amount.currencyID = CurrencyCodeContentType.PEN;
                                        i++;
                                    }
                                    break;
                                case "VALOR_REFERENCIAL_CARGA_EFECTIVA_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        deliveryTermsList[j].ID = new IDType();
                                        deliveryTermsList[j].ID.Value = list1[z];
                                        j++;
                                    }
                                    break;
                                case "CANTIDAD_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        deliveryTermsList[i].Amount = new AmountType1();
                                        deliveryTermsList[i].Amount.Value = UtilsStrings.ToDecimal(list1[z]);
                                        deliveryTermsList[i].Amount.currencyID = CurrencyCodeContentType.PEN;
                                        i++;
                                    }
                                    break;
                                case "CANTIDAD_UTIL_NOMINAL_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        deliveryTermsList[j].ID = new IDType();
                                        deliveryTermsList[j].ID.Value = list1[z];
                                        j++;
                                    }
                                    break;
                                case "CANTIDAD2_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        deliveryTermsList[i].Amount = new AmountType1();
                                        deliveryTermsList[i].Amount.Value = UtilsStrings.ToDecimal(list1[z]);
                                        deliveryTermsList[i].Amount.currencyID = CurrencyCodeContentType.PEN;
                                        i++;
                                    }
                                    break;
                                case "BVME_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // The list is padded up to index l, so that each record
                                        // keeps its identity at its own index.
                                        while (list.Count <= l)
                                            list.Add(null);
                                        if (list[l] == null)
                                            list[l] = new PartyIdentificationType();
                                        list[l].ID = new IDType();
                                        list[l].ID.Value = list1[z];
                                    }
                                    break;
                                case "TIPO_DOCUMENTO_IDENTIDAD_OTR":
                                    if (!string.IsNullOrEmpty(list1[z]))
                                    {
                                        // The document type is attached only when BVME_OTR already
                                        // stored an ID for this record, so it has to come later in
                                        // field order; otherwise the value is ignored.
                                        if (list.Count > l && list[l] != null && list[l].ID != null)
                                        {
                                            list[l].ID.schemeID = list1[z];
                                            list[l].ID.schemeName = "Documento de Identidad";
                                            list[l].ID.schemeAgencyName = "PE:SUNAT";
                                            list[l].ID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo06";
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Null padding entries are dropped, so the appended identities no longer line up
                // with record indexes.
                _partyIdentification.AddRange(list.Where(p => p != null).ToArray());
                // list2 started empty, so it now holds exactly the pooled terms.
                list2.AddRange(deliveryTermsList.ToArray());
                // Every delivery receives its own array holding the same term objects, so each
                // record carries the whole pool, e.g. six terms each for two records.
                for (int m = 0; m < count; ++m)
                    listDeliver[m].DeliveryTerms = list2.ToArray();
                return listDeliver;
            }
        }
    }
}
