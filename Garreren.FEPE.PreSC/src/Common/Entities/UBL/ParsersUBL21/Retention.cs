/*
 * Builds a UBL retention document (RetentionType) from one parsed ERP file by filling it one
 * section at a time. GetXMLSUNAT stores the file and its mappings in inherited state.
 * GetXMLRetention then fills, in this order: two UBL extensions, the header fields, the agent
 * party, the receiver party, the totals, the related-document references taken from "CRE"
 * subrecords and their "PAG"/"DRE"/"TCA" children, and finally the signature. The section methods
 * share the inherited mapeosSeccion and camposSUNATSeccion, so each one calls FiltrarListas before
 * reading them. Field-level errors gather in Errores, and exceptions are rethrown with the section
 * name added; several fields are also copied into Hash and CDP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UBL20;
using Common.Entities.Parser;
using Common.Entities.Esquema;
using System.Security.Cryptography;
using Common.Support;

using System.Xml.Serialization;
using log4net;

namespace Common.Entities.UBL.ParsersUBL21
{
	public class Retention : CDPSUNAT
	{
		/// <summary>
		/// Holds the extensions appended by FillMainXmlNodesEnc and
		/// FillMainXmlNodesAddtionalInformation, in call order. It lives as long as the instance
		/// and is never cleared, so every GetXMLRetention call appends two more entries.
		/// </summary>
		List<UBLExtensionType> ublExtensionsList = new List<UBLExtensionType>();

		public Retention()
		{
			// Loads the field schema for retention documents into Campos, which the section
			// methods go through field by field.
			SvcCampoSUNAT CamposServices = new SvcCampoSUNAT();
			Campos = CamposServices.GetEsquema(Constantes.ESQUEMAS.COMPROBANTE_RETENCION);
		}

		public UBL20.RetentionType GetXMLSUNAT(ERPFile fileData, ref CampoSUNATErrores errores)
		{
			// FileData and Mapeos must be set before GetXMLRetention, because every section method
			// that runs after this reads them.
			FileData = fileData;
			Mapeos = fileData.Mapa.Mapeos;
			UBL20.RetentionType retention = GetXMLRetention();
			// Copies the errors gathered while building into the caller's list, so errores must
			// not be null. A document is returned even when errors were recorded.
			errores.AddRange(Errores);
			return retention;
		}

		private UBL20.RetentionType GetXMLRetention()
		{
			UBL20.RetentionType Retention = new UBL20.RetentionType();
			// Creates the nested objects that later steps write into without null checks: each
			// party gets one identification with an ID.
			Retention.AgentParty = new PartyType();
			Retention.ReceiverParty = new PartyType();
			Retention.AgentParty.PartyIdentification = new PartyIdentificationType[1];
			Retention.ReceiverParty.PartyIdentification = new PartyIdentificationType[1];
			Retention.AgentParty.PartyIdentification[0] = new PartyIdentificationType();
			Retention.ReceiverParty.PartyIdentification[0] = new PartyIdentificationType();
			Retention.AgentParty.PartyIdentification[0].ID = new IDType();
			Retention.ReceiverParty.PartyIdentification[0].ID = new IDType();
			// This one-element array is only a placeholder. The assignment after
			// FillMainXmlNodesComprobanteRelacionado replaces it, and the result is an empty array
			// when there are no CRE subrecords.
			Retention.SUNATRetentionDocumentReference = new SUNATRetentionDocumentReferenceType[1];
			Retention.SUNATRetentionDocumentReference[0] = new SUNATRetentionDocumentReferenceType();

			FillMainXmlNodesEnc(Retention, Constantes.SECCIONES_SUNAT.HEADER);
			FillMainXmlNodesAddtionalInformation(Retention, Constantes.SECCIONES_SUNAT.HEADER);

			// ToArray takes a snapshot here, after both extension methods have run. Anything added
			// to the list later would not appear in the document.
			Retention.UBLExtensions = ublExtensionsList.ToArray();

			FillMainXmlNodesComunes(Retention, Constantes.SECCIONES_SUNAT.HEADER);

			FillMainXmlNodesInformacionEmisor(Retention, Constantes.SECCIONES_SUNAT.INFORMACION_EMISOR);

			FillMainXmlNodesInformacionProveedor(Retention, Constantes.SECCIONES_SUNAT.INFORMACION_PROVEEDOR);

			FillMainXmlNodesRetencionComprobante(Retention, Constantes.SECCIONES_SUNAT.RETENCION_COMPROBANTE);

			List<SUNATRetentionDocumentReferenceType> relatedDocumentReferences = new List<SUNATRetentionDocumentReferenceType>();
			relatedDocumentReferences.AddRange(FillMainXmlNodesComprobanteRelacionado(Retention));
			Retention.SUNATRetentionDocumentReference = relatedDocumentReferences.ToArray();

			// Runs last because it reads the agent's RUC and registration name set by the issuer
			// section. If the mapping gives no issuer NOMBRE, PartyLegalEntity stays null and the
			// name stays empty.
			Retention.Signature = GetSignature(Retention.AgentParty.PartyIdentification[0].ID.Value, Retention.AgentParty.PartyLegalEntity == null ? null : Retention.AgentParty.PartyLegalEntity[0].RegistrationName.Value);
			return Retention;
		}

		/// <summary>
		/// Sets one exchange-rate field of a related reference. The caller must have created
		/// SUNATRetentionInformation.ExchangeRate first; it does so only for TCA records with a
		/// non-empty ERP line.
		/// </summary>
		private void FillRenglonNodesTipoCambio(string campoSUNAT, string valor, SUNATRetentionDocumentReferenceType cre)
		{
			try
			{
				switch (campoSUNAT)
				{
					case "CODIGO_MONEDA":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.SUNATRetentionInformation.ExchangeRate.SourceCurrencyCode = new SourceCurrencyCodeType();
							cre.SUNATRetentionInformation.ExchangeRate.SourceCurrencyCode.Value = valor;
						}
						break;
					// The mapped value only decides whether the target currency is written at all;
					// the code always stores "PEN" as the target.
					case "CODIGO_MONEDA_OBJETIVO":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.SUNATRetentionInformation.ExchangeRate.TargetCurrencyCode = new TargetCurrencyCodeType();
							cre.SUNATRetentionInformation.ExchangeRate.TargetCurrencyCode.Value = "PEN";
						}
						break;
					case "VALOR_CAMBIO":
						// Equals is called on valor itself, so a null value throws
						// NullReferenceException here. The catch below turns that into the section
						// error.
						if (!valor.Equals(string.Empty))
						{
							cre.SUNATRetentionInformation.ExchangeRate.CalculationRate = new CalculationRateType();
							cre.SUNATRetentionInformation.ExchangeRate.CalculationRate.Value = UtilsStrings.ToDecimal(valor);
						}
						break;
					case "FECHA_CAMBIO":
						if (!valor.Equals(string.Empty))
						{
							cre.SUNATRetentionInformation.ExchangeRate.Date = new DateType();
							// Convert.ToDateTime parses using the current thread culture.
							cre.SUNATRetentionInformation.ExchangeRate.Date.Value = Convert.ToDateTime(valor);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				// The original exception becomes part of the message text through its ToString; it
				// is not attached as InnerException.
				throw new Exception("Error en la asignacion en la seccion TIPO DE CAMBIO: " + ex);
			}
		}

		/// <summary>
		/// Fills the amounts and dates of a "DRE" child. SUNATRetentionAmount, SUNATRetentionDate
		/// and SUNATNetTotalPaid must already exist; the CRE loop creates them before reading any
		/// child record.
		/// </summary>
		private void FillRenglonNodesDatosRetencion(string campoSUNAT, string valor, SUNATRetentionDocumentReferenceType cre)
		{
			try
			{
				switch (campoSUNAT)
				{
					case "IMPORTE_RETENIDO":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.SUNATRetentionInformation.SUNATRetentionAmount.Value = UtilsStrings.ToDecimal(valor);
						}
						break;
					// Any non-empty value sets PEN; the code never looks at the mapped currency.
					case "CODIGO_MONEDA":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.SUNATRetentionInformation.SUNATRetentionAmount.currencyID = CurrencyCodeContentType.PEN;
						}
						break;
					case "FECHA_RETENCION":
						if (!valor.Equals(string.Empty))
						{
							cre.SUNATRetentionInformation.SUNATRetentionDate.Value = Convert.ToDateTime(valor);
						}
						break;
					case "IMPORTE_TOTAL":
						// Hash.Total is shared by the whole document, so when several DRE records
						// carry a total, the last one processed wins.
						if (!valor.IsNullOrEmpty())
						{
							// "F02" with en-US formatting gives two decimals and a dot separator.
							// For example, a parsed value of 1234.5 becomes "1234.50".
							Hash.Total = UtilsStrings.ToDecimal(valor).ToString("F02", new System.Globalization.CultureInfo("en-us"));
							CDP.Total = cre.SUNATRetentionInformation.SUNATNetTotalPaid.Value = UtilsStrings.ToDecimal(valor);
							cre.SUNATRetentionInformation.SUNATNetTotalPaid.Value = UtilsStrings.ToDecimal(valor);
						}
						break;
					case "CODIGO_MONEDA_TOTAL":
						if (!valor.IsNullOrEmpty())
						{
							cre.SUNATRetentionInformation.SUNATNetTotalPaid.currencyID = CurrencyCodeContentType.PEN;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error en la asignacion en la seccion DATOS RETENCION: " + ex);
			}
		}

		/// <summary>
		/// Fills the payment of a "PAG" child into cre.Payment. Payment, its ID, PaidAmount and
		/// PaidDate are created by the caller before any child is read.
		/// </summary>
		private void FillRenglonNodesPago(string campoSUNAT, string valor, SUNATRetentionDocumentReferenceType cre)
		{
			try
			{
				switch (campoSUNAT)
				{
					case "FECHA_PAGO":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.Payment.PaidDate.Value = Convert.ToDateTime(valor);
						}
						break;
					case "NUMERO_PAGO":
						if (!string.IsNullOrEmpty(valor))
						{
							cre.Payment.ID.Value = valor;
						}
						break;
					case "IMPORTE_PAGO":
						if (!valor.Equals(string.Empty))
						{
							cre.Payment.PaidAmount.Value = UtilsStrings.ToDecimal(valor);
						}
						break;
					case "CODIGO_MONEDA":
						if (!string.IsNullOrEmpty(valor))
						{
							// Enum.Parse is case-sensitive here. The text must match a
							// CurrencyCodeContentType member name exactly, or be a numeric string,
							// which is cast even if no member has that value. Any other text
							// throws ArgumentException, which the catch wraps.
							cre.Payment.PaidAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error en la asignacion en la seccion DATOS DEL PAGO: " + ex);
			}
		}

		/// <summary>
		/// Turns each "CRE" subrecord of the first ERP record into one document reference. Only
		/// Registros[0] is read, and an empty Registros throws an exception that is wrapped below.
		/// </summary>
		private IEnumerable<SUNATRetentionDocumentReferenceType> FillMainXmlNodesComprobanteRelacionado(UBL20.RetentionType retention)
		{
			try
			{
				List<SUNATRetentionDocumentReferenceType> detalleFactura = new List<SUNATRetentionDocumentReferenceType>();
				IEnumerable<Common.Entities.Parser.ERPRecord> registrosCre = FileData.Registros[0].Subregistros.Where(h => h.Esquema.Prefijo == "CRE");
				foreach (Common.Entities.Parser.ERPRecord subregistroCRE in registrosCre)
				{
					// ID, IssueDate and TotalInvoiceAmount are created before the CRE fields are
					// read, because FillRenglonCRE writes into them without creating them.
					SUNATRetentionDocumentReferenceType cre = new SUNATRetentionDocumentReferenceType();
					cre.ID = new IDType();
					cre.IssueDate = new IssueDateType();
					cre.TotalInvoiceAmount = new TotalInvoiceAmountType();

					foreach (ERPField campoEcmCre in subregistroCRE.Campos)
					{
						FillRenglonCRE(campoEcmCre.CampoID.Nombre, campoEcmCre.Valor, cre);
					}

					// Every reference gets a Payment and a SUNATRetentionInformation, even when
					// the CRE record has no PAG or DRE child. ExchangeRate is left null here and
					// created only on demand.
					cre.Payment = new PaymentType();
					cre.Payment.ID = new IDType();
					cre.Payment.PaidAmount = new PaidAmountType();
					cre.Payment.PaidDate = new PaidDateType();
					cre.SUNATRetentionInformation = new SUNATRetentionInformationType();
					cre.SUNATRetentionInformation.SUNATRetentionAmount = new AmountType1();
					cre.SUNATRetentionInformation.SUNATRetentionDate = new SUNATRetentionDateType();
					cre.SUNATRetentionInformation.SUNATNetTotalPaid = new AmountType1();

					foreach (Common.Entities.Parser.ERPRecord detalleRetencion in subregistroCRE.Subregistros)
					{
						foreach (Common.Entities.Parser.ERPField detalleRetencionCampos in detalleRetencion.Campos)
						{

							// The prefix is checked for each field rather than once per child
							// record. Children with any prefix other than PAG, DRE or TCA are
							// skipped.
							if (detalleRetencion.Esquema.Prefijo.Equals("PAG"))
							{
								FillRenglonNodesPago(detalleRetencionCampos.CampoID.Nombre, detalleRetencionCampos.Valor, cre);
							}
							else if (detalleRetencion.Esquema.Prefijo.Equals("DRE"))
							{
								FillRenglonNodesDatosRetencion(detalleRetencionCampos.CampoID.Nombre, detalleRetencionCampos.Valor, cre);
							}
							else if (detalleRetencion.Esquema.Prefijo.Equals("TCA"))
							{
								if (!string.IsNullOrEmpty(detalleRetencion.lineaERP))
								{
									// The null check makes the first TCA field create the exchange
									// rate and lets the following fields of the same reference
									// share it.
									if (cre.SUNATRetentionInformation.ExchangeRate == null)
									{
										cre.SUNATRetentionInformation.ExchangeRate = new ExchangeRateType();
									}
									FillRenglonNodesTipoCambio(detalleRetencionCampos.CampoID.Nombre, detalleRetencionCampos.Valor, cre);
								}
							}
						}
					}
					detalleFactura.Add(cre);
				}
				return detalleFactura;
			}
			catch (Exception ex)
			{
				throw new Exception("Error en la asignacion de items de comprobante relacionado : " + ex);
			}
		}
		/// <summary>
		/// Sets one field of a related reference. cre.ID, IssueDate and TotalInvoiceAmount must
		/// already exist. There is no try block here, so failures rise to the CRE loop's handler.
		/// </summary>
		internal void FillRenglonCRE(string campoSUNAT, string valor, SUNATRetentionDocumentReferenceType cre)
		{
			switch (campoSUNAT)
			{
				case "TIPO_DOCUMENTO":
					if (!string.IsNullOrEmpty(valor))
					{
						// Hash.TipoComprobante is overwritten by each CRE record, so it ends up
						// holding the last record's type.
						Hash.TipoComprobante = valor;
						cre.ID.schemeID = valor;
					}
					break;
				case "NUMERO_DOCUMENTO":
					if (!string.IsNullOrEmpty(valor))
					{
						cre.ID.Value = valor;
					}
					break;
				case "FECHA_EMISION":
					// A null value throws here because Equals is called on it.
					if (!valor.Equals(string.Empty))
					{
						cre.IssueDate.Value = Convert.ToDateTime(valor);
					}
					break;
				case "IMPORTE_TOTAL":
					if (!string.IsNullOrEmpty(valor))
					{
						cre.TotalInvoiceAmount.Value = UtilsStrings.ToDecimal(valor);
					}
					break;
				case "CODIGO_MONEDA":
					if (!string.IsNullOrEmpty(valor))
					{
						cre.TotalInvoiceAmount.currencyID = (CurrencyCodeContentType)Enum.Parse(typeof(CurrencyCodeContentType), valor);
					}
					break;
			}
		}

		/// <summary>
		/// Fills the retention totals from the RETENCION_COMPROBANTE section. FiltrarListas
		/// replaces the shared section lists before the loop reads them.
		/// </summary>
		private void FillMainXmlNodesRetencionComprobante(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{
			FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);

			// Both amounts are always created, so they appear in the document even if no field of
			// this section gives them a value.
			retention.SUNATTotalPaid = new AmountType1();
			retention.TotalInvoiceAmount = new TotalInvoiceAmountType();

			foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
			{
				try
				{
					CampoSUNATErrores campoErrores = new CampoSUNATErrores();
					string valor = GetValorCampoSUNAT(campoSUNAT, ref campoErrores);
					// A field whose value could not be obtained adds its errors and is skipped;
					// the fields after it are still processed.
					if (campoErrores.Count != 0)
					{
						Errores.AddRange(campoErrores);
						continue;
					}
					switch (campoSUNAT.Campo)
					{
						case "REGIMEN_RETENCION":
							if (!string.IsNullOrEmpty(valor))
							{
								retention.SUNATRetentionSystemCode = new IDType();
								retention.SUNATRetentionSystemCode.Value = valor;
							}
							break;
						case "TASA_RETENCION":
							if (!string.IsNullOrEmpty(valor))
							{
								retention.SUNATRetentionPercent = new PercentType();
								retention.SUNATRetentionPercent.Value = UtilsStrings.ToDecimal(valor);
							}
							break;
						case "IMPORTE_TOTAL_RETENIDO":
							// IMPORTE_TOTAL_RETENIDO is stored in TotalInvoiceAmount. A null value
							// throws here.
							if (!valor.Equals(string.Empty))
							{
								retention.TotalInvoiceAmount.Value = UtilsStrings.ToDecimal(valor);
							}
							break;
						case "MONEDA_IMPORTE":
							if (!valor.IsNullOrEmpty())
							{
								// As with the other currency fields of this section, any non-empty
								// value sets PEN.
								retention.TotalInvoiceAmount.currencyID = CurrencyCodeContentType.PEN;
							}
							break;
						case "IMPORTE_TOTAL_PAGADO":
							if (!valor.IsNullOrEmpty())
							{
								retention.SUNATTotalPaid.Value = UtilsStrings.ToDecimal(valor);
							}
							break;
						case "MONEDA_IMPORTE_PAGADO":
							if (!valor.IsNullOrEmpty())
							{
								retention.SUNATTotalPaid.currencyID = CurrencyCodeContentType.PEN;
							}
							break;
						case "OBSERVACIONES":
							if (!valor.IsNullOrEmpty())
							{
								retention.Note = new NoteType();
								retention.Note.Value = valor;
							}
							break;
						case "MONTO_REDONDEO_IMPORTE_TOTAL":
							if (!valor.IsNullOrEmpty())
							{
								retention.PayableRoundingAmount = new PayableRoundingAmountType() { Value = UtilsStrings.ToDecimal(valor) };
							}
							break;
						case "TIPO_MONEDA_MONTO_REDONDEO":
							if (!valor.IsNullOrEmpty() && retention.PayableRoundingAmount != null)
							{
								// This needs PayableRoundingAmount to exist already. If the schema
								// lists this field before MONTO_REDONDEO_IMPORTE_TOTAL, or the
								// rounding amount is empty, no currency is set.
								retention.PayableRoundingAmount.currencyID = CurrencyCodeContentType.PEN;
							}
							break;
					}
				}
				catch (Exception ex)
				{
					// An exception stops the loop, so the remaining fields of the section are not
					// filled.
					throw new Exception("Error en la asignacion en la seccion RETENCION COMPROBANTE: " + ex);
				}
			}
		}

		/// <summary>
		/// Fills ReceiverParty from the INFORMACION_PROVEEDOR section. It relies on the
		/// identification and ID that GetXMLRetention created earlier.
		/// </summary>
		private void FillMainXmlNodesInformacionProveedor(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{
			FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);

			foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
			{
				try
				{
					CampoSUNATErrores campoErrores = new CampoSUNATErrores();
					string valor = GetValorCampoSUNAT(campoSUNAT, ref campoErrores);
					if (campoErrores.Count != 0)
					{
						Errores.AddRange(campoErrores);
						continue;
					}
					switch (campoSUNAT.Campo)
					{
						case "DOCUMENTO_IDENTIFICACION":
							// Unlike the other cases, this one has no emptiness check, so an empty
							// or null value is still written to Hash, CDP and the ID.
							Hash.NumeroDocumentoReceptor = valor;
							CDP.NroDocReceptor = valor;
							retention.ReceiverParty.PartyIdentification[0].ID.Value = valor;
							break;
						case "TIPO_IDENTIFICACION":
							Hash.TipoDocumentoReceptor = valor;
							CDP.CodDocReceptor = valor;
							// Hash and CDP receive the mapped value, but the code always writes
							// "6" as the scheme.
							retention.ReceiverParty.PartyIdentification[0].ID.schemeID = "6";
							break;
						case "NOMBRE":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							retention.ReceiverParty.PartyLegalEntity = new PartyLegalEntityType[1];
							retention.ReceiverParty.PartyLegalEntity[0] = new PartyLegalEntityType();
							retention.ReceiverParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
							retention.ReceiverParty.PartyLegalEntity[0].RegistrationName.Value = valor;
							break;
						case "NOMBRE_COMERCIAL":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							retention.ReceiverParty.PartyName = new PartyNameType[1];
							retention.ReceiverParty.PartyName[0] = new PartyNameType();
							retention.ReceiverParty.PartyName[0].Name = new NameType1();
							retention.ReceiverParty.PartyName[0].Name.Value = valor;
							break;
						case "CODIGO_UBICACION":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							// Each address field creates PostalAddress only if it is still null,
							// so all of them write into one shared AddressType whatever their
							// order in the schema.
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.ID = new IDType() { Value = valor };
							break;
						case "DIRECCION":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.StreetName = new StreetNameType() { Value = valor };
							break;
						case "URBANIZACION":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType() { Value = valor };
							break;
						case "PROVINCIA":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.CityName = new CityNameType() { Value = valor };
							break;
						case "DEPARTAMENTO":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.CountrySubentity = new CountrySubentityType() { Value = valor };
							break;
						case "DISTRITO":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							retention.ReceiverParty.PostalAddress.District = new DistrictType() { Value = valor };
							break;
						case "CODIGO_POSTAL":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							if (retention.ReceiverParty.PostalAddress == null) retention.ReceiverParty.PostalAddress = new AddressType();
							// The value goes into Country.IdentificationCode; a new CountryType is
							// created each time.
							retention.ReceiverParty.PostalAddress.Country = new CountryType();
							retention.ReceiverParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType() { Value = valor };
							break;
						case "CORREO_ELECTRONICO":
							if (valor.IsNullOrEmpty())
							{
								break;
							}
							retention.ReceiverParty.Contact = new ContactType();
							retention.ReceiverParty.Contact.ElectronicMail = new ElectronicMailType();
							retention.ReceiverParty.Contact.ElectronicMail.Value = valor;
							break;
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Error en la asignacion en la seccion INFORMACION DEL CLIENTE: " + ex);
				}
			}
		}

		/// <summary>
		/// Fills AgentParty from the INFORMACION_EMISOR section. The ID and registration name set
		/// here are what GetXMLRetention passes to GetSignature.
		/// </summary>
		private void FillMainXmlNodesInformacionEmisor(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{
			FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);

			foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
			{
				try
				{
					CampoSUNATErrores campoErrores = new CampoSUNATErrores();
					string valor = GetValorCampoSUNAT(campoSUNAT, ref campoErrores);
					if (campoErrores.Count != 0)
					{
						Errores.AddRange(campoErrores);
						continue;
					}
					// Fields not flagged esNodoEmisor are read, and their errors recorded, but
					// they set nothing.
					if (campoSUNAT.esNodoEmisor)
					{
						switch (campoSUNAT.Campo)
						{
							case "DOCUMENTO_IDENTIFICACION":
								Hash.RUCEmisor = valor;
								CDP.RUCemisor = valor;
								retention.AgentParty.PartyIdentification[0].ID.Value = valor;
								break;
							case "TIPO_IDENTIFICACION":
								// The mapped value is ignored; the code always writes "6" as the
								// scheme.
								retention.AgentParty.PartyIdentification[0].ID.schemeID = "6";
								break;
							case "NOMBRE":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								retention.AgentParty.PartyLegalEntity = new PartyLegalEntityType[1];
								retention.AgentParty.PartyLegalEntity[0] = new PartyLegalEntityType();
								retention.AgentParty.PartyLegalEntity[0].RegistrationName = new RegistrationNameType();
								retention.AgentParty.PartyLegalEntity[0].RegistrationName.Value = valor;
								break;
							case "NOMBRE_COMERCIAL":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								retention.AgentParty.PartyName = new PartyNameType[1];
								retention.AgentParty.PartyName[0] = new PartyNameType();
								retention.AgentParty.PartyName[0].Name = new NameType1();
								retention.AgentParty.PartyName[0].Name.Value = valor;
								break;
							case "CODIGO_UBICACION":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.ID = new IDType();
								retention.AgentParty.PostalAddress.ID.Value = valor;
								break;
							case "DIRECCION":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.StreetName = new StreetNameType();
								retention.AgentParty.PostalAddress.StreetName.Value = valor;
								break;
							case "URBANIZACION":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.CitySubdivisionName = new CitySubdivisionNameType();
								retention.AgentParty.PostalAddress.CitySubdivisionName.Value = valor;
								break;
							case "PROVINCIA":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.CityName = new CityNameType();
								retention.AgentParty.PostalAddress.CityName.Value = valor;
								break;
							case "DEPARTAMENTO":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.CountrySubentity = new CountrySubentityType();
								retention.AgentParty.PostalAddress.CountrySubentity.Value = valor;
								break;
							case "DISTRITO":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.District = new DistrictType();
								retention.AgentParty.PostalAddress.District.Value = valor;
								break;
							case "CODIGO_POSTAL":
								if (valor.IsNullOrEmpty())
								{
									break;
								}
								if (retention.AgentParty.PostalAddress == null) retention.AgentParty.PostalAddress = new AddressType();
								retention.AgentParty.PostalAddress.Country = new CountryType();
								retention.AgentParty.PostalAddress.Country.IdentificationCode = new IdentificationCodeType();
								retention.AgentParty.PostalAddress.Country.IdentificationCode.Value = valor;
								break;
						}
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Error en la asignacion en la seccion INFORMACION DEL EMISOR: " + ex);
				}
			}
		}

		/// <summary>
		/// Fills the header fields: document number, dates, UBL and customization versions. It also
		/// copies the series and the number into Hash and CDP.
		/// </summary>
		private void FillMainXmlNodesComunes(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{
			FiltrarListas(section.ToString(), out mapeosSeccion, out camposSUNATSeccion);

			foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
			{
				try
				{
					CampoSUNATErrores campoErrores = new CampoSUNATErrores();
					string valor = GetValorCampoSUNAT(campoSUNAT, ref campoErrores);
					if (campoErrores.Count != 0)
					{
						Errores.AddRange(campoErrores);
						continue;
					}
					switch (campoSUNAT.Campo)
					{
						case "NUMERO_DOCUMENTO":
							if (!string.IsNullOrEmpty(valor))
							{
								// The number is split at the first '-'. For example, "A1-42" gives
								// series "A1" and number "42", and "A1-42-7" gives "A1" and
								// "42-7". A value without '-' makes IndexOf return -1, and
								// Substring then throws ArgumentOutOfRangeException.
								Hash.Numero_serie = valor.Substring(0, valor.IndexOf('-'));
								Hash.Numero_correlativo = valor.Substring(valor.IndexOf('-') + 1);
								CDP.Serie = Hash.Numero_serie;
								CDP.Numero = Hash.Numero_correlativo;
								retention.ID = new IDType();
								retention.ID.Value = valor;
							}
							break;
						case "FECHA_EMISION":
							if (!string.IsNullOrEmpty(valor))
							{
								// Hash keeps the raw text, while IssueDate gets the value parsed
								// by Convert.ToDateTime.
								Hash.FechaEmision = valor;
								retention.IssueDate = new IssueDateType();
								retention.IssueDate.Value = Convert.ToDateTime(valor);
							}
							break;
						case "VERSION_UBL":
							if (!string.IsNullOrEmpty(valor))
							{
								retention.UBLVersionID = new UBLVersionIDType();
								retention.UBLVersionID.Value = valor;
							}
							break;
						case "VERSION_ESTRUCTURA_DOCUMENTO":
							if (!string.IsNullOrEmpty(valor))
							{
								retention.CustomizationID = new CustomizationIDType();
								retention.CustomizationID.Value = valor;
							}
							break;
						case "HORA_EMISION":
							if (!string.IsNullOrEmpty(valor))
							{
								Hash.HoraEmision = valor;
								// The time is stored as the raw mapped text, with no parsing.
								retention.IssueTime = new IssueTimeType() { Value = valor };
							}
							break;
					}
				}
				catch (Exception ex)
				{
					// Rethrows the same exception object. Unlike the other sections, no section
					// name is added to the message.
					throw ex;
				}
			}
		}

		/// <summary>
		/// Builds the first UBL extension from an AdditionalDocumentInformation filled by the
		/// inherited FillAddInfoForGarrerenUblExtensionRES274 and appends it to ublExtensionsList.
		/// It must run before the list is copied into UBLExtensions.
		/// </summary>
		private void FillMainXmlNodesEnc(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{
			AdditionalDocumentInformation additionalDocumentInformation = new AdditionalDocumentInformation();
			FillAddInfoForGarrerenUblExtensionRES274(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
			UBLExtensionType ublExtension = new UBLExtensionType();
			ublExtension.ExtensionContent = UBLCreateAdditionalInformationGarreren(additionalDocumentInformation);
			ublExtensionsList.Add(ublExtension);

		}

		/// <summary>
		/// Builds the second extension from the property that FillAddInfoForGarrerenUblExtension
		/// fills. It is appended after the one from FillMainXmlNodesEnc, so it comes second in the
		/// array.
		/// </summary>
		private void FillMainXmlNodesAddtionalInformation(UBL20.RetentionType retention, Constantes.SECCIONES_SUNAT section)
		{

			AdditionalInformationType1 additionalDocumentInformation = new AdditionalInformationType1();
			FillAddInfoForGarrerenUblExtension(additionalDocumentInformation, Constantes.SECCIONES_SUNAT.HEADER);
			UBLExtensionType ublExtension = new UBLExtensionType();
			ublExtension.ExtensionContent = UBLCreateAdditionalInformation(additionalDocumentInformation);
			ublExtensionsList.Add(ublExtension);

		}
		/// <summary>
		/// Reads the HEADER section values row by row into the single AdditionalProperty. The whole
		/// loop sits in one try block, so one failure aborts the remaining fields.
		/// </summary>
		protected void FillAddInfoForGarrerenUblExtension(AdditionalInformationType1 additionalDocumentInformation, Constantes.SECCIONES_SUNAT seccion)
		{
			try
			{
				FiltrarListas(seccion.ToString(), out mapeosSeccion, out camposSUNATSeccion);

				// The row count limits the loop below. With zero rows no field is applied, but the
				// empty AdditionalProperty is still created.
				int cantidadRenglones = GetCantidadRegistros(mapeosSeccion, camposSUNATSeccion);

				additionalDocumentInformation.AdditionalProperty = new UBL20.AdditionalPropertyType[1];
				additionalDocumentInformation.AdditionalProperty[0] = new UBL20.AdditionalPropertyType();

				foreach (CampoSUNAT campoSUNAT in camposSUNATSeccion)
				{
					CampoSUNATErrores campoErrores = new CampoSUNATErrores();
					List<string> valores = GetValoresCampoSUNAT(cantidadRenglones, mapeosSeccion, campoSUNAT, ref campoErrores);

					// The empty-list check comes before the error check, so a field that returns
					// no values is skipped without its errors reaching Errores.
					if (valores.Count == 0) continue;

					if (campoErrores.Count != 0)
					{
						Errores.AddRange(campoErrores);
						continue;
					}

					for (int i = 0; i < cantidadRenglones; i++)
					{
						// When there are fewer values than rows, every row uses the first value.
						// For example, 3 rows with 1 value use valores[0] three times, while 3
						// rows with 3 values use indexes 0, 1 and 2. Any extra values are ignored.
						string valor = valores[valores.Count < cantidadRenglones ? 0 : i];
						switch (campoSUNAT.Campo)
						{
							case "CODIGO_NOTA":
								// Every row writes the same AdditionalProperty[0].ID, so the value
								// of the last row is the one that remains.
								additionalDocumentInformation.AdditionalProperty[0].ID = new IDType();
								additionalDocumentInformation.AdditionalProperty[0].ID.Value = valor;
								break;
							case "IMPORTE_TOTAL_LETRAS":
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error en la asignacion en la seccion UBL-Extension RETENCION (CODIGO-NOTA, IMPORTE-TOTAL-LETRAS): " + ex);
			}
		}


	}

}
