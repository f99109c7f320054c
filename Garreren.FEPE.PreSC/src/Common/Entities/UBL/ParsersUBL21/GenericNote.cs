/*
 * Builds UBL 2.1 note content from values mapped to SUNAT fields, using the NOTAS field schema
 * loaded when the object is constructed. FillDatosNotas is called with one field at a time and
 * writes it into the shared CDP and Hash records or into the note's discrepancy response.
 * GetDocumentoRelacionado turns the related-document section into billing references and registers
 * each invoice or boleta reference on CDP. FillRegistrosDetraccionesDebitNote narrows the mappings
 * to its section through FiltrarListas, which sets the shared mapeosSeccion and
 * camposSUNATSeccion, then turns each detraccion record into payment terms and payment means on a
 * debit note.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Common.Entities.Esquema;
using Common.Support;
using UBL21DebitNote = UBL21.DebitNoteType;

namespace Common.Entities.UBL.ParsersUBL21
{
  public class GenericNote : CDPSUNAT
  {
    /// <summary>
    /// Loads the notes schema into Campos before any field is filled.
    /// </summary>
    public GenericNote()
    {
      var svcCampoSUNAT = new SvcCampoSUNAT();
      Campos = svcCampoSUNAT.GetEsquema(Constantes.ESQUEMAS.NOTAS);
    }

    /// <summary>
    /// Applies one SUNAT field value; a field name not in the switch changes nothing. Each case
    /// replaces the element it targets, so the same field given twice keeps the last value.
    /// </summary>
    internal void FillDatosNotas(string campoSUNAT, string valor, UBL21.ResponseType discrepancyResponse, string tipoComprobante)
    {
      switch (campoSUNAT)
      {
        case "CDP_TIPO":
          // The document type goes both to the Hash record and to CDP's IdTipoComprobante.
          Hash.TipoComprobante = valor;
          CDP.IdTipoComprobante = valor;
          break;
        case "TIPO_NOTA":
          // "07" takes the credit-note reason list (catalogo09) and "08" the debit-note list
          // (catalogo10); any other type leaves ResponseCode unset.
          if (tipoComprobante == ((int)Constantes.CDP_TIPOS.NOTA_DE_CREDITO).ToString("00"))
          {
            discrepancyResponse.ResponseCode = new UBL21.ResponseCodeType();
            discrepancyResponse.ResponseCode.Value = valor;
            discrepancyResponse.ResponseCode.listAgencyName = "PE:SUNAT";
            discrepancyResponse.ResponseCode.listName = "Tipo de nota de credito";
            discrepancyResponse.ResponseCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo09";
          }
          if (tipoComprobante == ((int)Constantes.CDP_TIPOS.NOTA_DE_DEBITO).ToString("00"))
          {
            discrepancyResponse.ResponseCode = new UBL21.ResponseCodeType();
            discrepancyResponse.ResponseCode.Value = valor;
            discrepancyResponse.ResponseCode.listAgencyName = "PE:SUNAT";
            discrepancyResponse.ResponseCode.listName = "Tipo de nota de debito";
            discrepancyResponse.ResponseCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo10";
          }
          break;
        // Both reference fields write the same ReferenceID, so if both arrive, the later call
        // wins.
        case "CDP_AFECTADO":
          discrepancyResponse.ReferenceID = new UBL21.ReferenceIDType();
          discrepancyResponse.ReferenceID.Value = valor;
          break;
        case "CDP_AFECTADO_NOTA":
          discrepancyResponse.ReferenceID = new UBL21.ReferenceIDType();
          discrepancyResponse.ReferenceID.Value = valor;
          break;
        case "MOTIVO":
          // MOTIVO becomes a single description and replaces any earlier one.
          discrepancyResponse.Description = new UBL21.DescriptionType[] { new UBL21.DescriptionType {Value = valor } };
          break;
      }
    }

    /// <summary>
    /// Returns one billing reference per related-document record, or null rather than an empty
    /// array when the section has none. CDP.EsNotaBoleta is reset to false first, so it reflects
    /// only this call.
    /// </summary>
    internal UBL21.BillingReferenceType[] GetDocumentoRelacionado()
    {
      var cuerpoReferencia = new List<UBL21.DocumentReferenceType>();
      cuerpoReferencia = FillRegistroReferencias(Constantes.SECCIONES_SUNAT.DOCUMENTO_RELACIONADO);
      CDP.EsNotaBoleta = false;
      if (cuerpoReferencia.Count > 0)
      {
        try
        {
          var billingReferenceGeneric = new UBL21.BillingReferenceType[cuerpoReferencia.Count];
          for (var i = 0; i < cuerpoReferencia.Count; i++)
          {
            billingReferenceGeneric[i] = new UBL21.BillingReferenceType
            {
              InvoiceDocumentReference = cuerpoReferencia[i]
            };
          }

          // Only the first reference's type decides EsNotaBoleta: with a boleta first and a
          // factura second, the flag is still true.
          var tipoReferencia = billingReferenceGeneric[0].InvoiceDocumentReference.DocumentTypeCode.Value;
          var strBoleta = ((int)Constantes.CDP_TIPOS.BOLETA).ToString("00");
          var strFactura = ((int)Constantes.CDP_TIPOS.FACTURA).ToString("00");

          if (tipoReferencia == strBoleta)
            CDP.EsNotaBoleta = true;

          foreach (UBL21.DocumentReferenceType refItem in cuerpoReferencia)
          {
            tipoReferencia = refItem.DocumentTypeCode.Value;
            // Only boleta and factura references are registered on CDP. Other types stay in the
            // returned array but are not added.
            if (new List<string> { strBoleta, strFactura }.Contains(tipoReferencia))
            {
              // The ID is split at its first hyphen: F001-123 gives serie F001 and correlativo
              // 123. A non-numeric correlativo leaves 0 because TryParse's result is not checked.
              var serie = refItem.ID.Value.Substring(0, refItem.ID.Value.IndexOf('-'));
              var strCorrelativo = refItem.ID.Value.Substring(refItem.ID.Value.IndexOf('-') + 1);
              var correlativo = 0;
              int.TryParse(strCorrelativo, out correlativo);

              CDP.AdicionarDocumentoReferencia(tipoReferencia, serie, correlativo);
            }
          }

          return billingReferenceGeneric;
        }
        catch (Exception ex)
        {
          throw ex;
        }
      }
      return null;
    }

    /// <summary>
    /// Fills withholding (detraccion) payment terms and payment means on the debit note for each
    /// record of the section. The terms go into the shared paymentTerms list, which replaces
    /// debitNote.PaymentTerms at the end; the returned list holds one term per record, the one
    /// its service code listed or an unlisted empty term.
    /// </summary>
    protected List<UBL21.PaymentTermsType> FillRegistrosDetraccionesDebitNote(Constantes.SECCIONES_SUNAT seccion, ref UBL21.DebitNoteType debitNote, List<UBL21.PaymentTermsType> paymentTerms)
    {
      var paymentMean = new UBL21.PaymentMeansType();
      var paymentTerm = new UBL21.PaymentTermsType();
      var result = new List<UBL21.PaymentTermsType>();
      // FiltrarListas sets the shared mapeosSeccion and camposSUNATSeccion for this section, and
      // the record count is derived from them.
      FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);
      var cantidadRegistros = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);      
      if (cantidadRegistros == 0)
      {
        return result;
      }

      // With several records, the PaymentMeans array is built up front from the paymentMeans list
      // plus one empty slot per record, so the cases below can index it by i. With a single record
      // it is created lazily.
      if (cantidadRegistros > 1)
      {
        paymentMeans.AddRange(new UBL21.PaymentMeansType[cantidadRegistros]);
        debitNote.PaymentMeans = paymentMeans.ToArray();
      }

      // result starts with one placeholder term per record, so result[i] is valid for every field
      // even when no code is given.
      for (var i = 0; i < cantidadRegistros; i++)
        result.Add(new UBL21.PaymentTermsType());
      
      foreach (var campoSUNAT in camposSUNATSeccion)
      {
        var errores = new CampoSUNATErrores();
        var valores = GetValoresCampoSUNAT(cantidadRegistros, mapeosSeccion, campoSUNAT, ref errores, false);
        // A field with no values is skipped. A field with errors adds them to Errores and writes
        // nothing for any record.
        if (valores == null || valores.Count == 0) continue;
        if (errores.Count != 0) Errores.AddRange(errores);
        else
        {
          for (var i = 0; i < cantidadRegistros; i++)
          {
            var j = i;
            // When a field has fewer values than records, the first value is used for every
            // record; for example, 3 records and one account number put that number on all three.
            if (valores.Count < cantidadRegistros)
              j = 0;

            switch (campoSUNAT.Campo)
            {
              case "CODIGO_BIEN_SERVICIO_DTR":
                // An empty code skips this record, and continue moves the for loop on to the next
                // record.
                if (string.IsNullOrEmpty(valores[j])) continue;
                    paymentTerm = new UBL21.PaymentTermsType();
                paymentTerm.PaymentMeansID = new UBL21.PaymentMeansIDType();
                paymentTerm.PaymentMeansID.Value = valores[j];
                paymentTerm.PaymentMeansID.schemeName = "Codigo de detraccion";
                paymentTerm.PaymentMeansID.schemeAgencyName = "PE:SUNAT";
                paymentTerm.PaymentMeansID.schemeURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo54";

                // On the first record, if the note already has a first payment term, its ID is
                // kept and the shared list is cleared, so the terms are rebuilt from this section.
                if (i == 0 && debitNote.PaymentTerms?[0] != null)
                {
                  paymentTerm.ID = debitNote.PaymentTerms[0].ID;
                  paymentTerms.Clear();
                }
                paymentTerms.Add(paymentTerm);
                // result[i] now points to the listed term, so amount and percent written later for
                // record i end up in PaymentTerms.
                result[i] = paymentTerm;
                break;
              case "NUMETO_CTA_DTR":
                if (!string.IsNullOrEmpty(valores[j]))
                {
                  // With a single record, PaymentMeans is created here with one entry, which index
                  // i = 0 fits.
                  if (debitNote.PaymentMeans == null)
                  {
                    debitNote.PaymentMeans = new UBL21.PaymentMeansType[1];
                    debitNote.PaymentMeans[0] = new UBL21.PaymentMeansType();
                  }
                  debitNote.PaymentMeans[i] = debitNote.PaymentMeans[i] ?? new UBL21.PaymentMeansType();
                  debitNote.PaymentMeans[i].PayeeFinancialAccount = debitNote.PaymentMeans[i].PayeeFinancialAccount ?? new UBL21.FinancialAccountType();
                  debitNote.PaymentMeans[i].PayeeFinancialAccount.ID = debitNote.PaymentMeans[i].PayeeFinancialAccount.ID ?? new UBL21.IDType();
                  debitNote.PaymentMeans[i].PayeeFinancialAccount.ID.Value = valores[j];
                  // The payment code is copied from the first means, so this means gets a code
                  // only if FORMA_PAGO_DTR was already applied to record 0. For i = 0 this assigns
                  // the code to itself.
                  debitNote.PaymentMeans[i].PaymentMeansCode = debitNote.PaymentMeans[0].PaymentMeansCode;
                }
                break;
              case "MONTO_DETRACCION_DTR":
                if (!string.IsNullOrEmpty(valores[j]))
                {
                  if (paymentTerm == null) paymentTerm = new UBL21.PaymentTermsType();
                  // Amount and PaymentPercent go to the record's term; a record without a code
                  // has none in the list, so they are left out with it.
                  if (result[i].Amount == null) result[i].Amount = new UBL21.AmountType1();
                  // Amount and percent land on the listed term only if CODIGO_BIEN_SERVICIO_DTR
                  // comes earlier in camposSUNATSeccion. Otherwise they go to the placeholder,
                  // which the code case later replaces in result.
                  result[i].Amount.Value = Support.UtilsStrings.ToDecimal(valores[j]);
                  if (result[i].Amount.currencyID.ToString() != string.Empty)
                    result[i].Amount.currencyID = UBL21.CurrencyCodeContentType.PEN;
                }
                break;
              case "PORCENTAJE_DTR":
                if (!string.IsNullOrEmpty(valores[j]))
                {
                  if (paymentTerm == null) paymentTerm = new UBL21.PaymentTermsType();
                  if (result[i].PaymentPercent == null) result[i].PaymentPercent = new UBL21.PaymentPercentType();
                  result[i].PaymentPercent.Value = Support.UtilsStrings.ToDecimal(valores[j]);
                }
                break;
              case "INDICADOR_DTR":
                if (!string.IsNullOrEmpty(valores[j]))
                {
                  if (debitNote.PaymentMeans == null)
                  {
                    debitNote.PaymentMeans = new UBL21.PaymentMeansType[1];
                    debitNote.PaymentMeans[0] = new UBL21.PaymentMeansType();
                  }
                  debitNote.PaymentMeans[i] = debitNote.PaymentMeans[i] ?? new UBL21.PaymentMeansType();
                  // Each indicator value replaces the means ID of its record.
                  debitNote.PaymentMeans[i].ID = new UBL21.IDType();
                  debitNote.PaymentMeans[i].ID.Value = valores[j];
                }
                break;
              case "FORMA_PAGO_DTR":
                if (!string.IsNullOrEmpty(valores[j]))
                {
                  if (debitNote.PaymentMeans == null)
                  {
                    debitNote.PaymentMeans = new UBL21.PaymentMeansType[1];
                    debitNote.PaymentMeans[0] = new UBL21.PaymentMeansType();
                  }
                  debitNote.PaymentMeans[i] = debitNote.PaymentMeans[i] ?? new UBL21.PaymentMeansType();
                  // The payment-means code carries SUNAT's catalogo59 list attributes alongside
                  // the record's value.
                  debitNote.PaymentMeans[i].PaymentMeansCode = new UBL21.PaymentMeansCodeType1();
                  debitNote.PaymentMeans[i].PaymentMeansCode.Value = valores[j];
                  debitNote.PaymentMeans[i].PaymentMeansCode.listName = "Medio de pago";
                  debitNote.PaymentMeans[i].PaymentMeansCode.listAgencyName = "PE:SUNAT";
                  debitNote.PaymentMeans[i].PaymentMeansCode.listURI = "urn:pe:gob:sunat:cpe:see:gem:catalogos:catalogo59";
                }
                break;
            }
          }
        }
      }
      // The shared list replaces the note's PaymentTerms. It still holds any terms the caller put
      // in it unless the first record's code cleared them above.
      debitNote.PaymentTerms = paymentTerms.ToArray();
      return result;
    }
  }
}
