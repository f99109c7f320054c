/*
 * Same contract as the UBL 2.0 parser but for UBL 2.1 invoices, credit notes and debit notes:
 * extract document data and totals, then combine them into a hash record.
 */
using Common.Entities;

namespace FEPE.Core.Commons.Interface
{
    public interface ICDPParser21
    {
        CDP GetCDPToInvoice(UBL21.InvoiceType invoice);
        CDP GetCDPToCreditNote(UBL21.CreditNoteType creditNote);
        CDP GetCDPToDebitNote(UBL21.DebitNoteType debitNote);

        CDPTotales GetCDPTotalesToInvoice(UBL21.InvoiceType invoice);
        CDPTotales GetCDPTotalesToCreditNote(UBL21.CreditNoteType creditNote);
        CDPTotales GetCDPTotalesToDebitNote(UBL21.DebitNoteType debitNote);

        HashSUNAT GetHash(CDP cdp, CDPTotales cdpTotales);
    }
}
